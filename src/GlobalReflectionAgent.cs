/*
 * At Start, sets one cubemap as both the day and the night global reflection texture for every
 * shader that reads those properties.
 */
using UnityEngine;

public class GlobalReflectionAgent : MonoBehaviour
{
    public Cubemap ReflectionMapDesired;
    // Use this for initialization
    void Start()
    {
        Shader.SetGlobalTexture("_GlobalReflectTextureDay", ReflectionMapDesired);
        Shader.SetGlobalTexture("_GlobalReflectTextureNight", ReflectionMapDesired);
    }
}
