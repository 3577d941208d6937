/*
 * Renders a cubemap from a hidden camera that follows the main camera, moved to a negative height
 * and rolled 180 degrees, into this renderer's shared material slot `_Cube`. It refreshes every
 * frame, either in full or one face per frame.
 */
using UnityEngine;

/// <summary>
/// Runs in edit mode too, so the helper camera and texture are hidden and not saved.
/// </summary>
[ExecuteInEditMode]
public class RTReflaction : MonoBehaviour {
    public int cubemapSize = 64;
    public bool oneFacePerFrame;
    public Transform targetObj;

    public LayerMask mask;
    Camera cam = null;
    RenderTexture rtex = null;

    Vector3 newCamPos;

    void Start()
    {

        // 63 sets the low six bits, one per cube face, so every face is rendered first.
        UpdateCubemap(63);

    }
    void LateUpdate()
    {

        if (oneFacePerFrame)
        {
            // Cycles the faces. For example, frame 14 gives 14 % 6 = 2 and mask 4.
            int frame = Time.frameCount % 6;
            int faceMask = 1 << frame;
            UpdateCubemap(faceMask);
        }
        else
        {
            // 55 is 63 with bit 3 cleared, so that face is not re-rendered.
            UpdateCubemap(55);
        }
    }

    void UpdateCubemap(int faceMask)
    {
        // Both are rebuilt lazily. `OnDisable` destroys them, so they come back after re-enabling.
        if (!cam)
        {
            GameObject go = new GameObject("CubemapCamera", typeof(Camera));
            go.hideFlags = HideFlags.HideAndDontSave;
            go.transform.position = transform.position;
            go.transform.rotation = Quaternion.identity;


            cam = go.GetComponent<Camera>();
            cam.depth = -10;
            cam.cullingMask = mask;
            cam.farClipPlane = 30;
            cam.enabled = false;

            cam.backgroundColor = Color.black;
        }

        if (!rtex)
        {
            rtex = new RenderTexture(cubemapSize, cubemapSize, 16);
            rtex.isCubemap = true;
            rtex.hideFlags = HideFlags.HideAndDontSave;
            // This writes to the shared material, so every renderer using it sees this cubemap.
            GetComponent<Renderer>().sharedMaterial.SetTexture("_Cube", rtex);
        }

        cam.transform.position = Camera.main.transform.position;
        newCamPos = cam.transform.position;
        if (targetObj != null)
        {
            // With a target, the camera sits below by the main camera's height above the target.
            // Without one, it sits below by the main camera's own height.
            newCamPos.y = -Mathf.Abs( targetObj.position.y - Camera.main.transform.position.y);
        } else
        {
            newCamPos.y = -Camera.main.transform.position.y;
        }
        cam.transform.position = newCamPos;
        cam.transform.rotation = Quaternion.Euler(Camera.main.transform.rotation.eulerAngles.x, Camera.main.transform.rotation.eulerAngles.y, Camera.main.transform.rotation.eulerAngles.z - 180);

        
        cam.RenderToCubemap(rtex, faceMask);
    }

    void OnDisable()
    {
        // Both objects are destroyed immediately, since this also runs in edit mode.
        DestroyImmediate(cam);
        DestroyImmediate(rtex);
    }
}
