// UI kit replacement: NGUI's Localization (the key/value table read from Resources/Localization, one column a language), UILocalize and NGUITools.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
    static string[] mLanguages;
    static string mLanguage;
    static bool mLoaded;

    // Index of the current language's column in each row of the dictionary (-1 when none is chosen).
    public static int languageIndex = -1;

    public static Dictionary<string, string[]> dictionary { get { Load(); return mDictionary; } }
    public static string[] knownLanguages { get { Load(); return mLanguages; } }

    public static string language
    {
        get
        {
            if (string.IsNullOrEmpty(mLanguage)) Select(PlayerPrefs.GetString("Language", "English"));
            return mLanguage;
        }
        set { if (mLanguage != value) Select(value); }
    }

    // The text of the key in the current language (the first language's when that is empty); the key itself when the table lacks it.
    public static string Get(string key)
    {
        Load();
        if (mLanguages == null) { Debug.LogError("No localization data present"); return null; }
        string lang = language;
        if (languageIndex == -1) { languageIndex = 0; mLanguage = mLanguages[0]; }
        if (key != null && mDictionary.TryGetValue(key, out var vals))
        {
            if (languageIndex < vals.Length)
            {
                string s = vals[languageIndex];
                return string.IsNullOrEmpty(s) ? vals[0] : s;
            }
            return vals[0];
        }
        return key;
    }

    static void Load()
    {
        if (mLoaded) return;
        mLoaded = true;
        var asset = Resources.Load<TextAsset>("Localization");
        if (asset == null || string.IsNullOrEmpty(asset.text)) return;
        var rows = ReadCSV(asset.text);
        if (rows.Count == 0 || rows[0].Count < 2) return;
        mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
        for (int r = 1; r < rows.Count; r++)
        {
            var row = rows[r];
            if (row.Count < 2 || string.IsNullOrEmpty(row[0])) continue;
            var vals = new string[mLanguages.Length];
            for (int i = 0; i < vals.Length; i++) vals[i] = i + 1 < row.Count ? row[i + 1].Replace("\\n", "\n") : "";
            mDictionary[row[0]] = vals;
        }
        Select(PlayerPrefs.GetString("Language", "English"));
        if (languageIndex == -1) { languageIndex = 0; mLanguage = mLanguages[0]; }
    }

    static void Select(string lang)
    {
        Load();
        if (mLanguages == null) { mLanguage = lang; return; }
        int i = System.Array.IndexOf(mLanguages, lang);
        if (i < 0) return;
        languageIndex = i;
        mLanguage = lang;
        PlayerPrefs.SetString("Language", lang);
        // Every object of the scene hears of the change, as NGUI's roots pass it on.
        foreach (var t in Object.FindObjectsOfType<Transform>())
            if (t.parent == null) t.gameObject.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    // Rows of comma-separated fields; a field in double quotes may hold commas, line breaks and doubled quotes.
    static List<List<string>> ReadCSV(string text)
    {
        var rows = new List<List<string>>();
        var row = new List<string>();
        var field = new StringBuilder();
        bool quoted = false, any = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c == '"' && i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                else if (c == '"') quoted = false;
                else field.Append(c);
                continue;
            }
            if (c == '"') { quoted = true; any = true; }
            else if (c == ',') { row.Add(field.ToString()); field.Clear(); any = true; }
            else if (c == '\n' || c == '\r')
            {
                if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
                row = new List<string>(); field.Clear(); any = false;
            }
            else { field.Append(c); any = true; }
        }
        if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row); }
        return rows;
    }
}

// Gives its label the text of its key in the current language, and again whenever the language changes.
public class UILocalize : MonoBehaviour
{
    public string key;
    bool mStarted;

    public string value
    {
        set
        {
            if (string.IsNullOrEmpty(value)) return;
            var w = GetComponent<UIWidget>();
            if (w is UILabel lbl) lbl.text = value;
            else if (w is UISprite sp) sp.spriteName = value;
        }
    }

    public void SetKey(string key)
    {
        this.key = key;
        OnLocalize();
    }

    void OnEnable() { if (mStarted) OnLocalize(); }
    void Start() { mStarted = true; OnLocalize(); }

    void OnLocalize()
    {
        if (string.IsNullOrEmpty(key))
        {
            var lbl = GetComponent<UILabel>();
            if (lbl != null) key = lbl.text;
        }
        if (!string.IsNullOrEmpty(key)) value = Localization.Get(key);
    }
}

public static class NGUITools
{
    static AudioListener mListener;

    public static T FindInParents<T>(GameObject go) where T : Component
    {
        if (go == null) return null;
        for (var t = go.transform; t != null; t = t.parent)
        {
            var comp = t.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }

    // Plays the clip once on the scene's listener (one is put on the main camera when the scene has none).
    public static AudioSource PlaySound(AudioClip clip, float volume)
    {
        if (clip == null || volume <= 0.01f) return null;
        if (mListener == null || !mListener.gameObject.activeInHierarchy)
        {
            mListener = Object.FindObjectOfType<AudioListener>();
            if (mListener == null)
            {
                var cam = Camera.main;
                if (cam == null) return null;
                mListener = cam.gameObject.AddComponent<AudioListener>();
            }
        }
        if (!mListener.enabled) return null;
        var source = mListener.GetComponent<AudioSource>();
        if (source == null) source = mListener.gameObject.AddComponent<AudioSource>();
        source.priority = 50;
        source.PlayOneShot(clip, volume);
        return source;
    }
}
