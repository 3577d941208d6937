using UnityEngine;

public class FPSDisplayScript : MonoBehaviour
{
    public float updateInterval = 0.5f;
    float accum = 0;
    int frames = 0;
    float timeleft;

    // Use this for initialization
    void Start()
    {
        // Without a GUIText there is nothing to write to, so the script disables itself.
        if (!GetComponent<GUIText>())
        {
            enabled = false;
            return;
        }
        timeleft = updateInterval;
    }

    // Update is called once per frame
    void Update()
    {
        timeleft -= Time.deltaTime;
        // Each frame adds an instantaneous rate. At timeScale 1 and deltaTime 0.02 that is 50, and
        // the interval's average is accum / frames.
        accum += Time.timeScale / Time.deltaTime;
        ++frames;

        // Interval ended - update GUI text and start new interval
        if (timeleft <= 0.0)
        {
            // display two fractional digits (f2 format)
            float fps = (float)accum / frames;
            string format = System.String.Format("{0:F2} FPS", fps);
            GetComponent<GUIText>().text = format;

            // Below 10 is red, below 30 yellow, otherwise green.
            if (fps < 10)
                GetComponent<GUIText>().material.color = Color.red;
            else
                if (fps < 30)
                GetComponent<GUIText>().material.color = Color.yellow;
            else
                GetComponent<GUIText>().material.color = Color.green;
            timeleft = updateInterval;
            accum = 0.0f;
            frames = 0;
        }
    }
}
