/*
 * Runs resource coroutines for DynamicResource: async loads that pass the asset to a callback once
 * the request completes, texture decoding from stored image bytes, and unused-asset unloading.
 */
using UnityEngine;
using System.Collections;
using System;

public class DynamicResourceAgent : MonoBehaviour
{
    public void StopLoading( Coroutine coroutine)
    {
        StopCoroutine(coroutine);
    }
    public void UnloadAssets()
    {
        StartCoroutine(Unload());
    }
    public Coroutine LoadAsync<T>(string path, System.Action<T> OnLoaded) where T : UnityEngine.Object
    {
        return StartCoroutine(Loading(path, OnLoaded));
    }
    public Coroutine LoadAsyncTexture(string path, System.Action<Texture2D> OnLoaded)
    {
        return StartCoroutine(LoadingTexture(path, OnLoaded));
    }
    IEnumerator Loading<T>(string path, System.Action<T> OnLoaded) where T : UnityEngine.Object
    {
        var req = Resources.LoadAsync<T>(path);
        yield return req;
        // A missing path or a mismatched type leaves asset null, and the callback then receives
        // null.
        T asset = req.asset as T;
        OnLoaded(asset);
    }
    IEnumerator LoadingTexture(string path, System.Action<Texture2D> OnLoaded)
    {
        var req = Resources.LoadAsync<RuntimeTexture>(path);
        yield return req;

        RuntimeTexture asset = req.asset as RuntimeTexture;
        // The 1x1 size is a placeholder; LoadImage resizes the texture to the decoded image, and
        // Compress(false) then applies fast, lower-quality compression.
        Texture2D tex = new Texture2D(1, 1);
        tex.LoadImage(asset.ImageBytes);
        tex.Compress(false);
        OnLoaded(tex);
    }

    IEnumerator Unload()
    {
        yield return Resources.UnloadUnusedAssets();
    }
}
