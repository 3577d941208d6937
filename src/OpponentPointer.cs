/*
 * Keeps a screen-space marker over the opponent's car and pins it to the top or bottom edge, with
 * distance and nickname, when the car is off-screen. Each LateUpdate, SetUpBorder projects the two
 * lane edges at x = ±5.8 into screen pixels to find where they cross the bottom and top rows. The
 * target is then projected with the main camera, and an off-screen target is placed by MapX
 * between those crossings. Finally the pixel position is converted to the root's NGUI local
 * coordinates, padded and applied.
 */
using UnityEngine;

public class OpponentPointer : MonoBehaviour
{
    public Transform Player;
    public Transform Target;
    public GameObject rootUIObject;
    public UISprite outOfBorderSpriteUp, outOfBorderSpriteDown;
    public UILabel distanceLabel;
    public UILabel nicknameLabel;
    public Color winningColor, losingColor;

    private Camera mainCam, uiCam;
    private UIRoot rootUI;
    private NGUIDisplaySize nguiSize;
    /// <summary>
    /// Recomputed every frame by SetUpBorder, so the initial values are overwritten before use.
    /// </summary>
    private int borderUpLeft, borderUpRight, borderDownLeft = 10, borderDownRight = 10;
    public int paddingX = 60, paddingY = 20, overlayOffset = 40;

    enum State { Down, Up, Visible }
    State state = State.Visible;
	
	void Start () 
    {
        mainCam = Camera.main;
        Transform ui = transform.root;
        rootUI = ui.GetComponent<UIRoot>();
        uiCam = ui.GetComponentsInChildren<Camera>(true)[0];
        nguiSize = NGUIScreenSize.GetSize(rootUI);
	}

    void LateUpdate()
    {
        if (Target == null)
        {
            return;
        }

        SetUpBorder(5.8f, ref borderDownRight, ref borderUpRight);
        SetUpBorder(-5.8f, ref borderDownLeft, ref borderUpLeft);

        // For a target in front of the camera, projected.y then counts downward from the top of
        // the screen. For a target behind it, WorldToScreenPoint mirrors the point, so x is
        // flipped back instead.
        Vector3 projected = mainCam.WorldToScreenPoint(Target.position);
        if (Vector3.Dot(Target.position - mainCam.transform.position, mainCam.transform.forward) > 0)
        {
            projected.y = Screen.height - projected.y;
        }
        else
        {
            projected.x = Screen.width - projected.x;
        }

        if (projected.y > 0 && projected.y < Screen.height)
        {
            outOfBorderSpriteDown.enabled = false;
            outOfBorderSpriteUp.enabled = false;
            state = State.Visible;
        }

        // A target behind the camera along z is pinned to the bottom edge even if its projection
        // lands on screen.
        if (projected.y > Screen.height || Target.position.z < mainCam.transform.position.z)
        {
            state = State.Down;
            projected.y = Screen.height;
            MapX(borderDownLeft, borderDownRight, ref projected);          
            outOfBorderSpriteDown.enabled = true;
            outOfBorderSpriteUp.enabled = false;
        }
        else if (projected.y < 0)
        {
            projected.y = 0;
            MapX(borderUpLeft, borderUpRight, ref projected);
            outOfBorderSpriteDown.enabled = false;
            outOfBorderSpriteUp.enabled = true;
            state = State.Up;
        }

        // Maps top-down pixels to NGUI space centred on zero with y upward: row 0 becomes
        // +height/2 and Screen.height becomes -height/2.
        projected.y = Mathf.Lerp(nguiSize.height / 2f, -nguiSize.height / 2f, (projected.y) / Screen.height);
        projected.x = Mathf.Lerp(-nguiSize.width / 2f, nguiSize.width / 2f, projected.x / Screen.width);
        projected.z = 0;

        Vector3 vec = rootUIObject.transform.localPosition;
        vec.x = Mathf.Clamp(projected.x, -nguiSize.width / 2f + paddingX, nguiSize.width / 2f - paddingX);

        if (state == State.Down)
        {
            vec.y = projected.y + paddingY;
        }
        else if (state == State.Up)
        {
            vec.y = projected.y - paddingY;
        }
        else
        {
            // On screen, the marker sits overlayOffset above the car but no higher than 20 units
            // below the top edge.
            vec.y = Mathf.Min(nguiSize.height / 2f - 20f, projected.y + overlayOffset);
        }
        rootUIObject.transform.localPosition = vec;

        // A positive value means the opponent is ahead in z and gets the losing colour. The cast
        // truncates toward zero, so 3.9 m shows as 3.
        int dist = (int)(Target.position.z - Player.position.z);
        if (dist > 0)
        {
            distanceLabel.color = losingColor;
        }
        else
        {
            distanceLabel.color = winningColor;
        }
        distanceLabel.text = Mathf.Abs(dist).ToString() + " m";
    }

    public void SetNickName(string nickname)
    {
        nicknameLabel.text = nickname;
    }

    private void SetUpBorder(float x, ref int borderDown, ref int borderUp)
    {
        // Two points 10 and 20 units ahead of the camera on the lane edge define that edge's
        // screen line. The line is extended to row 0 and to a bottom row a twentieth of the screen
        // above the bottom, using integer division: 1026 for a height of 1080.
        float depthDown = mainCam.transform.position.z + 10;
        float depthUp = mainCam.transform.position.z + 20;
        float y = 0;

        var v = mainCam.WorldToScreenPoint(new Vector3(x, y, depthDown));
        v.y = Screen.height - v.y;

        var w = mainCam.WorldToScreenPoint(new Vector3(x, y, depthUp));
        w.y = Screen.height - w.y;

        Vector2 m1 = new Vector2(v.x, v.y);
        Vector2 m2 = new Vector2(w.x, w.y);

        Vector2 direction = m2 - m1;

        Vector2 intersect = new Vector2(m1.x, m1.y);

        direction.Normalize();

        float t = (Screen.height - Screen.height / 20 - intersect.y) / direction.y;

        float result = intersect.x + (direction.x * t);

        borderDown = (int)result;

        t = (0 - intersect.y) / direction.y;
        result = intersect.x + (direction.x * t);

        borderUp = (int)result;
    }

    void MapX(int borderLeft, int borderRight, ref Vector3 projected)
    {
        float x = Mathf.Clamp(Target.position.x, -5.8f, 5.8f);
        // Maps the clamped x from -5.8..5.8 to 0..1; for example, x 2.9 gives 0.75, three quarters
        // of the way from the left crossing to the right one.
        x = x / 11.6f + 0.5f;
        projected.x = Mathf.Lerp(borderLeft, borderRight, x);
    }
}
