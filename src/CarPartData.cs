/*
 * Serializable shop entry for a car part (price, thumbnail, prefab, order); body kits also say
 * whether a spoiler may be mounted.
 */
using System;
using UnityEngine;

[Serializable]
public class CarPartData
{
    public float Price;
    public Texture2D ThumbTexture;
    public DynamicGameObject Prefab;
    public int Order;
}

[Serializable]
public class BodyKitData : CarPartData
{
    public bool acceptSpoiler = true;
}
