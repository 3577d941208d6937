// Stand-in for the camera's motion-blur image effect: it holds its settings and renders nothing.
using UnityEngine;

public class MotionBlur : MonoBehaviour
{
    public float blurAmount;
    public float RadialBlurScale;
}
