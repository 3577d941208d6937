/*
 * ScriptableObject asset that stores an image as raw bytes.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

[Serializable]
public class RuntimeTexture : ScriptableObject
{
    public byte[] ImageBytes;
}
