// Stand-in for the camera's black-and-white image effect: it holds its strength and renders nothing.
using UnityEngine;

public class BlackWhiteEffect : MonoBehaviour
{
    public float value;
}
