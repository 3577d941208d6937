/*
 * Wraps a Resources path so assets load on demand, either synchronously through Resources.Load or
 * asynchronously through a hidden DynamicResourceAgent that runs coroutines. The agent is created
 * lazily by the first async load, unload or stop call and survives scene loads. The subclasses add
 * implicit conversions that perform a synchronous Load each time they are used.
 */
using UnityEngine;
[System.Serializable]
public class DynamicResource<T> where T : UnityEngine.Object
{
    public string name;
    [SerializeField]
    private T Obj;
    [SerializeField]
    public string Address;



    public virtual T Load()
    {
        return Resources.Load<T>(Address);
    }
    public virtual Coroutine LoadAsync(System.Action<T> OnLoaded)
    {
        if (agent == null)
            SetUpAgent();

        return agent.LoadAsync<T>(this.Address, OnLoaded);
    }

    public static void UnloadUnusedAssets()
    {
        if (agent == null)
            SetUpAgent();
        agent.UnloadAssets();
    }
    public static void StopLoading(Coroutine coroutine)
    {
        if (agent == null)
            SetUpAgent();
        agent.StopLoading(coroutine);
    }


    /// <summary>
    /// As a static field of a generic class this exists once per T, so DynamicGameObject and
    /// DynamicTexture each create a separate agent object.
    /// </summary>
    protected static DynamicResourceAgent agent = null;
    protected static void SetUpAgent()
    {
        if (agent != null)
            return;


        var go = new GameObject("DynamicResourceAgent");
        agent = go.AddComponent<DynamicResourceAgent>();
        GameObject.DontDestroyOnLoad(go);
    }

    public override bool Equals(object obj)
    {
        if (obj is DynamicResource<T>)
        {
            var other = obj as DynamicResource<T>;
            // Two resources are equal when their Address strings match, whatever their name;
            // Address must be non-null here.
            return Address.Equals(other.Address);
        }
        return base.Equals(obj);
    }
}

[System.Serializable]
public class DynamicGameObject : DynamicResource<GameObject>
{
    public static implicit operator GameObject(DynamicGameObject go)
    {
        return go.Load();
    }
}

[System.Serializable]
public class DynamicTexture : DynamicResource<Texture2D>
{
    public static implicit operator Texture2D(DynamicTexture t)
    {
        return t.Load();
    }
}

[System.Serializable]
public class DynamicTextureWithoutGUI : DynamicResource<Texture2D>
{
    public static implicit operator Texture2D(DynamicTextureWithoutGUI t)
    {
        return t.Load();
    }
}
