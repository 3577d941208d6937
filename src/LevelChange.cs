/*
 * Static helper that sends every scene change through one sequence: refuse if an asynchronous load
 * is still running unless parallel loading is asked for, clear Bag, optionally create the loading
 * UI, record the target name, raise OnLevelChanging, then start a synchronous, additive,
 * asynchronous or one-frame-delayed load. Only LoadLevelAsync stores its operation, so
 * isLoadingLevel reflects asynchronous loads alone. A static constructor hooks sceneLoaded to
 * raise OnLevelWasLoaded. Coroutines run on a lazily created GameObject, because static code
 * cannot start them itself.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Events;
using System.Collections.Generic;
public class LevelChange{
    public static class LevelNames { public const string ClassicGarage = "ClassicGarage"; }
    public static class NetworkedLevelName { public const string NetworkResult = "NetworkResult", TestLevel = "TestLevel"; }

	/// <summary>
	/// Data handed to the next scene; every load clears it, and only the bagData overload of
	/// LoadLevelAsync fills it.
	/// </summary>
	public static Dictionary<string,object> Bag {get;private set;}
    public static OnLevelChangingDelegate OnLevelChanging = delegate { };
    public static Action OnLevelWasLoaded = delegate { };
    public static string loadingLevelName {get;private set;}
	private static GameObject LoadingWindow;
	public static bool isLoadingLevel{
		get{ 
			// Null until the first asynchronous load; after that it holds the last operation, so a
			// finished load reads as not loading.
			if (loadingOperation == null)
				return false;
			
			return !loadingOperation.isDone;
		}
	}
    static LevelChange()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            // Set only by LoadLevelNetworked; EnablingNetworkQueue clears it two frames after the
            // scene has loaded.
            if (DisabledNetworkQueue)
                GetCoroutineAgent().StartCoroutine(EnablingNetworkQueue());
            OnLevelWasLoaded();
        };
    }
	public static string loadedLevelName
	{
		get
		{
			return SceneManager.GetActiveScene().name;
		}
	}
	public static void LoadLevel(string levelName,bool showLoadingWindow = false, bool LoadParallel = false)
	{
		if (!LoadParallel && isLoadingLevel)
			return;
		Bag = null;
		if (showLoadingWindow)
			ShowLoadingWindow();
		loadingLevelName = levelName;
        // Both events start as empty delegates, so this check only matters if a caller assigns
        // null.
        if (OnLevelChanging != null)
            OnLevelChanging();
        SceneManager.LoadScene(levelName);
	}
	public static void LoadLevelAdditive(string levelName,bool showLoadingWindow = false, bool LoadParallel = false)
	{
		if (!LoadParallel && isLoadingLevel)
			return;
		Bag = null;
		if (showLoadingWindow)
			ShowLoadingWindow();
		loadingLevelName = levelName;
        if (OnLevelChanging != null)
            OnLevelChanging();
        SceneManager.LoadScene(levelName,LoadSceneMode.Additive);
	}
	
	private static AsyncOperation loadingOperation = null;
	public static AsyncOperation LoadLevelAsync(string levelName, bool showLoadingScreen = false, bool LoadParallel = false, bool updateProgress = false)
	{
		if (!LoadParallel && isLoadingLevel)
			return null;
		Bag = null;
		if (showLoadingScreen)
			ShowLoadingWindow();
		
		loadingLevelName = levelName;
        // Unlike the other loaders, a throwing OnLevelChanging handler is logged here and the load
        // still starts.
        try
        {
            if (OnLevelChanging != null)
                OnLevelChanging();
        }catch(Exception e)
        {
            Debug.LogException(e);
        }
		loadingOperation = SceneManager.LoadSceneAsync(levelName);
		return loadingOperation;
	}
	public static AsyncOperation LoadLevelAsync(string levelName,Dictionary<string,object> bagData, bool showLoadingWindow = false, bool LoadParallel = false)
	{
		AsyncOperation op = LoadLevelAsync(levelName,showLoadingWindow,LoadParallel);
		// Assigned after the call because LoadLevelAsync clears Bag itself.
		Bag = bagData;
		return op;
	}
	
	public static AsyncOperation LoadLevelAsyncWithHint(string levelName, string text, Texture texture)
	{
        // LoadParallel true lets this start even during another asynchronous load, and
        // showLoadingScreen true ensures LoadingWindow exists before it is read.
        AsyncOperation op = LoadLevelAsync(levelName,true,true);
        LoadingPanel loadingPanel = LoadingWindow.GetComponent<LoadingPanel>();
        loadingPanel.ShowTextInLoading(op, text, texture);
        return op;
	}
	
    static bool DisabledNetworkQueue = false;
    public static void LoadLevelNetworked(string levelName, bool showLoadingWindow = false, bool LoadParallel = false)
    {
        if (!LoadParallel && isLoadingLevel)
            return;
        Bag = null;
        if (showLoadingWindow)
            ShowLoadingWindow();
        loadingLevelName = levelName;
        if (OnLevelChanging != null)
            OnLevelChanging();
        DisabledNetworkQueue = true;
        // The scene itself is loaded one frame later by loadingNetworkDelayed.
        GetCoroutineAgent().StartCoroutine(loadingNetworkDelayed(levelName));
    }
    static void ShowLoadingWindow()
    {
        // Unity's null check is also true for a destroyed object, so the window is recreated if it
        // has been destroyed.
        if (LoadingWindow == null)
            LoadingWindow = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/LoadingUI"));
    }
    static IEnumerator loadingNetworkDelayed(string levelName)
    {
        yield return null;
        SceneManager.LoadScene(levelName);
    }
    static IEnumerator EnablingNetworkQueue()
    {
        yield return null;
        yield return null;
        DisabledNetworkQueue = false;
    }
    static CoroutineAgent coroutineAgent = null;
    static CoroutineAgent GetCoroutineAgent()
    {
        // Created on first use; the agent object hosts the coroutines of this static class.
        if (coroutineAgent == null)
            coroutineAgent = new GameObject("LoadingAgent").AddComponent<CoroutineAgent>();
        return coroutineAgent;
    }
}
