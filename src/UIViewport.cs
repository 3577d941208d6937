using UnityEngine;

/// <summary>
/// Attach this script to a camera that you want to have match the viewport of the specified object.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;
    private Camera mCam;
    // Use this for initialization
    void Start () {
        mCam = this.GetComponent<Camera>();

        if (sourceCamera == null)
        {
            sourceCamera = Camera.main;
        }
    }

    // Update is called once per frame
    void LateUpdate () {
		if (topLeft != null && bottomRight != null) {
            // The camera renders only while the area's top-left marker is active.
            if (topLeft.gameObject.activeInHierarchy)
            {
                Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
                Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);


                // Screen y grows upward, so the bottom-right point gives the rect's bottom edge.
                // On a 1000x500 screen, tl (100,400) and br (300,100) give x 0.1, y 0.2, w 0.2, h
                // 0.6.
                Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height,
                    (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);
                // The ortho size scales with the viewport height, so 0.6 of the screen gives 0.6 *
                // fullSize.
                float size = fullSize * rect.height;

                // Assign only on change, so the camera is not touched every frame.
                if (rect != mCam.rect) mCam.rect = rect;
                if (mCam.orthographicSize != size) mCam.orthographicSize = size;
                mCam.enabled = true;
            }
            else mCam.enabled = false;
		}
	}
}
