/*
 * Describes a vinyl, with its price and thumbnail, and picks the texture to use. A DynamicTexture
 * with an address is loaded, either at once or through a coroutine. mainTexture is used when there
 * is no address or when the load returns null. The handle of the async load is kept in a static
 * field so StopLoadings can cancel it.
 */
using Newtonsoft.Json;
using System;
using UnityEngine;

[Serializable]
public class CarVinyData
{
    public Texture2D mainTexture;
    public float Price;
    public Texture2D ThumbTexture;
    public DynamicTexture ResourceTexture;


    static Coroutine LoadingCoroutine;

    public static void StopLoadings()
    {
        if (LoadingCoroutine != null)
            DynamicResource<Texture2D>.StopLoading(LoadingCoroutine);
    }



    public Texture2D GetUseTexture()
    {
        if (ResourceTexture == null || string.IsNullOrEmpty(ResourceTexture.Address))
        {
            return mainTexture;
        }
        var tex = ResourceTexture.Load();
        if (tex == null)
        {
            return mainTexture;
        }

        return tex;
    }



    public void GetUseTextureAsync(Action<Texture2D> OnLoad)
    {
        if (ResourceTexture == null || string.IsNullOrEmpty(ResourceTexture.Address))
        {
            OnLoad(mainTexture);
            return;
        }
        // Each call overwrites the static handle, so StopLoadings can stop only the most recent
        // async load.
        LoadingCoroutine = ResourceTexture.LoadAsync(Tex =>
        {
            if (Tex == null)
            {
                OnLoad(mainTexture);
            }
            else
            {
                OnLoad(Tex);
            }
        });
    }

}
