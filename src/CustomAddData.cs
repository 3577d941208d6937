/*
 * Fetches a self-promotion ad once and publishes it through static state. Start clears the flags
 * and posts to the selfAds endpoint. A reply that parses sets UseCustomAdd and starts the texture
 * download. When the download finishes, Available is set and OnAddBecomeAvailabe fires with a
 * fresh ShowData built from the cached data and texture.
 */
using System.Net;
using UnityEngine;
using Newtonsoft.Json;

public class CustomAddData : MonoBehaviour {

    public class Data
    {
        public string IntentUri;
        /// <summary>
        /// Kept when the JSON omits IntentAction, since Newtonsoft only overwrites fields present
        /// in the input.
        /// </summary>
        public string IntentAction = "android.intent.action.VIEW";
        public string IntentExtra;

        public string TextureUrl;
    }

    public class ShowData
    {
        public string IntentUri;
        public string IntentAction;
        public string IntentExtra;

        public Texture texture;

        public ShowData(Data data)
        {
            IntentUri = data.IntentUri;
            IntentAction = data.IntentAction;
            IntentExtra = data.IntentExtra;
        }
    }


    public static bool UseCustomAdd { get; private set; }
    public static bool Available { get; private set; }
    public static Texture AdTexture { get; private set; }


    private static Data cachedData;
    private static Texture cachedTexture;

    private const string URL = "Highwayracerusers/selfAds";

    void Start()
    {
        UseCustomAdd = false;
        Available = false;
        AdTexture = null;
        HttpWebRequestSender.Instance.SendPostRequest(URL, " ", OnGotData, true, false,HttpWebRequestSender.DefaultTimeOut);
    }

    private static void OnGotData(HttpPostResponseData response)
    {
        if(response.StatusCode == HttpStatusCode.OK)
        {
            Debug.Log(response.Response);
            try
            {
                cachedData = JsonConvert.DeserializeObject<Data>(response.Response);
            }
            catch
            {
                // A reply that fails to parse ends here, leaving UseCustomAdd false, so
                // CustomAddUI destroys itself.
                return;
            }

            if(cachedData != null)
            {
                UseCustomAdd = true;
                HttpWebRequestSender.Instance.DownloadTexture(cachedData.TextureUrl, OnGotTexture);
            }
        }        
    }

    private static void OnGotTexture(Texture2D texture)
    {
        Available = true;
        cachedTexture = texture;
        OnAddBecomeAvailabe(showData);
    }

    /// <summary>
    /// Builds a new ShowData on every read, copying the intent fields from cachedData and attaching
    /// cachedTexture.
    /// </summary>
    public static ShowData showData
    {
        get
        {
            return new ShowData(cachedData)
            {
                texture = cachedTexture
            };
        }
    }
    
    public delegate void OnAddAvailableFunc(ShowData data);
    /// <summary>
    /// Starts as an empty delegate, so invoking it needs no null check even when nothing has
    /// subscribed.
    /// </summary>
    public static OnAddAvailableFunc OnAddBecomeAvailabe = (a) => { };
}
