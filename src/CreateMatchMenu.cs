/*
 * Sets up a friendly match. Four toggle groups pick road mode, daylight, location and traffic
 * density. The create button copies those choices into GameManager and asks the matchmaker to
 * create a room tagged with the player's clan id and with car, role and trophy properties. A
 * location change updates the map name and the preview at once. A loading indicator from the
 * scene's MatchmakingMenuManager covers each create or join call and is hidden in its callback,
 * and on success the opponent menu opens.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

public class CreateMatchMenu : MenuControlBase, ILocalizeKeys
{
    public MenuControlBase OpponentMenu;

    [Header("Settings")]
    public ToggleGroupController RoadMode;
    public ToggleGroupController DaylightMode;
    public ToggleGroupController Location;
    public ToggleGroupController TrafficDensity;
    public Texture2D[] LocationsTextures;
    [Space]
    public UITexture LocationPreview;

    public GameObject MatchUIPrefab;
    public UILabel TitleLabel;

    /// <summary>
    /// Looked up in OnEnable, so the create and join calls depend on the menu having been enabled
    /// first.
    /// </summary>
    MatchmakingMenuManager menuManager;

    /// <summary>
    /// Indexed by TrafficDensity.Index in the label order set in Awake: index 0 (MEDIUM_TRAFFIC)
    /// gives 10, 1 gives 13, 2 gives 15 and 3 (LOW_TRAFFIC) gives 5.
    /// </summary>
    private int[] trafficDinsities = new int[] { 10, 13, 15, 5 };

    private void Awake()
    {
        RoadMode.Init(System.Enum.GetNames(typeof(RoadMode)), new string[] { "icon-oneWay", "icon-twoWay" });
        DaylightMode.Init(new string[] { "Day", "Night" }, new string[] { "Day_Icon", "Night_Icon" });
        Location.Init(new string[] { "Beach", "Forest", "Dirt", "City" },
            new string[] { "Beach_Icon", "Forest_Icon", "Desert_Icon", "City_Icon" });
        TrafficDensity.Init(new string[] { "MEDIUM_TRAFFIC", "HIGH_TRAFFIC", "VERY_HIGH_TRAFFIC", "LOW_TRAFFIC" });

        Location.onChange.Add(new EventDelegate(OnLocationChanged));

        // Run once here so GameManager and the preview hold the starting location before any
        // change.
        OnLocationChanged();
    }

    private void OnEnable()
    {
        UpdateUI();
        menuManager = FindObjectOfType<MatchmakingMenuManager>();
    }

    public void OnCreateMatchButton()
    {
        // The road toggle is built from the RoadMode names in order; index 1 is the second name,
        // shown with the two-way icon.
        GameManager.Instance.IsTowWayGame = RoadMode.Index == 1;
        GameManager.Instance.DayState = DaylightMode.Index == 0 ? "Day" : "Night";
        // For example, the HIGH_TRAFFIC toggle at index 1 sets a density of 13.
        GameManager.Instance.TrafficDensity = trafficDinsities[TrafficDensity.Index];
        GameManager.Instance.RealtimeNetworkState.CoinAward = 0;
        GameManager.Instance.RealtimeNetworkState.XpGain = 0;

        Dictionary<string, string> props = new Dictionary<string, string>();
        props.Add("car", GameManager.Instance.RealtimeNetworkState.lastUsedData.CarModelName);
        props.Add("role", UserManager.Instance.userProfile.clanRole);
        props.Add("trophy", UserResource.Instance.Trophy.ToString());

        menuManager.ShowLoading();

        // On failure only the loading indicator is hidden and this menu stays open.
        ShadowRacerMatchMaker.Instance.CreateRoom(null, UserManager.Instance.userProfile.clanId, props, (success, code) =>
        {
            
            menuManager.HideLoading();
            if (success)
            {
                OpponentMenu.Show();

                if (AnalyticsIntegration.Instance != null)
                {
                    AnalyticsIntegration.Instance.LogCustomEvent("CreatedFriendlyMatch", null);
                }
            }
            else
            {
                
            }
        });
    }

    public void OnBackButton()
    {
        Close();
    }

    public void JoinRoom(string name)
    {
        menuManager.ShowLoading();

        ShadowRacerMatchMaker.Instance.JoinRoom(name, (success, code) =>
        {
            
            menuManager.HideLoading();

            if (success)
            {
                OpponentMenu.Show();
            }
            else
            {
                
            }
        });
    }

    protected override void OnGetFoucusAnimationEnd()
    {
        this.gameObject.SetActive(true);
    }

    private void UpdateUI()
    {
        TitleLabel.text = Localization.Get("CREATE_MATCH");
    }

    /// <summary>
    /// Maps a toggle type to a GameManager field. Award sets CoinAward to 0 whatever the value,
    /// bool.Parse and int.Parse throw on text they cannot parse, and unknown types log an error.
    /// </summary>
    private void OnDataChanged(ToggleableString.Type type, string value)
    {
        switch (type)
        {
            case ToggleableString.Type.Location:
                GameManager.Instance.RealtimeNetworkState.MapName = value;
                break;
            case ToggleableString.Type.TwoWay:
                GameManager.Instance.IsTowWayGame = bool.Parse(value);
                break;
            case ToggleableString.Type.DayNight:
                GameManager.Instance.DayState = value;
                break;
            case ToggleableString.Type.Award:
                GameManager.Instance.RealtimeNetworkState.CoinAward = 0;
                break;
            case ToggleableString.Type.TrafficDensity:
                GameManager.Instance.TrafficDensity = int.Parse(value);
                break;
            default:
                Debug.LogError("Not Implemented");
                break;
        }
    }

    private void OnLocationChanged()
    {
        GameManager.Instance.LocationName = Location.Values[Location.Index];
        GameManager.Instance.RealtimeNetworkState.MapName = Location.Values[Location.Index];
        GameManager.Instance.locationIndex = -1;
        // The modulo wraps the index when there are fewer textures than locations; for example, 4
        // locations and 3 textures give City the first texture.
        LocationPreview.mainTexture = LocationsTextures[Location.Index % LocationsTextures.Length];
    }

    /// <summary>
    /// Returns true when every key in desired exists in source with a value that Equals it. Extra
    /// keys in source are ignored, and an empty desired table matches anything.
    /// </summary>
    bool MatchDesiredTable(Dictionary<object, object> source, Dictionary<object, object> desired)
    {
        foreach (KeyValuePair<object, object> kvp in desired)
        {
            if (!source.ContainsKey(kvp.Key) || !source[kvp.Key].Equals(kvp.Value))
            {
                return false;
            }
        }
        return true;
    }

    public string[] GetKeys()
    {
        List<string> result = new List<string>();

        // The upper-cased RoadMode names come first, then the daylight and traffic keys; location
        // names are not included.
        result.AddRange(System.Enum.GetNames(typeof(RoadMode)).Select(x => x.ToUpper()));
        result.Add("DAY");
        result.Add("NIGHT");
        result.Add("MEDIUM_TRAFFIC");
        result.Add("HIGH_TRAFFIC");
        result.Add("VERY_HIGH_TRAFFIC");
        result.Add("LOW_TRAFFIC");

        return result.ToArray();
    }
}
