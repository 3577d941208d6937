/*
 * Builds a request to the main-menu self-ad endpoint with the store and game names, returning
 * itself for chaining; the reply describes an intent to launch and a texture URL.
 */
using System.Collections.Generic;

public class MainMenuSelfAdRequest : BaseRequest<MainMenuSelfAdRequest.Response>
{
    public MainMenuSelfAdRequest(OnResponseDelegate callback) : base("Highwayracerusers/mainMenuSelfAds", callback) { }

    public MainMenuSelfAdRequest SetData(string marketName, string gameName)
    {
        var data = new Dictionary<string, string>();
        data.Add("storename", marketName);
        data.Add("gamename", gameName);
        SetData(data);
        return this;
    }

    public class Response
    {
        public string IntentUri;
        public string IntentAction;
        public string IntentExtra;
        public string TextureUrl;
        public bool ParsOnline;
    }
}
