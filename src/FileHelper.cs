/*
 * Keeps the game's saved data as one table mapping string keys to JSON strings, stored in
 * PlayerPrefs under "file" as base64 text of encrypted UTF-16 JSON, with a second table of live
 * objects in RAM on top. Reads check RAM first, then deserialize from the disk table and cache the
 * result; writes only replace the RAM entry and set MustWriteToDisk. WriteToDisk later serializes
 * dirty entries into the disk table and persists the whole table. The first access loads that
 * table once and creates a persistent FileHelperAgent object, and server sync uploads a filtered
 * copy and can replace the local table with the reply.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Linq;
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
public enum FetchFrom { RAM, HardDisk, RAMThenHardDisk };
#region Words

//S: Saving
//L: Loading
//RW:ReWriting
//Syn:Synking
//AfterSyn:ForRecivingAndRewritingMainFile

#endregion
public class FileHelper
{
    #region Var

    /// <summary>
    /// Live objects by key; each DataUnit flag tells whether its object still has to be serialized
    /// into diskFiles.
    /// </summary>
    static Dictionary<string, DataUnit> ramFiles = new Dictionary<string, DataUnit>();
    /// <summary>
    /// Key to JSON string; this whole dictionary is what gets serialized, encrypted and stored.
    /// </summary>
    static Dictionary<string, string> diskFiles = new Dictionary<string, string>();
    /// <summary>
    /// Blocks overlapping syncs; cleared when a sync stops early without sending and again in
    /// afterSync.
    /// </summary>
    static bool isSynking = false;
    static bool initialized = false;
    /// <summary>
    /// Global dirty flag, set by every write and by a server rewrite; only a completed WriteToDisk
    /// or ExitOrResetWithoutSave clears it.
    /// </summary>
    static bool MustWriteToDisk = false;
    public const string PUBLIC_PASSWORD = "PUBLIC_PASSWORD_PLACEHOLDER";
    static readonly string MasterFileName = "Data.data";
    static string dataToServer;
    /// <summary>
    /// Saved per sync and invoked from afterSync; a call made while isSynking is true leaves it
    /// unchanged.
    /// </summary>
    private static OnHttpWebRequestComplete SynkDoneCallBack;
    #endregion
    #region Files

    #region SecondaryFile

    /// <summary>
    /// Dirty RAM entries are flushed into diskFiles first so the upload matches the current state,
    /// then every key except the excluded ones is copied. For example, a table holding only
    /// News.data and Profile.data uploads just Profile.data. An empty copy or a serialization error
    /// ends the sync without a request.
    /// </summary>
    public static void SynkFileWithServer(OnHttpWebRequestComplete cb)
    {
        if (!isSynking)
        {
            SynkDoneCallBack = cb;
            isSynking = true;
            WriteToFileDic();
            Dictionary<string, string> effFiles = new Dictionary<string, string>();
            InitalizeMasterFileIfNeeded();
            try
            {
                foreach (var keyValuePair in diskFiles)
                {


                    // These keys stay local and are never uploaded.
                    if (keyValuePair.Key != "serverKey.data" &&
                        keyValuePair.Key != "PaymentBackUps" &&
                        keyValuePair.Key != "PriceList.data" &&
                        keyValuePair.Key != "News.data" &&
                        keyValuePair.Key != "NewNews.data" &&
                        keyValuePair.Key != "Achivements.data")
                    {
                        effFiles[keyValuePair.Key] = keyValuePair.Value;
                    }
                }
                if (effFiles.Count > 0)
                    dataToServer = JsonConvert.SerializeObject(effFiles);
                else
                {
                    isSynking = false;
                    Debug.LogError("You Are trying to send empety file to server (Highwayracerusers/updateData)");
                    return;
                }
            }
            catch (Exception e)
            {
                isSynking = false;
                Debug.LogError(e.Message);
                return;
            }

            // The JSON is sent as UTF-8 bytes in base64, for example "{}" becomes "e30="; the
            // reply is handled by afterSync.
            var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(dataToServer);
            string result64 = System.Convert.ToBase64String(plainTextBytes);
            HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/updateDataBase64", "file=" + result64, afterSync, silent : true, shallEncrypt : true, timeOut : HttpWebRequestSender.DefaultTimeOut);
            dataToServer = String.Empty;
        }
    }

    /// <summary>
    /// Builds the same filtered JSON into dataToServer from the given table, but sends nothing and
    /// does not set isSynking when it starts.
    /// </summary>
    static void SynkFileWithServerAsynk<T, U>(Dictionary<string, string> dic)
    {

        Dictionary<string, string> effFiles = new Dictionary<string, string>();
        InitalizeMasterFileIfNeeded();
        try
        {
            foreach (var keyValuePair in dic)
            {

                if (keyValuePair.Key != "serverKey.data" &&
                    keyValuePair.Key != "PaymentBackUps" &&
                    keyValuePair.Key != "PriceList.data" &&
                    keyValuePair.Key != "News.data" &&
                    keyValuePair.Key != "NewNews.data" &&
                    keyValuePair.Key != "Achivements.data")
                {
                    effFiles[keyValuePair.Key] = keyValuePair.Value;
                }
            }
            if (effFiles.Count > 0)
                dataToServer = JsonConvert.SerializeObject(effFiles);
            else
            {
                isSynking = false;
                Debug.LogError("You Are trying to send empety file to server (Highwayracerusers/updateData)");
                return;
            }
        }
        catch (Exception e)
        {
            isSynking = false;
            Debug.LogError(e.Message);
            return;
        }

    }

    /// <summary>
    /// Only an HTTP 200 reply is parsed; its JSON must hold a non-empty "file" entry holding a
    /// whole table as base64 UTF-8 JSON, which then replaces the local table. Parse failures are
    /// logged with the raw response. isSynking is cleared and the saved callback runs for every
    /// status code.
    /// </summary>
    public static void afterSync(HttpPostResponseData Data)
    {
        if (Data.StatusCode == (System.Net.HttpStatusCode)200)
        {
            try
            {
                var deserializedProduct = JsonConvert.DeserializeObject<Dictionary<string, string>>(Data.Response);
                if (deserializedProduct != null && deserializedProduct.ContainsKey("file") && deserializedProduct["file"].Length > 0)
                {

                    var base64EncodedBytes = System.Convert.FromBase64String(deserializedProduct["file"]);
                    string fileJson = System.Text.Encoding.UTF8.GetString(base64EncodedBytes);
                    Debug.Log("File: " + fileJson);
                    ReWriteMasterFile(fileJson);
                }

            }
            catch (Exception e)
            {
                LogToServer.Log("FileSynking-2", e.Message + " \n " + e.StackTrace + " \n Data: " + Data.Response);
            }
        }
        isSynking = false;
        SynkDoneCallBack(Data);
    }

    #endregion SecondaryFile
    #region MasterFile
    /// <summary>
    /// Loads the stored table once, reversing WriteToDisk's steps: base64, decrypt with the user
    /// name plus PUBLIC_PASSWORD, UTF-16 text, then JSON. A failure at any step is logged and
    /// leaves diskFiles as it was, so reads fall back to defaults. initialized is set first so
    /// calls made while loading return early.
    /// </summary>
    private static void InitalizeMasterFileIfNeeded()
    {
        if (!initialized)
        {
            initialized = true;
            
            string fileFromPrefs = PlayerPrefs.GetString("file", null);
            if (!string.IsNullOrEmpty(fileFromPrefs))
            {
                string decryptedFile = null;
                try
                {
                    var base64EncodedBytes = System.Convert.FromBase64String(fileFromPrefs);
                    var decryptedBytes = SecurityHelper.Decrypt(base64EncodedBytes, GameManager.Instance.UserName + PUBLIC_PASSWORD);
                    decryptedFile = System.Text.Encoding.Unicode.GetString(decryptedBytes);
                    diskFiles = (Dictionary<string, string>)ConvertFromJson<Dictionary<string, string>>(decryptedFile);
                }
                catch (CryptographicException e)
                {
                    Debug.LogError("Crypto Graphy Error: " + e.Message);
                }
                catch (JsonReaderException e)
                {
                    Debug.LogError("Could not convert from json: " + e.Message + "  " + decryptedFile);
                }
                catch (InvalidCastException e)
                {
                    Debug.LogError("Could not cast to Dictrionary<string,object>: " + e.Message);
                    ramFiles = new Dictionary<string, DataUnit>();
                }
                catch (Exception e)
                {
                    Debug.LogError("save-load exc: " + e.Message);
                }
            }

            // The agent object survives scene loads and is not saved with scenes.
            GameObject Agent = new GameObject("FileHelperAgent");
            GameObject.DontDestroyOnLoad(Agent);
            Agent.hideFlags = HideFlags.DontSave;
            Agent.AddComponent<FileHelperAgent>();
            initialized = true;
        }
    }
    #endregion
    #endregion

    static string m_DataPath;
    /// <summary>
    /// Computed on first use and cached for later calls.
    /// </summary>
    public static string DataPath
    {

        get
        {
            if (String.IsNullOrEmpty(m_DataPath))
            {
                m_DataPath = Application.persistentDataPath;
            }
            return m_DataPath;
        }
    }

    static string m_DataPathInternal;
    /// <summary>
    /// Asked from AndroidHelper on first use, then cached once it is non-empty.
    /// </summary>
    public static string InternalDataPath
    {

        get
        {
            if (String.IsNullOrEmpty(m_DataPathInternal))
            {
                m_DataPathInternal = AndroidHelper.Instance.GetInternalDir();
            }
            return m_DataPathInternal;
        }
    }

    #region Methods
    /// <summary>
    /// Does not load the stored table, so until some other call has loaded it only keys written in
    /// this session are found.
    /// </summary>
    public static bool FileExists(string fileName)
    {
        return ramFiles.ContainsKey(fileName) || diskFiles.ContainsKey(fileName);
    }

    #region JsonConvert
    public static string ConvertToJson<T>(System.Object obj)
    {
        return JsonConvert.SerializeObject(obj, Formatting.None, JsonGlobalSetting.DefaultSetting);
    }
    public static string ConvertToJson(System.Object obj)
    {
        return JsonConvert.SerializeObject(obj, Formatting.None, JsonGlobalSetting.DefaultSetting);
    }
    /// <summary>
    /// Empty input is logged with a stack trace but still passed to the deserializer. On failure
    /// the settings and a base64 copy of the UTF-16 input are logged, then the exception is
    /// rethrown.
    /// </summary>
    public static System.Object ConvertFromJson<T>(string data)
    {
        try
        {
            if (String.IsNullOrEmpty(data))
                LogToServer.Log("Save-Load", "ConvertFromJson function has empty argument. type is:" + typeof(T).FullName + "\nStackTrace:\n" + System.Environment.StackTrace);
            return JsonConvert.DeserializeObject<T>(data, JsonGlobalSetting.DefaultSetting);
        }
        catch (Exception e)
        {
            LogToServer.Log("Save-Load", e.Message + "\n" + e.StackTrace + "\nSettingObject:\n" + FileHelper.ConvertToJson<JsonSerializerSettings>(JsonGlobalSetting.DefaultSetting) + "\nbase64 of data:\n" + Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(data)));
            throw e;
        }
    }
    /// <summary>
    /// Same as the generic overload, with the target type given at runtime.
    /// </summary>
    public static System.Object ConvertFromJson(string data, System.Type type)
    {
        try
        {
            if (String.IsNullOrEmpty(data))
                LogToServer.Log("Save-Load", "ConvertFromJson function has empty argument. type is:" + type.FullName + "\nStackTrace:\n" + System.Environment.StackTrace);

            return JsonConvert.DeserializeObject(data, type, JsonGlobalSetting.DefaultSetting);
        }
        catch (Exception e)
        {
            LogToServer.Log("Save-Load", e.Message + "\n" + e.StackTrace + "\nSettingObject:\n" + FileHelper.ConvertToJson<JsonSerializerSettings>(JsonGlobalSetting.DefaultSetting) + "\nbase64 of data:\n" + Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(data)));
            throw e;
        }
    }
    #endregion

    #region MasterMethods

    /// <summary>
    /// Replaces the whole disk table with server data and empties the RAM cache, so later reads
    /// deserialize the new content. The profile is then fitted to this device: a differing UniqueId
    /// is kept as OldUniqueId and marked unsynced, the current user name becomes UniqueId, and a
    /// different market resets UserID, clanId and clanName. Singletons are refreshed, the unique id
    /// is synced if it changed, and the table is marked dirty.
    /// </summary>
    public static void ReWriteMasterFile(string data)
    {

        try
        {
            diskFiles = (Dictionary<string, string>)ConvertFromJson<Dictionary<string, string>>(data);
            ramFiles.Clear();
            bool userProfileChanged = false;
            try
            {
                if (diskFiles.ContainsKey("Profile.data"))
                {
                    UserProfile userProfile = ((UserProfile)ConvertFromJson<UserProfile>(diskFiles["Profile.data"]));
                    if (userProfile.UniqueId != GameManager.Instance.UserName)
                    {
                        userProfile.UniqueIdSyncedWithServer = false;
                        userProfile.OldUniqueId = userProfile.UniqueId;
                        userProfileChanged = true;
                    }
                    userProfile.UniqueId = GameManager.Instance.UserName;
                    if (userProfile.Market != VersionCheck.marketName)
                    {
                        userProfile.UserID = -1;
                        userProfile.clanId = -1;
                        userProfile.clanName = null;
                    }
                    diskFiles["Profile.data"] = FileHelper.ConvertToJson<UserProfile>(userProfile);
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Rewriting master file error: " + e.Message);
            }

            DataBasedSingleton.UpdateSingletons();
            MonoBehaviourSingleton.UpdateSingletons();

            if (userProfileChanged)
            {
                UserManager.Instance.SyncUniqueId();
            }
            MustWriteToDisk = true;
        }
        catch (System.InvalidCastException e)
        {
            Debug.LogError("Type Cast Exception in ReWriteMasterFile");
        }


    }
    /// <summary>
    /// Only the reference is stored; serialization happens later in WriteToDisk or WriteToFileDic,
    /// and only while this entry is still dirty.
    /// </summary>
    public static void WriteToMasterFile<T>(T data, string Key)
    {
        InitalizeMasterFileIfNeeded();

        ramFiles[Key] = new DataUnit(data);
        MustWriteToDisk = true;
    }

    /// <summary>
    /// Lookup order is RAM, then disk JSON (deserialized and cached), else new T(). A null DataUnit
    /// also yields new T(), and a RAM object of another type makes the cast throw.
    /// </summary>
    public static T ReadFromMasterFile<T>(string Key) where T : new()
    {
        InitalizeMasterFileIfNeeded();
        DataUnit u;

        if (ramFiles.TryGetValue(Key, out u))
        {
            return ((u == null) ? new T() : (T)u.obj);
        }
        else if (diskFiles.ContainsKey(Key))
        {
            Type t = typeof(T);

            // Car lists stored under the older "IsUserBought" name are renamed to "IsBought"
            // before deserializing; every occurrence in the text is replaced and the renamed text
            // is kept in diskFiles.
            if (typeof(T) == typeof(List<UserCarData>))
            {
                StringBuilder myString = new StringBuilder(diskFiles[Key]);
                myString.Replace("IsUserBought", "IsBought");
                diskFiles[Key] = myString.ToString();
            }
            object obj = ConvertFromJson(diskFiles[Key], t);
            ramFiles[Key] = new DataUnit(obj);
            // The cached object matches its disk JSON, so it is marked clean and a plain read does
            // not trigger another serialization.
            ramFiles[Key].NotifWritten();
            return (T)obj;
        }
        return new T();
    }

    /// <summary>
    /// Runs only when dirty. Unless ignoreLoginRestriction is true it waits for a Profile.data
    /// entry in RAM with a non-empty NickName; a profile that exists only in diskFiles still blocks
    /// saving. Saving flushes dirty entries, serializes the table, encodes it as UTF-16, encrypts
    /// it with the user name plus PUBLIC_PASSWORD, and stores it in base64 under "file".
    /// </summary>
    public static void WriteToDisk(bool ignoreLoginRestriction = false)
    {
        if (MustWriteToDisk) { 
            if (!ignoreLoginRestriction)
            {
                //Do not save till base user profile information set
                if (ramFiles.ContainsKey("Profile.data"))
                {
                    UserProfile pData = ((UserProfile)ramFiles["Profile.data"].obj);
                    if (string.IsNullOrEmpty(pData.NickName))
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            foreach (KeyValuePair<string, DataUnit> kvp in ramFiles)
            {
                if (kvp.Value.MustWriteToDisk)
                {
                    diskFiles[kvp.Key] = ConvertToJson(kvp.Value.obj);
                    kvp.Value.NotifWritten();
                }
            }
            string jsonMasterFile = ConvertToJson<Dictionary<string, string>>(diskFiles);
            byte[] data = Encoding.Unicode.GetBytes(jsonMasterFile);
            byte[] encryptedData = SecurityHelper.Encrypt(data, GameManager.Instance.UserName + PUBLIC_PASSWORD);
            string encrtyptedJsonMasterFile = Convert.ToBase64String(encryptedData);
            PlayerPrefs.SetString("file", encrtyptedJsonMasterFile);
            PlayerPrefs.Save();
            Debug.unityLogger.Log("Written To Disk");
            MustWriteToDisk = false;

            // When a logged-in cloud account's cloudId differs from the platform's local user id,
            // a handler makes the next scene change to any scene but ForceLogout load ForceLogout
            // with CLOUD_SAVE_ERROR.
            if (DormevoLogin.IsLogined && LoginManager.HasCloudAccount() && UserManager.Instance.userProfile.cloudId != UnityEngine.Social.localUser.id)
            {
                UnityEngine.SceneManagement.SceneManager.activeSceneChanged += (previousScene, newScene) => 
                {
                    if (newScene.name != "ForceLogout")
                    {
                        var scene = "ForceLogout";
                        var sceneData = new Dictionary<string, object> { { "FatalError", "CLOUD_SAVE_ERROR" } };
                        LevelChange.LoadLevelAsync(scene, sceneData);
                    }
                };
            }
        }
    }
    /// <summary>
    /// Removes only the persisted copy; both in-memory tables stay, so a later WriteToDisk stores
    /// them again.
    /// </summary>
    public static void DeleteMasterFile()
    {
        PlayerPrefs.DeleteKey("file");
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Same flush as in WriteToDisk without persisting; MustWriteToDisk stays set so the next
    /// WriteToDisk still saves.
    /// </summary>
    static void WriteToFileDic()
    {
        if (MustWriteToDisk)
        {
            foreach (KeyValuePair<string, DataUnit> kvp in ramFiles)
            {
                if (kvp.Value.MustWriteToDisk)
                {
                    diskFiles[kvp.Key] = ConvertToJson(kvp.Value.obj);
                    kvp.Value.NotifWritten();
                }
            }
        }
    }

    #endregion

    /// <summary>
    /// Empties both tables and the stored copy; MustWriteToDisk and initialized keep their values.
    /// </summary>
    public static void ClearData()
    {
        ramFiles.Clear();
        diskFiles.Clear();
        DeleteMasterFile();
    }

    /// <summary>
    /// Clearing the flag before the restart keeps WriteToDisk from persisting pending changes.
    /// </summary>
    static void ExitOrResetWithoutSave()
    {
        MustWriteToDisk = false;

        AndroidHelper.Instance.RestartApp(100);
    }

    /// <summary>
    /// Data is cleared before the restart so nothing from the logged-out account remains.
    /// </summary>
    static void OnCloudLogout()
    {
        ClearData();
        ExitOrResetWithoutSave();
    }
#endregion

    /// <summary>
    /// Pairs a live object with its dirty flag; every new unit starts dirty until NotifWritten
    /// runs.
    /// </summary>
    class DataUnit
    {
        public object obj;
        public DataUnit(object obje)
        {
            obj = obje;
            MustWriteToDisk = true;
        }

        public bool MustWriteToDisk { get; private set; }

        public void NotifWritten()
        {
            MustWriteToDisk = false;
        }
    }
}
