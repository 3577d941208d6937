/*
 * One card in a pick-a-card daily award. Clicking it hands the card to the DailyAwards manager,
 * which fills in its reward and calls DoJob. DoJob grants count times Multiplier of logicType
 * through ItemMaster and starts the reveal. After one second the card slides to x = 0 and shakes
 * harder and harder. Then it hides its own sprite, spawns InstantiateOnOpen if one is set, and
 * shows the icon and count.
 */
using System.Collections;
using UnityEngine;

public class DailyAwardItem : MonoBehaviour, IEzSaver
{
    public string IconName;
    
    /// <summary>
    /// MinProbable to MaxProbable is the slice of 0..1 in which DailyAwards.GiveItem picks this
    /// card as the reward template. Both ends are inclusive.
    /// </summary>
    public float MaxProbable = 1;

    public float MinProbable;

    /// <summary>
    /// Both ends of the count range are inclusive, because GiveItem adds 1 to the exclusive upper
    /// bound of Random.Range.
    /// </summary>
    public int MinRange = 1;
    public int MaxRange = 4;

    public ItemMaster.ItemType logicType;

    public UISprite IconSprite;
    public UILabel GottenCountLabel;

    public DailyAwards Manager;

    Vector3 BasePosition;

    public GameObject InstantiateOnOpen;

    void Start()
    {
        ShowRandomState();
    }

    void OnClick()
    {
        Manager.GiveItem(this);
    }

    public void DoJob(int count, int Multiplier)
    {
        UpdateUI(count, Multiplier);
        ItemMaster.GiveItem(logicType, count * Multiplier);
    }

    public void FadeOut()
    {
        StartCoroutine(FadingOut());

    }

    public void UpdateUI(int count, int Multiplier)
    {
        // For Multiplier 2 and count 3 this reads " 2 X 3". It stays hidden until Shake ends.
        GottenCountLabel.text = " " + Multiplier.ToString() + " X " + count.ToString();
        IconSprite.spriteName = IconName;
        GottenCountLabel.enabled = false;
        IconSprite.enabled = false;

        StartCoroutine(ComingInCenter());
    }

    void ShowRandomState()
    {
        GottenCountLabel.text = string.Empty;
        GottenCountLabel.enabled = false;
        IconSprite.enabled = false;
    }

    IEnumerator FadingOut()
    {
        IconSprite.enabled = false;
        while (GetComponent<UISprite>().alpha > 0)
        {
            // Alpha falls by 1 per second, so a fully opaque card fades out in about one second.
            GetComponent<UISprite>().alpha = Mathf.MoveTowards(GetComponent<UISprite>().alpha, 0, 1 * Time.deltaTime);
            yield return null;
        }
    }

    IEnumerator ComingInCenter()
    {
        Transform tr = transform;
        yield return new WaitForSeconds(1f);
        while (Mathf.Abs(tr.localPosition.x) > 0.05f)
        {
            float x = tr.localPosition.x;
            // The slide speed is the remaining distance divided by 0.45 per second, with a floor
            // of 60. At x = 90 that is 200 units/s; at x = 10 it is 60.
            float Speed = Mathf.Max(Mathf.Abs(((0) - x) / 0.45f), 60f);
            x = Mathf.MoveTowards(x, 0, Speed * Time.deltaTime);
            tr.localPosition = new Vector3(x, tr.localPosition.y, tr.localPosition.z);

            yield return null;
        }
        BasePosition = tr.localPosition;
        StartCoroutine(Shake(2f));
    }

    IEnumerator Shake(float intensity, float Max = 8)
    {
        Transform tr = transform;
        while (intensity < Max)
        {
            tr.localPosition = BasePosition + Random.insideUnitSphere * intensity;
            // Intensity rises by 2 per second from 2 to 8, so the shake lasts about three seconds.
            intensity = Mathf.MoveTowards(intensity, Max, 2 * Time.deltaTime);
            yield return null;
        }
        GetComponent<UISprite>().enabled = false;
        if (InstantiateOnOpen != null)
        {
            GameObject eff = GameObject.Instantiate(InstantiateOnOpen, tr.position, Quaternion.identity) as GameObject;
            eff.transform.SetParent(tr.parent);
            Time.timeScale = 1;
        }
        GottenCountLabel.enabled = true;
        IconSprite.enabled = true;
    }
}
