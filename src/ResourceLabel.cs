using System.Collections;
using UnityEngine;

/// <summary>
/// Count of one resource that slides in with ShowTweener and counts up as the reward particles
/// reach it.
/// </summary>
public class ResourceLabel : MonoBehaviour
{
    public UILabel CountLabel;
    public UITweener ShowTweener;
    public GameObject ParticlePrefab;
    public Transform ParticleTarget;
    public AudioSource CountingAudio;

    private int count;

    public void Init(int count)
    {
        this.count = count;
        CountLabel.text = count.ToString("#,0");
    }

    public void SetShow(bool show)
    {
        if (show)
            ShowTweener.PlayForward();
        else
            ShowTweener.PlayReverse();
    }

    public IEnumerator UpdateWithAnimation(int newCount, Vector3 sourcePos)
    {
        int from = count;
        count = newCount;
        GameObject particle = Instantiate(ParticlePrefab);
        // Counting starts when the first particle reaches the label.
        particle.GetComponent<ParticleAttractor>().OnFirstReach.AddListener(delegate ()
        {
            StartCoroutine(UIUtilities.CountingUp(from, newCount, 1, 0, c => CountLabel.text = c.ToString("#,0"), CountingAudio));
        });
        particle.transform.parent = transform;
        particle.transform.position = sourcePos;
        particle.GetComponent<ParticleAttractor>().Target = ParticleTarget;

        yield return new WaitForSeconds(2);
    }
}
