/*
 * Edge-of-screen marker for an off-screen target car (Me). Each frame it projects the target and
 * parks the marker away while the target is visible. Otherwise it pins the marker to the top or
 * bottom edge, places it horizontally by the target's x, and shows the whole-number z distance to
 * the object tagged Player. Start measures the side insets once, and the marker destroys itself
 * when the game ends or its target is gone.
 */
using UnityEngine;

public class PosIndicator : MonoBehaviour {

    public Texture2D tex;
    public Camera MainCam;
    public Transform Me;
    public Font font;
    public Color TextColor;
    public GameObject GradientSprUp;
    public GameObject GradientSprDown;

    UILabel label;
    UISprite sprite;
    Transform Player;

    public int Size = 40;
    public int FontSize = 18;
    public int border = 10;
    public int borderUp;
    public CarMove TargetCarMove;

    Vector2 p1;
    Vector2 p2;

    void Start()
    {
		label = transform.GetChild(0).GetComponent<UILabel>();
        sprite = GetComponent<UISprite>();
        SetUpBorder();
        // Size is the sprite height in pixels, used both to detect the bottom edge and to keep the
        // marker inside it.
        Size = GetComponent<UISprite>().height;
		// Subscribed here and removed in OnDestroy, so the event does not keep a destroyed marker.
		GameManager.Instance.OnGameEnded += OnGameEnded;
    }

	void OnDestroy()
	{
		GameManager.Instance.OnGameEnded -= OnGameEnded;
	}

    void Update()
    {
        // The marker is hidden by alpha rather than disabled, so Update keeps checking every
        // frame.
        if (CheckIgnore())
        {
            sprite.alpha = 0;
			return;
        }
        else
            sprite.alpha = 1;

        if(Me == null)
        {
            Destroy(gameObject);
            return;
        }

        if (MainCam == null)
        {
            MainCam = Camera.main;
        }

        if(Player == null)
        {
            Player = GameObject.FindWithTag("Player").transform;
        }

        Vector3 projected = MainCam.WorldToScreenPoint(Me.position);

        // Compare object with screen directions

        if (Vector3.Dot(Me.position - MainCam.transform.position, MainCam.transform.forward) > 0)
        {
            // normal, in front of camera
            projected.y = Screen.height - projected.y;
        }
        else
        {
            // if it's behind the camera, things get mirrored, x and y
            projected.x = Screen.width - projected.x;
        }

        // A projected y inside the screen means the target is visible, so the marker is parked far
        // away at (-700, 700).
        if (projected.y > 0 && projected.y < Screen.height)
        {
            transform.position = new Vector3(-700, 700 , 0);
            return;
        }

        bool invert = false;
        // Past the visibility check, y lies at or beyond an edge. Beyond the bottom, the marker
        // pins there with the sprite flipped, the lower gradient shown and the bottom inset used.
        if (projected.y > Screen.height - Size)
        {
            invert = true;
            projected.y = Screen.height;
            sprite.flip = UIBasicSprite.Flip.Vertically;
            GradientSprUp.SetActive(false);
            GradientSprDown.SetActive(true);
			label.transform.localPosition = new Vector3(0,60,0);
            MapX(border, ref projected);
        }
        // Above the top edge, the marker pins to y 0 and uses the top inset borderUp.
        if (projected.y < 0)
        {
            projected.y = 0;
            sprite.flip = UIBasicSprite.Flip.Nothing;
            GradientSprUp.SetActive(true);
            GradientSprDown.SetActive(false);
			label.transform.localPosition = new Vector3(0,-55,0);
            MapX(borderUp, ref projected);
        }

        float distanceFromPlayer = Mathf.Abs(Player.position.z - Me.position.z);
        // Truncating drops the fraction, so 37.8 shows as 37.
        distanceFromPlayer = (int)distanceFromPlayer;
        label.text = distanceFromPlayer.ToString();

        // Maps to a 1080-high virtual canvas whose width keeps the aspect ratio, using integer
        // math: 2560×1440 gives 1920.
        int z = 1080 * Screen.width / Screen.height;

        projected.y = 1080 * projected.y / Screen.height;
        projected.x = z * projected.x / Screen.width;
        projected.z = 0;

        Vector3 pos = transform.localPosition;
        pos.x = projected.x;

        // y is negated because screen y was flipped to grow downward. At the bottom, Size is
        // subtracted, e.g. -(1080 - 40) = -1040.
        if (invert)
            pos.y = -(projected.y - Size);
        else
        {
            pos.y = -projected.y;
        }

        transform.localPosition = pos;
    }

    public void SetBaseColor(Color color)
    {
        GetComponent<UISprite>().color = color;
    }

    public void SetTweenColors(Color fisrtColor , Color secondColor)
    {
        var tween = GradientSprUp.GetComponent<TweenColor>();
        tween.from = fisrtColor;
        tween.to = secondColor;

        tween = GradientSprDown.GetComponent<TweenColor>();
        tween.from = fisrtColor;
        tween.to = secondColor;
    }

    void SetUpBorder()
    {
        if (MainCam == null)
        {
            MainCam = Camera.main;
        }

        // The unzoom is requested before measuring, so the insets reflect that camera state.
        var cameraFixed = MainCam.GetComponent<CameraFixed>();
        if (cameraFixed != null)
        {
            cameraFixed.UnzoomForMoment();
        }

        // x 5.8 matches the upper end of the range that MapX clamps to.
        float x = 5.8f;
        float z = MainCam.transform.position.z + 10;
        float z2 = MainCam.transform.position.z + 20;
        float y = 0;

        Vector3 firstPos = MainCam.WorldToScreenPoint(new Vector3(x, y, z));
        firstPos.y = Screen.height - firstPos.y;

        // Two ground points, 10 and 20 units ahead of the camera, give the on-screen direction of
        // that line.
        Vector3 secondPos = MainCam.WorldToScreenPoint(new Vector3(x, y, z2));
        secondPos.y = Screen.height - secondPos.y;

        p1 = new Vector2(firstPos.x, firstPos.y);
        p2 = new Vector2(secondPos.x, secondPos.y);

        Vector2 diff = p1 - p2;

        Vector2 p = new Vector2(secondPos.x, secondPos.y);

        diff.Normalize();

        //line :y = height of buttom lane
        float height = Screen.height - p.y;
        // The line is extended from the far point to the bottom screen edge (y equal to screen
        // height); border is the gap from there to the right side.
        float k = height / diff.y;

        float x3 = p.x + diff.x * k;
        border = (int)(Screen.width - x3);

        // The same line at the top edge (y 0) gives borderUp.
        height = 0 - p.y;
        k = height / diff.y;
        x3 = p.x + diff.x * k;
        borderUp = (int)(Screen.width - x3);
    }

    void MapX(int border, ref Vector3 projected)
    {
        float minx = -5.8f;
        float maxx = 5.8f;
        // Target x is clamped to ±5.8 and mapped between the insets: x 0 with width 1920 and
        // border 200 gives 1520 × 0.5 + 200 = 960.
        float trd = Mathf.Clamp(Me.position.x, minx, maxx);

        float d = trd - minx;

        d /= (maxx - minx);

        projected.x = ((Screen.width - (border * 2)) * d) + border;
    }

    bool CheckIgnore()
    {
        if (Me == null)
        {
            // A missing target ends the marker at once.
            this.OnGameEnded();
            return true;
        }

        if (TargetCarMove == null)
        {
            TargetCarMove = Me.GetComponent<CarMove>();
        }

        if (TargetCarMove == null)
            return true;

        return TargetCarMove.enabled == false;
    }

    void OnGameEnded()
    {
        // Unity compares destroyed objects equal to null, so calls arriving after destruction are
        // skipped.
        if(this == null)
			return;
		
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }
}
