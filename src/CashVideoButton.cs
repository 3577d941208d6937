/*
 * Grants a fixed 200 cash reward after a watched video ad. WatchedTheAdd writes the amount into
 * watchedContainer's Amount label, adds it to UserResource, spawns a cash particle that flies from
 * ParticleSource toward ParticleTarget, hides the button and logs a VideoAd analytics event with a
 * career-result context. Start hides the button as soon as it runs.
 */
using UnityEngine;

public class CashVideoButton : MonoBehaviour 
{

    // Use this for initialization
    void Start()
    {
        gameObject.SetActive(false);
    }

    public GameObject CashParticlePrefab;
    public Transform ParticleTarget;
    public Transform ParticleSource;
    public GameObject watchedContainer;

    public OpenShopMenu CashTotal;

    public void OnButton()
    {
    }


    void WatchedTheAdd()
    {
        watchedContainer.transform.Find("Amount").GetComponent<UILabel>().text = 200.ToString("0");
        watchedContainer.SetActive(true);
        UserResource.Instance.CashCount += 200;
        GotEffect();

        gameObject.SetActive(false);
        // The analytics event is logged only when an AnalyticsIntegration instance exists.
        if (AnalyticsIntegration.Instance != null)
        {
            AnalyticsIntegration.Instance.LogCustomEvent("VideoAd", new System.Collections.Generic.Dictionary<string, object>
            {
                { "Context","Career-Result" }
            });
        }
    }


    void GotEffect()
    {
        GameObject Particle = Instantiate(CashParticlePrefab) as GameObject;

        // The particle starts at the source, and its ParticleAttractor then pulls it toward
        // ParticleTarget.
        Particle.transform.position = ParticleSource.position;
        Particle.GetComponent<ParticleAttractor>().Target = ParticleTarget;
            
    }
}
