// Stand-in for the mirror-reflection effect on reflective surfaces: it renders nothing.
using UnityEngine;

public class MirrorReflection : MonoBehaviour
{
    // Sets the reflection up; called again when the reflection setting changes.
    public void Awake()
    {
    }
}
