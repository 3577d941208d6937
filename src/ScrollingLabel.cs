/*
 * Scrolls a widget that is wider than its clipping panel back and forth along x, pausing at each
 * end. Start either moves a widget that already fits up to its grandparent and disables itself, or
 * adds a CoroutineAgent on a new GameObject to run Scrolling. Scrolling sets the x bounds once,
 * then calls Move every frame. OnDestroy destroys that helper object, which ends the coroutine.
 */
using UnityEngine;

public class ScrollingLabel : MonoBehaviour
{
    /// <summary>
    /// WIDGET
    /// </summary>
    public UIWidget myWidget;
    public UIPanel panel;

    float MinX;
    float MaxX;

    public float Speed = 100;
    public float Delay = 1;

    public bool IgnoreTimeScale = true;


    void Start()
    {
        if (myWidget == null)
        {
            myWidget = GetComponent<UIWidget>();
        }

        if (panel == null)
        {
            panel = GetComponentInParent<UIPanel>();
        }

        // When the widget fits, no bounds are computed and no coroutine starts.
        if (myWidget.width <= panel.width)
        {
            myWidget.transform.SetParent(myWidget.transform.parent.parent);
            myWidget.ParentHasChanged();
            enabled = false;
            return;
        }

        goingForward = true;

        GameObject newGameObj = new GameObject("Croutine");
        CoroutineAgent agent = newGameObj.AddComponent<CoroutineAgent>();
        agent.StartCoroutine(Scrolling());
        agentObject = newGameObj;
    }

    bool goingForward = true;

    GameObject agentObject;

    void OnDestroy()
    {
        if (agentObject != null)
        {
            Destroy(agentObject);
        }
    }

    float deltaTime
    {
        get
        {
            return IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        }
    }
    void Move()
    {
        float Amount = Speed * deltaTime;

        if (!goingForward)
        { Amount = -Amount; }

        Vector3 pos = myWidget.transform.localPosition;
        // Unity seems to use MINUS x while MMO seems to use PLUS x
        pos.x *= -1;
        pos.x += Amount;
        // Clamping happens on the negated x, so MinX and MaxX are bounds in that negated space.
        pos.x = Mathf.Clamp(pos.x, MinX, MaxX);
        pos.x *= -1;

        myWidget.transform.localPosition = pos;
    }

    System.Collections.IEnumerator Scrolling()
    {
        yield return null;

        // Example: width 500, panel 300, softness 10 gives MaxX = (500 - 300 + 20) / 2 = 110 and
        // MinX = -110; both are then shifted by the clip region's x.
        MaxX = (myWidget.width - panel.width + (panel.clipSoftness.x * 2)) / 2;
        MinX = -MaxX;
        MaxX -= panel.finalClipRegion.x;
        MinX -= panel.finalClipRegion.x;

        Vector3 pos = myWidget.transform.localPosition;
        // Unity seems to use MINUS x while MMO seems to use PLUS x
        pos.x = -MinX;
        myWidget.transform.localPosition = pos;

        myWidget.MarkAsChanged();
        panel.Refresh();

        while (true)
        {
            Move();
            Vector3 worldPos = myWidget.transform.localPosition;
            worldPos *= -1;

            // Move clamps to the bounds, so x lands exactly on a bound and the flip fires; the
            // wait counts down Delay with the same delta time, and continue skips the extra yield.
            if ((goingForward && worldPos.x >= MaxX) ||
                (!goingForward && worldPos.x <= MinX))
            {
                goingForward = !goingForward;

                float waitTime = Delay;
                while (waitTime > 0)
                {
                    waitTime -= deltaTime;
                    yield return null;
                }

                continue;
            }


            yield return null;
        }
    }
}
