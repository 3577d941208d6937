/*
 * Loads textures from StreamingAssets in coroutines and passes each result, or null after an
 * error, to the caller's callback.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class RuntimeTextureAgent: MonoBehaviour
{
    /// <summary>
    /// Holds only the most recently started load.
    /// </summary>
    Coroutine cr;
    public void GetTextureAsync(Action<Texture2D> OnLoaded, string AssetName, bool Compress)
    {
        cr= StartCoroutine(LoadTexture(OnLoaded,AssetName, Compress));
    }
    public void StopAllLoadings()
    {
        if (cr != null)
            StopCoroutine(cr);
        StopAllCoroutines();
    }
    IEnumerator LoadTexture(Action<Texture2D> OnLoaded, string AssetName, bool Compress)
    {
        // AssetName is appended directly, so it must begin with a path separator; on Android the
        // StreamingAssets path is already a jar URL, so no file scheme is added.
        string path = "file://"+Application.streamingAssetsPath + AssetName;
        if (Application.platform == RuntimePlatform.Android)
        {
            path = Application.streamingAssetsPath + AssetName;
        }
        Debug.Log(path);
        WWW www = new WWW(path);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D texture = www.texture;
            if (Compress)
            {
                // false asks for the lower-quality compression.
                texture.Compress(false);
            }
            OnLoaded(texture);
        }
        else
        {
            OnLoaded(null);
            Debug.LogError(www.error);
        }
    }
    
}
