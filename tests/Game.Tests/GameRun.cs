using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

// Starts each test as a run of the game: a new player (an empty save folder) or the same player's next run.
public static class GameRun
{
    public static void NewPlayer()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
        NextRun();
    }

    // What a new start of the game does: the engine scene, the save file's memory, the data paths, the sign-in, the key
    // request and the splash hold are empty, the preferences are read from disk, and every data singleton reads its data
    // again.
    public static void NextRun()
    {
        ScriptErrors.Check();
        EngineLoop.Reset();
        Resources.PrefabWiring = SceneHost.Wire;
        PlayerPrefs.Reload();
        const BindingFlags Static = BindingFlags.Static | BindingFlags.NonPublic;
        typeof(FileHelper).GetField("initialized", Static).SetValue(null, false);
        ((IDictionary)typeof(FileHelper).GetField("diskFiles", Static).GetValue(null)).Clear();
        ((IDictionary)typeof(FileHelper).GetField("ramFiles", Static).GetValue(null)).Clear();
        typeof(GameManager).GetField("m_instance", Static).SetValue(null, null);
        typeof(LevelChange).GetField("loadingOperation", Static).SetValue(null, null);
        typeof(FileHelper).GetField("m_DataPath", Static).SetValue(null, null);
        typeof(FileHelper).GetField("m_DataPathInternal", Static).SetValue(null, null);
        typeof(FileHelper).GetField("isSynking", Static).SetValue(null, false);
        typeof(DormevoLogin).GetProperty("IsLogined").SetValue(null, false);
        typeof(UserRegister).GetProperty("IsGettingKey").SetValue(null, false);
        SplashController.LockLevel = 0;
        DataBasedSingleton.UpdateSingletons();
    }

    // A scene object: children for its fields, then what the scene file sets, then Awake.
    public static T Add<T>(Transform parent, Action<T> setup = null, params Type[] more) where T : MonoBehaviour
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        if (parent != null) go.transform.SetParent(parent, false);
        var c = go.AddComponent<T>();
        foreach (var t in more) go.AddComponent(t);
        foreach (var mb in go.GetComponents<MonoBehaviour>()) SceneHost.Wire(mb);
        setup?.Invoke(c);
        go.SetActive(true);
        return c;
    }
}
