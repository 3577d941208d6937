/*
 * Scene-wide avatar texture lookup: Awake publishes this component as Instance, and the string and
 * random lookups both end in GetAvatar(int), which returns the first texture for any index out of
 * range.
 */
using System;
using UnityEngine;

public class AvatarDB : MonoBehaviour
{
    public static AvatarDB Instance { get; private set; }


    public void Awake()
    {
        Instance = this;
    }

    public Texture2D[] Avatars;

    public Shader NormalShader;
    public Shader GrayScaleShader;


    public Texture2D GetAvatar(int index)
    {
        if (index >= 0 && index < Avatars.Length)
        {
            return Avatars[index];
        }
        else return Avatars[0];
    }

    public Texture2D GetAvatar(string name)
    {
        int index = 0;
        // TryParse sets index to 0 when the text is not a number, so a name like "abc" gives
        // Avatars[0].
        int.TryParse(name, out index);
        return GetAvatar(index);
    }

    public Texture2D GetRandomAvatar()
    {
        return GetAvatar(UnityEngine.Random.Range(0, Avatars.Length));
    }

}
