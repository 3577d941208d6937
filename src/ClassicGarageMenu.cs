/*
 * Runs the garage screen. It picks the current car from CarsDataCollection, builds its 3D model
 * through ClassicCarFactory, fills the stat bars and labels, and rebuilds the upgrade-card grid
 * for whichever tab is active. The shared state is currentCarData and currentUserCarData, which
 * UpdateCar sets from the selected index and which must be set before CreateFullCar or UpdateUI
 * reads them; CurrentCarObject holds the live model and CurrentUpgradeTab names the active tab.
 * Awake wires the camera zoom and the buttons, and Start chooses and builds a car. Tab toggles
 * move the camera and refill the grid, card clicks write the user's car data and rebuild parts,
 * and RaceButton prepares the car and routes by game mode, charging gem entry fees for
 * tournaments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The menu itself is the receiver of the ReadFromFile and WriteToFile calls that load and save the
/// tournament race counts under the key "TournamentRaceCounts".
/// </summary>
public class ClassicGarageMenu : MenuControlBase, IEzSaver
{
    /// <summary>
    /// Multiplied by the game's SoundLevel setting when the not-enough-gems sound is played in
    /// RaceButton.
    /// </summary>
    public float volume = 1f;

    /// <summary>
    /// ShowTempCarPart stores the part index it replaces here so RevertTemp can put it back.
    /// Because RevertTemp goes through ShowTempCarPart, the revert stores the previewed index here
    /// in turn, so repeated reverts alternate between the two values. It starts at -1.
    /// </summary>
    int TempCarPartIndex = -1;

    /// <summary>
    /// Panels and popups this menu opens or closes: the lock overlay, the showoff view, the
    /// colour-picker purchase popup, the game-mode picker and the tournament race panel.
    /// </summary>
    public ClassicGameModeMenu GameModeMenu;
    public ClassicCarUpgradePanel CarUpgradePanel;
    public CarLockMenu CarLockUIs;
    public BuyCarPartsPopup BuyCarPartsPanel;
    public BuyNewCarPopup BuyNewCarPopup;
    public MenuControlBase ShowoffCarPanel;
    public BuyColorPickerPopup ColorPickerPopUp;
    public MenuControlBase TournamentRacePanel;

    // Center GameObjects
    public GameObject CarLogoRoot;
    public GameObject ColorPickerRoot;
    /// <summary>
    /// Shown and hidden together with ColorPickerRoot, so the picker always has a blocking layer
    /// behind it while open.
    /// </summary>
    public GameObject BlockingPanelRoot;

    //brand & model
    public UILabel CarBrandLabel;
    public UILabel CarModelLabel;
    public UITexture CarLogoTexture;

    //--Right
    //Statistics
    public UIProgressBar MaxTopSpeedProgress;
    public UIProgressBar CurrentTopSpeedProgress;

    public UIProgressBar MaxAccelerationProgress;
    public UIProgressBar CurrentAccelerationProgress;

    public UIProgressBar MaxBrakeProgress;
    public UIProgressBar CurrentBrakeProgress;

    public UIProgressBar MaxHandlingProgress;
    public UIProgressBar CurrentHandlingProgress;

    public UIProgressBar MaxNitroProgress;
    public UIProgressBar CurrentNitroProgress;

    //Suspension
    public UISlider SuspensionSlider;

    //nextButton previousButton
    public UIButton nextCarButton;
    public UIButton previousCarButton;

    /// <summary>
    /// Enabled only for bought cars, or always during a special tournament; its click is wired to
    /// RaceButton in SetupButtonsEvents.
    /// </summary>
    public UIButton GoButton;

    /// <summary>
    /// Holds the shared card grid as its first child; every non-Tuneup tab clears and refills that
    /// one grid.
    /// </summary>
    public GameObject GeneralUpgradeObject;

    //tuneupUpgradeView
    public GameObject CarTuneupUpgradeObject;
    public UITweener ExtraLifeTweener;

    public Texture2D emptyVinly;

    /// <summary>
    /// Thumbnail for the "no spoiler" card, which CreateSpoilerButtons places first with index -1.
    /// </summary>
    public Texture2D emptySpoiler;
    /// <summary>
    /// Instantiated once per entry of the current car's Colors array on the Paint tab.
    /// </summary>
    public GameObject ColorCardPrefab;

    public GameObject ColorPickerCardPrefab;

    public GameObject LandscapeCardPrefab;

    public GameObject ItemsCardPrefab;

    /// <summary>
    /// The car body material. LerpColor tints it, SetVinyl gives it a texture, and the model
    /// builders receive it through CreateFullCar.
    /// </summary>
    public Material BodyMaterial;

    public Transform CarParent;

    public UILabel DecreaseLabel;

    //LetsGoButton
    public UILabel JoinLabel;
    public UILabel EntryFee;
    public UISprite EntryFeeSprite;
    public UILabel LetsGoLabel;
    /// <summary>
    /// Tint passed to the not-enough-gems message box in RaceButton.
    /// </summary>
    public Color GemColor;

    public AudioClip notEnoughMoneySound;

    /// <summary>
    /// Supplies the tournament id, mode, join prices, first-entrance flag and the tournament-only
    /// copies of user car data.
    /// </summary>
    public TournamentLogic tournamentLogic;


    #region specifications
    [Header("SpecificationsLabel")]
    public UILabel TopSpeedLabel;
    public UILabel AcclerationLabel;
    public UILabel BrakeLabel;
    public UILabel NitroLabel;
    public UILabel HandlingLabel;

    /// <summary>
    /// Shows "Class " followed by the selected car's carClass; it is set in Start and after each
    /// next or previous car change.
    /// </summary>
    public UILabel classLabel;
    #endregion

    /// <summary>
    /// Parent of the tab toggles; ChangingTab looks up a child of it by name.
    /// </summary>
    public Transform Tabs;


    #region Sounds

    /// <summary>
    /// Each sound below is given to the matching cards as their ownedClickSound. ColorSound is used
    /// for the vinyl cards.
    /// </summary>
    [Header("Sounds")]
    public AudioClip RimsSound;
    public AudioClip ColorSound;
    public AudioClip BodyKitSound;
    public AudioClip SpoilerSound;

    #endregion

    #region ClassicSpecialItems

    /// <summary>
    /// The four item sprites below are tinted in UpdateUI: white when the current car owns the
    /// matching classic item, gray otherwise.
    /// </summary>
    [Space]
    public UISprite FullNitroVolume;

    [Space]
    public UISprite x2NitroPower;

    [Space]
    public UISprite x2NitroVolume;

    [Space]
    public UISprite x2Brake;

    #endregion ClassicSpecialItems

    #region SuspensionEffectCurve

    public AnimationCurve suspensionEffectCurve;
    #endregion

    [HideInInspector]
    public GameObject CurrentCarObject;

    [HideInInspector]
    public GameObject CurrentBodykitObject;

    GarageCamera garageCamera;

    GaragePlatform garagePlatform;

    /// <summary>
    /// Min value of suspension in the UI slider
    /// </summary>
    const float MinSuspensionShowValue = 0.4f;

    /// <summary>
    /// Max value of suspension in the UI slider
    /// </summary>
    const float MaxSuspensionShowValue = 0.9f;

    #region Tabs

    /// <summary>
    /// A tab is chosen in OnUpgradeTabsChanged from the toggle's name. Tuneup is the default value,
    /// so until another tab is chosen every Create*Buttons method returns without building cards.
    /// </summary>
    public enum UpgradeTabs
    {
        Tuneup, Paint, Items, Bodykit, Spoiler, Rims
    }

    #endregion

    /// <summary>
    /// On teardown this frees assets that are no longer referenced, such as the textures of
    /// destroyed car models, and has CarsDataCollection read its saved file again.
    /// </summary>
    void OnDestroy()
    {
        Resources.UnloadUnusedAssets();
        CarsDataCollection.Instance.ReadFromFile();
    }

    /// <summary>
    /// Starts as Tuneup, the enum's zero value. It decides which of the card builders actually run
    /// and which part ShowTempCarPart previews.
    /// </summary>
    ClassicGarageMenu.UpgradeTabs CurrentUpgradeTab;

    /// <summary>
    /// NGUI colour markup: the current value in one colour, a slash, then the car's maximum in a
    /// darker one. For example, speed 210.5 of 250 renders as "[ED8A00]210.5[-]/[824C00]250[-]".
    /// </summary>
    const string SPEC_TEMPLATE = "[ED8A00]{0}[-]/[824C00]{1}[-]";

    private CarData currentCarData;
    private UserCarData currentUserCarData;

    /// <summary>
    /// When set before the scene starts, Start selects the car with this name instead of the usual
    /// choice and then clears it back to null.
    /// </summary>
    public static string giveCar;

    /// <summary>
    /// Keeps the tournament race panel from being opened by ShowTournamentRacePanel more than once
    /// per menu instance.
    /// </summary>
    private bool isTournamentRacePanelShown;

    /// <summary>
    /// Refreshes every part of the UI from currentCarData and currentUserCarData. CreateFullCar
    /// calls it after building a model, before storing that model in CurrentCarObject. Of the card
    /// builders called here, only the one for the active tab does any work. A null user record is
    /// only logged, so the following lines then fail on it.
    /// </summary>
    public void UpdateUI()
    {
        UpdateCar();
        UpdateCarInfo();

        if (currentUserCarData == null)
        {
            Debug.LogError("You should set up current user data before updating garage's UI.");
        }
        UpdateCarSpec(currentUserCarData);
        CreateBodyKitButtons();
        CreateSpoilerButtons();
        CreateRimsButtons();
        CreateItemsCard();
        CreateColorButtons();
        CarLockUIs.UpdateUI();

        // The saved 0..1 suspension value becomes a slider position. For example, 0.5 gives 0.5 ×
        // 0.5 + 0.4 = 0.65. The clamp keeps a saved value outside 0..1 inside the slider's
        // 0.4..0.9 span.
        SuspensionSlider.value = Mathf.Clamp(GetSusShowValue(currentUserCarData.SuspensionDistancePercent),
            MinSuspensionShowValue, MaxSuspensionShowValue);

        // ExtraHelthInEndLess is a comma-separated list of prefab names. The extra-life tweener
        // plays forward when this car's prefab name is in the list and in reverse otherwise.
        bool extraHelthInEndLessValue = ClassicSpecialItems.ExtraHelthInEndLess.Split(',').Contains(currentCarData.MainObjectPrefab.name);
        FullNitroVolume.color = (currentUserCarData.ClassicItems.FullNitroVolume) ? Color.white : Color.gray;
        x2NitroPower.color = (currentUserCarData.ClassicItems.x2NitroPower) ? Color.white : Color.gray;
        x2NitroVolume.color = (currentUserCarData.ClassicItems.x2NitroVolume) ? Color.white : Color.gray;
        x2Brake.color = (currentUserCarData.ClassicItems.x2Brake) ? Color.white : Color.gray;
        ExtraLifeTweener.Play(extraHelthInEndLessValue);

        // In a realtime tournament the label was already chosen in UpdateCarInfo from the
        // first-entrance flag; in every other mode the Go button shows the "Let's go" label.
        if(GameManager.Instance.gameMode != GameMode.RealtimeNetwork || GameManager.Instance.realTimeMode != RealTimeMode.Tournament)
        {
            SetLetsGoButtonLabel(false);
        }
    }

    #region UpgradeTabs

    /// <summary>
    /// Handles NGUI toggle changes. Only toggles in group 5 count, and only when they turn on,
    /// because switching tabs also fires the toggle being turned off. Each known tab name sets
    /// CurrentUpgradeTab, sends the camera to a fixed polar position and rebuilds that tab's cards.
    /// Tuneup has no grid and instead shows its own panel. An unknown name is logged and leaves
    /// CurrentUpgradeTab as it was, so the panels keep following the previous tab.
    /// </summary>
    public void OnUpgradeTabsChanged()
    {
        if(UIToggle.current != null)
        {
            if(UIToggle.current.group == 5)
            {
                if(UIToggle.current.value)
                {
                    // The platform is reset with MoveToZero on every tab switch, before the camera
                    // starts its move.
                    garagePlatform.MoveToZero(1);
                    switch(UIToggle.current.name)
                    {
                        case "TuneupTab":
                            CurrentUpgradeTab = UpgradeTabs.Tuneup;
                            garageCamera.MoveToSpetialPolarPosition(new CameraPolarPos
                            {
                                targetRadius = 7.7f,
                                targetPhie = 82.14f,
                                targetTeta = 124.7f
                            });
                            break;
                        // The toggle named ColorTab drives the Paint tab, which lists both colours
                        // and vinyls.
                        case "ColorTab":
                            CurrentUpgradeTab = UpgradeTabs.Paint;
                            garageCamera.MoveToSpetialPolarPosition(new CameraPolarPos
                            {
                                targetRadius = 11.1f,
                                targetPhie = 75.5f,
                                targetTeta = 147.7f
                            });
                            CreateColorButtons();
                            break;
                        // Uses the same camera position as Tuneup.
                        case "ItemsTab":
                            CurrentUpgradeTab = UpgradeTabs.Items;
                            garageCamera.MoveToSpetialPolarPosition(new CameraPolarPos
                            {
                                targetRadius = 7.7f,
                                targetPhie = 82.14f,
                                targetTeta = 124.7f
                            });
                            CreateItemsCard();
                            break;
                        case "BodykitTab":
                            CurrentUpgradeTab = UpgradeTabs.Bodykit;
                            garageCamera.MoveToSpetialPolarPosition(new CameraPolarPos
                            {
                                targetRadius = 9f,
                                targetPhie = 85.3f,
                                targetTeta = 136.9f
                            });
                            CreateBodyKitButtons();
                            break;
                        case "SpoilerTab":
                            CurrentUpgradeTab = UpgradeTabs.Spoiler;
                            garageCamera.MoveToSpetialPolarPosition(new CameraPolarPos
                            {
                                targetRadius = 11.1f,
                                targetPhie = 65.7f,
                                targetTeta = 198.8f
                            });
                            CreateSpoilerButtons();
                            break;
                        case "RimsTab":
                            CurrentUpgradeTab = UpgradeTabs.Rims;
                            garageCamera.MoveToSpetialPolarPosition(new CameraPolarPos
                            {
                                targetRadius = 7.5f,
                                targetPhie = 90.4f,
                                targetTeta = 149f
                            });
                            CreateRimsButtons();
                            break;
                        default:
                            Debug.LogError("Not Defined Upgrade Tab: " + UIToggle.current.name);
                            break;
                    }

                    // Tuneup shows its own panel; every other tab shares the general card grid.
                    GeneralUpgradeObject.SetActive(CurrentUpgradeTab != UpgradeTabs.Tuneup);
                    CarTuneupUpgradeObject.SetActive(CurrentUpgradeTab == UpgradeTabs.Tuneup);
                }
            }
        }
    }

    /// <summary>
    /// Applies a slider move to the car. The slider is clamped to 0.4..0.9 and converted to 0..1,
    /// and that value is written both to the live model's CarMotionVisualEffect and to the user's
    /// car data. For example, 0.65 gives 0.5. Nothing happens before a car model exists.
    /// </summary>
    public void OnSuspensionSliderChange()
    {
        if(CurrentCarObject == null)
        {
            return;
        }

        SuspensionSlider.value = Mathf.Clamp(SuspensionSlider.value, MinSuspensionShowValue, MaxSuspensionShowValue);
        float newSusValue = GetRealSusValue(SuspensionSlider.value);
        CurrentCarObject.GetComponent<CarMotionVisualEffect>().SuspensionDistancePersent = newSusValue;
        currentUserCarData.SuspensionDistancePercent = newSusValue;
    }

    /// <summary>
    /// Linear map from the slider span to 0..1: 0.4 gives 0, 0.9 gives 1, and 0.65 gives 0.25 / 0.5
    /// = 0.5.
    /// </summary>
    private float GetRealSusValue(float showValue)
    {
        float calculatedValue = (showValue - MinSuspensionShowValue) / (MaxSuspensionShowValue - MinSuspensionShowValue);
        return calculatedValue;
    }

    /// <summary>
    /// Inverse of GetRealSusValue: 0 gives 0.4, 1 gives 0.9, and 0.5 gives 0.65.
    /// </summary>
    private float GetSusShowValue(float realValue)
    {
        float calculatedValue = realValue * (MaxSuspensionShowValue - MinSuspensionShowValue) + MinSuspensionShowValue;
        return calculatedValue;
    }

    #endregion UpgradeTabs

    /// <summary>
    /// Entered from the camera zoom handler. It only acts while this menu has focus and the car is
    /// bought: the focus tweeners play in reverse and the showoff panel opens.
    /// </summary>
    public void GotoShowoffMode()
    {
        if(!IsFoucused)
        {
            return;
        }

        if (currentUserCarData.IsBought)
        {
            foreach (UITweener tweener in GetFoucusForward)
            {
                tweener.PlayReverse();
            }
            ShowoffCarPanel.Show(false);
        }
    }

    /// <summary>
    /// Switches the Go button between the Join label (first entrance) and the Let's-go label, then
    /// fills in the entry fee. A price is shown only in tournament mode, when the saved race counts
    /// hold an entry above zero for the current tournament id. Otherwise the fee reads FREE and the
    /// gem icon is hidden. A looked-up price of 0 also reads FREE, but the icon then stays enabled.
    /// </summary>
    void SetLetsGoButtonLabel(bool isFirstEntrance)
    {
        JoinLabel.gameObject.SetActive(isFirstEntrance);
        LetsGoLabel.gameObject.SetActive(!isFirstEntrance);

        // A dictionary, saved per tournament id, of how many races the player has entered there.
        var tournamentEntries = this.ReadFromFile<TournamentRaceCounts>("TournamentRaceCounts");
        int tournamentCount = 0;
        if(GameManager.Instance.realTimeMode == RealTimeMode.Tournament &&
                    tournamentLogic.GetTournamentDataId() != null &&
            tournamentEntries.RaceData.TryGetValue(tournamentLogic.GetTournamentDataId(), out tournamentCount) &&
            tournamentCount > 0)
        {
            EntryFeeSprite.enabled = true;
            if(tournamentLogic.GetMode() == TournamentMode.Special)
            {
                // First() expects the current tournament id to appear in the matching data list.
                EntryFee.text = tournamentLogic.specialTournamentData
                    .First(q => q.CardTournamentKey == tournamentLogic.GetTournamentDataId()).JoinPrice.ToString();
            }
            else if(tournamentLogic.GetMode() == TournamentMode.Free)
            {
                EntryFee.text = tournamentLogic.classTournamentData
                    .First(q => q.CardTournamentKey == tournamentLogic.GetTournamentDataId()).JoinPrice.ToString();
            }
            else if(tournamentLogic.GetMode() == TournamentMode.RewardTournament)
            {
                EntryFee.text = TournamentLogic.rewardTournamentData.JoinPrice.ToString();
            }
            if(EntryFee.text == "0")
            {
                EntryFee.text = Localization.Get("FREE");
            }
        }
        else
        {
            EntryFeeSprite.enabled = false;
            EntryFee.text = Localization.Get("FREE");
        }
    }

    /// <summary>
    /// Fills the brand, model and logo, enables Go for bought cars, and decides whether the lock
    /// overlay opens. In the International region the logo root is hidden, and the logo texture is
    /// also disabled for cars flagged HideUILogoInInternational. A special tournament forces Go on
    /// and hides the car arrows, because the car is fixed there.
    /// </summary>
    private void UpdateCarInfo()
    {
        print("UpdateCarInfo() index:" + CarsDataCollection.Instance.userSelectedIndex);
        CarBrandLabel.text = currentCarData.CarBrandName;
        CarModelLabel.text = currentCarData.CarModelName;
        CarLogoTexture.mainTexture = currentCarData.CarLogo;

        if(CarsDataCollection.Region == ZenvoTor.Region.International)
        {
            CarLogoRoot.SetActive(false);
        }

        if(CarsDataCollection.Region == ZenvoTor.Region.International && currentCarData.HideUILogoInInternational)
        {
            CarLogoTexture.enabled = false;
        }
        else
        {
            CarLogoTexture.enabled = true;
        }

        GoButton.isEnabled = currentUserCarData.IsBought;

        if(GameManager.Instance.gameMode == GameMode.RealtimeNetwork &&
           GameManager.Instance.realTimeMode == RealTimeMode.Tournament)
        {
            if(GameManager.Instance.tournamentMode == TournamentMode.Special)
            {
                GoButton.isEnabled = true;
                nextCarButton.gameObject.SetActive(false);
                previousCarButton.gameObject.SetActive(false);
            }

            SetLetsGoButtonLabel(tournamentLogic.GetIsFirstEnterance());
        }

        // The player's arena index, found from the current trophy count; it is compared with the
        // car's ArenaMinimum below.
        int currentArenaIndex = ArenaDB.Instance.GetArenaIndex(ArenaDB.Instance.GetArenaForTrophy(UserResource.Instance.Trophy));

        // Go is disabled only when the car is not bought, and in that case the left part of this
        // test is always true. So the overlay opens exactly when Go ended up disabled and closes
        // otherwise. The arena comparison, which applies only to index above 0, cannot change that
        // result.
        if (!(currentUserCarData.IsBought && 
            !((CarsDataCollection.Instance.userSelectedIndex > 0 && currentArenaIndex < currentCarData.ArenaMinimum)))
            && !GoButton.isEnabled)
        {
            CarLockUIs.Show(false);
        }
        else
        {
            CarLockUIs.Close(false);
        }
    }

    /// <summary>
    /// Builds a complete car model through ClassicCarFactory and makes it current. The score
    /// multiplier comes from currentCarData, not from the data argument. DestroyImmediate removes
    /// the old model at once, so the FindObjectOfType&lt;CarMove&gt; call inside UpdateUI finds the
    /// new car rather than the old one, which a deferred Destroy would leave alive until the end of
    /// the frame. The new model must contain "Body/BodykitCAR", or the Find chain throws.
    /// </summary>
    public GameObject CreateFullCar(CarData data, UserCarData userData, bool MultiplayerCall = false, Material BodyMaterial = null, bool ForceFirstColor = false)
    {
        ScoreManager.Instance.ScoreMultiplier = currentCarData.ScoreMultiplier;
        if (CurrentCarObject != null)
        {
            DestroyImmediate(CurrentCarObject);
        }

        GameObject CarObject = ClassicCarFactory.CreateFullCar(data, userData, MultiplayerCall, BodyMaterial, ForceFirstColor);

        CurrentBodykitObject = CarObject.transform.Find("Body").Find("BodykitCAR").gameObject;

        UpdateUI();
        CurrentCarObject = CarObject;
        GameManager.Instance.RealtimeNetworkState.OwnCar = CurrentCarObject;

        // Every garage car gets a CarPlatformPlacer, added only when the factory did not already
        // attach one.
        if (CurrentCarObject.GetComponent<CarPlatformPlacer>() == null)
        {
            CurrentCarObject.AddComponent<CarPlatformPlacer>();
        }

        return CarObject;
    }

    /// <summary>
    /// Rebuilds the spoiler on the current model. If the factory changed the SpoilerIndex stored on
    /// data.userCarData, the spoiler cards are rebuilt so the highlighted card matches the spoiler
    /// actually fitted.
    /// </summary>
    public void CreateSpoiler(CarData data, UserCarData userData)
    {
        int LastSpoilerIndex = data.userCarData.SpoilerIndex;
        ClassicCarFactory.CreateSpoiler(data, userData, CurrentCarObject);

        if (LastSpoilerIndex != data.userCarData.SpoilerIndex)
        {
            CreateSpoilerButtons();
        }
    }

    /// <summary>
    /// Swaps the body kit and then always re-runs spoiler creation on the new kit. It returns the
    /// factory's object, which callers store as CurrentBodykitObject.
    /// </summary>
    public GameObject CreateBodykit(CarData data, UserCarData userData)
    {
        GameObject CarObject = ClassicCarFactory.CreateBodykit(data, userData, CurrentCarObject);
        CreateSpoiler(data, userData);
        return CarObject;
    }

    public void CreateRims(CarData data, UserCarData userData)
    {
        CreateRims(data, userData, CurrentCarObject, CurrentBodykitObject);
    }

    /// <summary>
    /// The parameters shadow the fields of the same names. After the rims are rebuilt, the car is
    /// looked up by name and its visual suspension is reset to 0.5, with the slider moved to the
    /// matching 0.65. The saved SuspensionDistancePercent is not written here.
    /// </summary>
    protected void CreateRims(CarData data, UserCarData userData, GameObject CurrentCarObject, GameObject CurrentBodykitObject)
    {
        ClassicCarFactory.CreateRims(data, userData, CurrentCarObject, CurrentBodykitObject);

        CarMotionVisualEffect carVisual =
            GameObject.Find(CurrentCarObject.name).GetComponent<CarMotionVisualEffect>();
        carVisual.SuspensionDistancePersent = 0.5f;
        if(SuspensionSlider != null)
            SuspensionSlider.value = GetSusShowValue(carVisual.SuspensionDistancePersent);
    }

    /// <summary>
    /// White keeps the material from tinting the vinyl texture. VinlyIndex must be a valid index
    /// into SupportedVinlys.
    /// </summary>
    public void SetVinyl(CarData data, Material BodyMaterial)
    {
        BodyMaterial.color = Color.white;
        BodyMaterial.mainTexture = data.SupportedVinlys[data.userCarData.VinlyIndex].GetUseTexture();
    }

    /// <summary>
    /// For each of the five stats (speed, acceleration, brake, handling, nitro), the max bar comes
    /// from the car's base data and the current bar comes from the value computed with the user's
    /// upgrades. That raw value is also pushed into the scene's CarMove, and the label shows
    /// current/max. Acceleration values get an "s" suffix, for example "4.12s/3.5s". Every
    /// UpgradeCardLogics in the scene is then refreshed, and CarMove.Awake runs again so its own
    /// setup sees the new values.
    /// </summary>
    private void UpdateCarSpec(UserCarData userCarData)
    {
        CarMove carMove = FindObjectOfType<CarMove>();

        MaxTopSpeedProgress.value = CarSpecifications.GetMaxSpeedNormalized(currentCarData);
        MaxAccelerationProgress.value = CarSpecifications.GetMaxAcclerationNormalized(currentCarData);
        MaxBrakeProgress.value = CarSpecifications.GetMaxBrakeNormalized(currentCarData);
        MaxHandlingProgress.value = CarSpecifications.GetMaxHandlingNormalized(currentCarData);
        MaxNitroProgress.value = CarSpecifications.GetMaxNitroNormalized(currentCarData);

        float mySpeed = CarSpecifications.GetSpeed(currentCarData, userCarData);
        CurrentTopSpeedProgress.value = CarSpecifications.GetSpeedNormalized(mySpeed, currentCarData);
        carMove.maxSpeed = mySpeed;
        TopSpeedLabel.text = String.Format(SPEC_TEMPLATE, Math.Round(mySpeed, 2), Math.Round(currentCarData.MaxTopSpeed, 2));

        float myAccleration = CarSpecifications.GetAccleration(currentCarData, userCarData);
        CurrentAccelerationProgress.value = CarSpecifications.GetAcclerationNormalized(myAccleration, currentCarData);
        carMove.acceleration = myAccleration;
        AcclerationLabel.text = String.Format(SPEC_TEMPLATE, Math.Round(myAccleration, 2) + "s",
                                              Math.Round(currentCarData.MaxAcceleration, 2) + "s");

        float myBrake = CarSpecifications.GetBrake(currentCarData, userCarData);
        CurrentBrakeProgress.value = CarSpecifications.GetBrakeNormalized(myBrake, currentCarData);
        carMove.BrakeReduceSpeed = myBrake;
        BrakeLabel.text = String.Format(SPEC_TEMPLATE, Math.Round(myBrake, 2), Math.Round(currentCarData.MaxBraking, 2));

        float myHandling = CarSpecifications.GetHandle(currentCarData, userCarData);
        CurrentHandlingProgress.value = CarSpecifications.GetHandleNormalized(myHandling, currentCarData);
        carMove.steerSpeed = myHandling;
        HandlingLabel.text = String.Format(SPEC_TEMPLATE, Math.Round(myHandling, 2), Math.Round(currentCarData.MaxHandling, 2));

        float myNitro = CarSpecifications.GetNitro(currentCarData, userCarData);
        CurrentNitroProgress.value = CarSpecifications.GetNitroNormalized(myNitro, currentCarData);
        carMove.nitroPower = myNitro;
        NitroLabel.text = String.Format(SPEC_TEMPLATE, Math.Round(myNitro, 2), Math.Round(currentCarData.MaxNitroPower, 2));

        UpgradeCardLogics[] cards = FindObjectsOfType<UpgradeCardLogics>();
        foreach (UpgradeCardLogics card in cards)
        {
            card.UpdateInfo(currentCarData, currentUserCarData);
        }

        carMove.Awake();
    }

    /// <summary>
    /// Fades the body to a colour after removing any vinyl texture. w grows by 4.5 × deltaTime per
    /// frame, so the fade lasts about 1/4.5 ≈ 0.22 s; at 60 fps that is about 14 frames of 0.075.
    /// Each step lerps from the already-moved colour, so the change eases out. The last line snaps
    /// to the exact target in case the loop stopped short.
    /// </summary>
    private IEnumerator LerpColor(Color targetColor)
    {
        BodyMaterial.mainTexture = null;
        float w = 0f;
        while (w < 1f)
        {
            BodyMaterial.color = Color.Lerp(BodyMaterial.color, targetColor, w);
            w += Time.deltaTime * 4.5f;
            yield return null;
        }

        BodyMaterial.color = targetColor;
    }

    /// <summary>
    /// Only bought cars can be painted. Painting clears the vinyl (-1) and saves the colour as a
    /// packed int. The coroutine is started and stopped by its string name, because
    /// StopCoroutine(string) only stops coroutines started with a string, which is what lets a new
    /// pick cut off a fade still running.
    /// </summary>
    public void SetColorToCurrentCar(Color color)
    {
        if (currentUserCarData.IsBought)
        {
            currentUserCarData.VinlyIndex = -1;
            currentUserCarData.Color = color.ColorToInt();
            StopCoroutine("LerpColor");
            StartCoroutine("LerpColor", color);
        }
    }

    /// <summary>
    /// Turns the int from the card into a ClassicItemCard.Type and, for a bought car, uses
    /// reflection to set the CarClassicItems field with that enum's exact name to true. For
    /// example, x2Brake sets the field x2Brake. Every enum name needs a matching public field, or
    /// GetField returns null and the call throws.
    /// </summary>
    public void SetClassicItemToCUrrentCar(int ItemTypeIntValue)
    {
        ClassicItemCard.Type type = (ClassicItemCard.Type)ItemTypeIntValue;
        if (currentUserCarData.IsBought)
        {
            CarClassicItems boughtItems = currentUserCarData.ClassicItems;
            boughtItems.GetType().GetField(type.ToString()).SetValue(boughtItems, true);
        }
    }

    public void SetBodykitToCurrentCar(int index)
    {
        if (currentUserCarData.IsBought)
        {
            // The object returned by CreateBodykit replaces CurrentBodykitObject, so later rim
            // builds attach to the new kit.
            currentUserCarData.BodyKitIndex = index;

            CurrentBodykitObject = CreateBodykit(currentCarData, currentUserCarData);
        }
    }

    public void SetSpoilerToCurrentCar(int index)
    {
        if (currentUserCarData.IsBought)
        {
            currentUserCarData.SpoilerIndex = index;
            CreateSpoiler(currentCarData, currentUserCarData);
        }
    }

    /// <summary>
    /// BoughtVinlys is a comma-separated list of owned vinyl indices, and empty entries are
    /// dropped. A vinyl is applied only on a bought car, and only when its index is owned or is -1,
    /// meaning no vinyl. For example, with "0,3", index 3 applies and index 2 is ignored. Applying
    /// rebuilds the whole car.
    /// </summary>
    public void SetVinlyToCurrentCar(int index)
    {
        List<string> myUserInventory = new List<string>(currentUserCarData.BoughtVinlys.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));

        if (currentUserCarData.IsBought)
            if (myUserInventory.Contains(index.ToString())|| index==-1)
            {
            currentUserCarData.VinlyIndex = index;

            CreateFullCar(currentCarData, currentUserCarData, default(bool), BodyMaterial);
        }
    }

    public void SetRimsToCurrentCar(int index)
    {
        if (currentUserCarData.IsBought)
        {
            currentUserCarData.RimIndex = index;
            CreateRims(currentCarData, currentUserCarData, CurrentCarObject, CurrentBodykitObject);
        }
    }

    /// <summary>
    /// Prepares the car and routes by game mode. Items are applied and the meshes combined before
    /// the switch, so this happens even when the tournament branch later returns for lack of gems.
    /// In realtime play the chosen car is recorded and the opponent's car cleared. Tournament mode
    /// repeats the fee lookup from SetLetsGoButtonLabel, and Arena mode loads matchmaking.
    /// </summary>
    public void RaceButton()
    {
        GameManager.Instance.UserFullCarName = currentCarData.CarBrandName + " " + currentCarData.CarModelName;

        //Part Items !!
        ClassicItemManager.Instance.ApplyAvailableItems(CurrentCarObject);

        //Combine After all mods
        MeshCombiner.ResolveGameObject(CurrentCarObject);

        switch (GameManager.Instance.gameMode)
        {
            case GameMode.Classic:
                GameModeMenu.Show(false);
                break;
            case GameMode.Career:
                break;
            case GameMode.KnockOut:
                LevelChange.LoadLevelAsync("KnockoutLeagueSelector", true, false);

                break;
            case GameMode.FriendPlay:
                LevelChange.LoadLevelAsync("TestLevel", true, false);
                break;
            case GameMode.RealtimeNetwork:
                GameManager.Instance.RealtimeNetworkState.lastUsedData = currentCarData;
                GameManager.Instance.RealtimeNetworkState.lastUsedUserData = currentUserCarData;
                GameManager.Instance.RealtimeNetworkState.lastCarDataIndex = (int)CarsDataCollection.Instance.userSelectedIndex;

                GameManager.Instance.RealtimeNetworkState.opponentInfo.carData = null;

                if (GameManager.Instance.realTimeMode == RealTimeMode.Tournament)
                {
                    var tournamentEntries = this.ReadFromFile<TournamentRaceCounts>("TournamentRaceCounts");
                    int tournamentCount = 0;
                    safeInt entryFeePrice = 0;
                    // If the id has no entry, TryGetValue leaves tournamentCount at 0 and the fee
                    // stays 0. So on the first entry into a tournament, 0 gems are deducted and a
                    // count of 1 is saved.
                    if(tournamentEntries.RaceData.TryGetValue(tournamentLogic.GetTournamentDataId(), out tournamentCount) && tournamentCount > 0)
                    {
                        if(tournamentLogic.GetMode() == TournamentMode.Special)
                        {
                            entryFeePrice = tournamentLogic.specialTournamentData
                                .First(q => q.CardTournamentKey == tournamentLogic.GetTournamentDataId()).JoinPrice;
                        }
                        else if(tournamentLogic.GetMode() == TournamentMode.Free)
                        {
                            entryFeePrice = tournamentLogic.classTournamentData
                                .First(q => q.CardTournamentKey == tournamentLogic.GetTournamentDataId()).JoinPrice;
                        }
                        else if(tournamentLogic.GetMode() == TournamentMode.RewardTournament)
                        {
                            entryFeePrice = TournamentLogic.rewardTournamentData.JoinPrice;
                        }
                    }

                    // The fee is charged only on first entrance. If gems fall short, a gem message
                    // box offers the gem shop, a sound plays, and the method returns without
                    // opening the race panel. Otherwise the gems are deducted, the tournament data
                    // is updated, and the incremented count is saved before the panel opens.
                    if (tournamentLogic.GetIsFirstEnterance())
                    {
                        if(UserResource.Instance.GemCount < entryFeePrice)
                        {
                            EzMessageBox not_enough_money = EzMessageBox.Show(Localization.Get("NOTENOUGHDIAMOND"), Localization.Get("GEM"), GemColor, EzMessageBox.ButtonsModes.YesNo, "diamond");
                            not_enough_money.OnResult = delegate (EzMessageBox.buttons buttonType) {
                                switch (buttonType)
                                {
                                    case EzMessageBox.buttons.yesButton:
                                        ShopMenu.Show("Gem");
                                        break;
                                    case EzMessageBox.buttons.noButton:
                                        break;
                                    default:
                                        break;
                                }
                            };
                            NGUITools.PlaySound(notEnoughMoneySound, volume * (float) GameSettings.Instance.data.SoundLevel);
                            return;
                        }
                        else
                        {
                            UserResource.Instance.GemCount -= entryFeePrice;
                            tournamentLogic.SetTournamentData(false);
                            tournamentEntries.RaceData[tournamentLogic.GetTournamentDataId()] = tournamentCount + 1;
                            this.WriteToFile(tournamentEntries, "TournamentRaceCounts");
                        }
                    }
                    
                    TournamentRacePanel.Show(false);
                }
                else if (GameManager.Instance.realTimeMode == RealTimeMode.Arena)
                {
                    LoadDragLevel();
                }
                break;
        }
    }

    public void BuyCarButton()
    {
        BuyNewCarPopup.Show();
    }

    public void CloseColorPicker()
    {
        ColorPickerRoot.SetActive(false);
        BlockingPanelRoot.SetActive(false);
    }

    /// <summary>
    /// The blocking panel is shown together with the picker and hidden with it in CloseColorPicker.
    /// </summary>
    public void ShowColorPicker()
    {
        ColorPickerRoot.SetActive(true);
        BlockingPanelRoot.SetActive(true);
    }

    /// <summary>
    /// Select the car By string value.
    /// </summary>
    public void selectCarByName()
    {
        CarsDataCollection.Instance.selectCarByName(giveCar);
        CreateFullCar(currentCarData, currentUserCarData, false, BodyMaterial);
        UpdateNextAndPreviousCarButtonStatus();
    }

    /// <summary>
    /// The arrows work while this menu has focus, and also while the lock overlay is the focused
    /// menu, so the player can move past a locked car. UpdateCar has to run before CreateFullCar,
    /// because the build and UpdateUI read currentCarData and currentUserCarData. Nothing changes
    /// when the collection reports there is no next car.
    /// </summary>
    public void NextCarButton()
    {
        if(!IsFoucused)
        {
            if(MenuControlBase.CurrentFocusedMenu != CarLockUIs)
            {
                return;
            }
        }

        if (CarsDataCollection.Instance.SelectNextCar())
        {
            UpdateCar();
            classLabel.text = "Class " + currentCarData.carClass;
            CreateFullCar(currentCarData, currentUserCarData, false, BodyMaterial);
            UpdateNextAndPreviousCarButtonStatus();
        }
    }

    public void PreviousCarButton()
    {
        if(!IsFoucused)
        {
            if(MenuControlBase.CurrentFocusedMenu != CarLockUIs)
            {
                return;
            }
        }

        if (CarsDataCollection.Instance.SelectPreviousCar())
        {
            UpdateCar();
            classLabel.text = "Class " + currentCarData.carClass;
            CreateFullCar(currentCarData, currentUserCarData, false, BodyMaterial);
            UpdateNextAndPreviousCarButtonStatus();
        }
    }

    /// <summary>
    /// The collider is switched along with isEnabled, so a greyed-out arrow also stops receiving
    /// touches.
    /// </summary>
    public void UpdateNextAndPreviousCarButtonStatus()
    {
        previousCarButton.isEnabled = CarsDataCollection.Instance.IsPreviousCarAvailable();
        previousCarButton.GetComponent<Collider>().enabled = previousCarButton.isEnabled;
        nextCarButton.isEnabled = CarsDataCollection.Instance.IsNextCarAvailable();
        nextCarButton.GetComponent<Collider>().enabled = nextCarButton.isEnabled;
    }

    /// <summary>
    /// Every mode case is currently empty, so this always loads MainMenu with an empty bag.
    /// </summary>
    public void BackButton()
    {
        Dictionary<string, object> temp = new Dictionary<string, object>();
        switch (GameManager.Instance.gameMode)
        {
            case GameMode.Classic:
                break;
            case GameMode.Career:
                break;
            case GameMode.RealtimeNetwork:
                switch (GameManager.Instance.realTimeMode)
                {
                    case RealTimeMode.Arena:
                        break;
                    case RealTimeMode.Tournament:
                        break;
                    default:
                        break;
                }
                break;
            default:
                break;
        }

        LevelChange.LoadLevelAsync("MainMenu", temp);
    }


    /// <summary>
    /// The shop scene is loaded only when no level load is already in progress.
    /// </summary>
    public void ShopButton()
    {
        if (!LevelChange.isLoadingLevel)
        {
            LevelChange.LoadLevelAsync("ClassicShop", false, false);
        }
    }

    public void ShopCoinButton()
    {
        if (!LevelChange.isLoadingLevel)
        {
            ShopMenu.Show("Coin");
        }
    }

    public void ZoomBackButton()
    {
        ShowoffCarPanel.Close(false);
        FindObjectOfType<GarageCamera>().StopRotate();
    }

    /// <summary>
    /// Previews a part without buying it. The index currently set for the active tab is saved in
    /// TempCarPartIndex, the preview index is written into the user data, and the car is rebuilt.
    /// For example, rims 2 previewed as 5 leaves Temp = 2 and RimIndex = 5. On the Paint tab the
    /// vinyl is previewed. Tuneup and Items throw NotImplementedException.
    /// </summary>
    public void ShowTempCarPart(int index)
    {
        switch(CurrentUpgradeTab)
        {
            case UpgradeTabs.Bodykit:
                TempCarPartIndex = currentUserCarData.BodyKitIndex;
                currentUserCarData.BodyKitIndex = index;
                break;
            case UpgradeTabs.Rims:
                TempCarPartIndex = currentUserCarData.RimIndex;
                currentUserCarData.RimIndex = index;
                break;
            case UpgradeTabs.Spoiler:
                TempCarPartIndex = currentUserCarData.SpoilerIndex;
                currentUserCarData.SpoilerIndex = index;
                break;
            case UpgradeTabs.Paint:
                TempCarPartIndex = currentUserCarData.VinlyIndex;
                currentUserCarData.VinlyIndex = index;
                break;
            default:
                throw new System.NotImplementedException();
        }
        CreateFullCar(currentCarData, currentUserCarData, false, BodyMaterial);
    }

    public void RevertTemp()
    {
        ShowTempCarPart(TempCarPartIndex);
    }

    #region  Generate Cards

    /// <summary>
    /// Fills the Paint grid: one card per car colour, then the colour-picker card, then the vinyl
    /// cards appended by CreateVinlysButtons. Destroy is deferred to the end of the frame, so
    /// childCount does not shrink during the loop and every old child is visited.
    /// </summary>
    public void CreateColorButtons()
    {
        if (CurrentUpgradeTab != UpgradeTabs.Paint)
        {
            return;
        }

        Transform grid = GeneralUpgradeObject.transform.GetChild(0);
        for (int i = 0; i < grid.childCount; i++)
        {
            Destroy(grid.GetChild(i).gameObject);
        }

        for (int i = 0; i < currentCarData.Colors.Length; i++)
        {
            GameObject card = Instantiate(ColorCardPrefab);
            card.transform.parent = grid;
            card.transform.localScale = Vector3.one;
            card.GetComponent<UISprite>().color = currentCarData.Colors[i];
            card.GetComponent<ColorButton>().menu = this;
        }

        GameObject colorPicker = Instantiate(ColorPickerCardPrefab);
        colorPicker.transform.parent = grid;
        colorPicker.transform.localScale = Vector3.one;
        // The lock icon shows until the colour palette is bought. A click opens the picker if the
        // palette is owned and the purchase popup if it is not.
        colorPicker.transform.Find("lock").gameObject.SetActive(!currentUserCarData.ColorPalleteBought);

        colorPicker.AddComponent<UIEventListener>().onClick = (delegate (GameObject go)
        {
            if (currentUserCarData.ColorPalleteBought)
            {
                ShowColorPicker();
            }
            else
            {
                ColorPickerPopUp.Show();
            }
        });

        CreateVinlysButtons();
    }

    /// <summary>
    /// Adds vinyl cards to the grid without clearing it, since CreateColorButtons has just cleared
    /// it. Each card's index is the vinyl's position in SupportedVinlys. Ownership comes only from
    /// BoughtVinlys; unlike body kits, spoilers and rims, IsCarUpgradeAvailable is not checked.
    /// Unowned cards get a price, for example 12500 shown as "12,500" under the current culture,
    /// plus the purchase list name and a title.
    /// </summary>
    void CreateVinlysButtons()
    {
        if (CurrentUpgradeTab != UpgradeTabs.Paint)
        {
            return;
        }

        List<UIToggle> toggles = new List<UIToggle>();

        Transform grid = GeneralUpgradeObject.transform.GetChild(0);

        List<string> myUserInventory = new List<string>(currentUserCarData.BoughtVinlys.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));

        foreach (CarVinyData currentVinly in currentCarData.SupportedVinlys)
        {
            GameObject currentCardGameObject = Instantiate(LandscapeCardPrefab);
            currentCardGameObject.transform.parent = grid;
            currentCardGameObject.transform.localScale = Vector3.one;
            LandScapeCardLogic card = currentCardGameObject.GetComponent<LandScapeCardLogic>();

            card.ClickLisener += SetVinlyToCurrentCar;
            card.Menu = this;
            card.ownedClickSound = ColorSound;
            card.myIndex = currentCarData.SupportedVinlys.IndexOf(currentVinly);
            card.type = UpgradeTabs.Paint;

            card.mainTexture.mainTexture = currentVinly.ThumbTexture;

            toggles.Add(currentCardGameObject.GetComponent<UIToggle>());

            if (myUserInventory.Contains(card.myIndex.ToString()))
            {
                card.SetPurchased(true);
            }
            else
            {
                card.SetPurchased(false);
                card.Price = currentVinly.Price;
                card.PriceLabel.text = currentVinly.Price.ToString("#,0");
                card.ItemCollectionName = ReflectionHelper.GetVariableName(() => currentUserCarData.BoughtVinlys);

                UnityEngine.Debug.unityLogger.Log(card.ItemCollectionName);
                card.Titel = Localization.Get("VINYL");
            }
        }

        // The card whose index equals VinlyIndex is switched on. With VinlyIndex -1 no vinyl card
        // is selected.
        foreach (UIToggle toggle in toggles)
        {
            if(toggle.GetComponent<LandScapeCardLogic>().myIndex == currentUserCarData.VinlyIndex)
            {
                toggle.value = true;
            }
        }

        grid.GetComponent<UIExtensions.Grid>().Reposition(false);
    }

    /// <summary>
    /// Rebuilds the Bodykit grid. Cards are sorted by Order × 100 plus the kit's original position.
    /// For example, Order 1 at position 0 gives key 100, and Order 0 at position 3 gives key 3 and
    /// comes first. This gives Order first and list position second only while a list has fewer
    /// than 100 entries. The card index stays the original position, which is what
    /// SetBodykitToCurrentCar expects.
    /// </summary>
    public void CreateBodyKitButtons()
    {
        if (CurrentUpgradeTab != UpgradeTabs.Bodykit)
        {
            return;
        }

        List<UIToggle> toggles = new List<UIToggle>();

        Transform grid = GeneralUpgradeObject.transform.GetChild(0);
        for (int i = 0; i < grid.childCount; i++)
        {
            Destroy(grid.GetChild(i).gameObject);
        }

        List<string> myUserInventory = new List<string>(currentUserCarData.BoughtBodyKit.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));

        List<BodyKitData> orderedList = new List<BodyKitData>(currentCarData.SupportedBodyKit);
        orderedList.Sort((BodyKitData a, BodyKitData b) => (a.Order * 100 + currentCarData.SupportedBodyKit.IndexOf(a)) 
                                                            - (b.Order * 100 + currentCarData.SupportedBodyKit.IndexOf(b)));
        foreach (BodyKitData currentBodyKit in orderedList)
        {
            GameObject currentCardGameObject = Instantiate(LandscapeCardPrefab);
            currentCardGameObject.transform.parent = grid;
            currentCardGameObject.transform.localScale = Vector3.one;
            LandScapeCardLogic card = currentCardGameObject.GetComponent<LandScapeCardLogic>();

            card.ClickLisener += SetBodykitToCurrentCar;
            card.Menu = this;
            card.ownedClickSound = BodyKitSound;
            card.myIndex = currentCarData.SupportedBodyKit.IndexOf(currentBodyKit);
            card.type = UpgradeTabs.Bodykit;

            card.mainTexture.mainTexture = currentBodyKit.ThumbTexture;
            toggles.Add(currentCardGameObject.GetComponent<UIToggle>());
            // When car upgrades are unavailable, every kit is shown as owned.
            if (myUserInventory.Contains(card.myIndex.ToString()) || !GameManager.Instance.IsCarUpgradeAvailable)
            {
                card.SetPurchased(true);
            }
            else
            {
                card.SetPurchased(false);
                card.Price = currentBodyKit.Price;
                card.PriceLabel.text = currentBodyKit.Price.ToString("#,0");
                card.ItemCollectionName = ReflectionHelper.GetVariableName(() => currentUserCarData.BoughtBodyKit);
                card.Titel = Localization.Get("BODYKIT");
            }
        }

        foreach(UIToggle toggle in toggles)
        {
            if(toggle.GetComponent<LandScapeCardLogic>().myIndex == currentUserCarData.BodyKitIndex)
            {
                toggle.value = true;
            }
        }

        grid.GetComponent<UIExtensions.Grid>().Reposition(false);
    }

    /// <summary>
    /// Rebuilds the Spoiler grid in the same way as body kits, but with a fixed first card of index
    /// -1 for "no spoiler". That card is always owned and has no click sound or tab type set. It is
    /// selected when SpoilerIndex is -1.
    /// </summary>
    public void CreateSpoilerButtons()
    {
        if (CurrentUpgradeTab != UpgradeTabs.Spoiler)
        {
            return;
        }

        List<UIToggle> toggles = new List<UIToggle>();

        Transform grid = GeneralUpgradeObject.transform.GetChild(0);
        for (int i = 0; i < grid.childCount; i++)
        {
            Destroy(grid.GetChild(i).gameObject);
        }

        List<string> myUserInventory = new List<string>(currentUserCarData.BoughtSpoilers.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));

        GameObject clearSpoilerObject = Instantiate(LandscapeCardPrefab);
        clearSpoilerObject.transform.parent = grid;
        clearSpoilerObject.transform.localScale = Vector3.one;
        toggles.Add(clearSpoilerObject.GetComponent<UIToggle>());
        LandScapeCardLogic card = clearSpoilerObject.GetComponent<LandScapeCardLogic>();
        card.ClickLisener += SetSpoilerToCurrentCar;
        card.Menu = this;
        card.myIndex = -1;
        card.mainTexture.mainTexture = this.emptySpoiler;
        card.SetPurchased(true);

        List<CarPartData> orderedList = new List<CarPartData>(currentCarData.SupportedSpoilers);
        orderedList.Sort((CarPartData a, CarPartData b) => (a.Order * 100 + currentCarData.SupportedSpoilers.IndexOf(a))
                                                        - (b.Order * 100 + currentCarData.SupportedSpoilers.IndexOf(b)));
        foreach (CarPartData currentSpoiler in orderedList)
        {
            GameObject currentCardGameObject = Instantiate(LandscapeCardPrefab);
            currentCardGameObject.transform.parent = grid;
            currentCardGameObject.transform.localScale = Vector3.one;
            card = currentCardGameObject.GetComponent<LandScapeCardLogic>();

            card.ClickLisener += SetSpoilerToCurrentCar;
            card.Menu = this;
            card.ownedClickSound = SpoilerSound;
            card.myIndex = currentCarData.SupportedSpoilers.IndexOf(currentSpoiler);
            card.type = UpgradeTabs.Spoiler;

            card.mainTexture.mainTexture = currentSpoiler.ThumbTexture;
            toggles.Add(currentCardGameObject.GetComponent<UIToggle>());
            if (myUserInventory.Contains(card.myIndex.ToString()) || !GameManager.Instance.IsCarUpgradeAvailable)
            {
                card.SetPurchased(true);
            }
            else
            {
                card.SetPurchased(false);
                card.Price = currentSpoiler.Price;
                card.PriceLabel.text = currentSpoiler.Price.ToString("#,0");
                card.ItemCollectionName = ReflectionHelper.GetVariableName(() => currentUserCarData.BoughtSpoilers);
                card.Titel = Localization.Get("SPOILER");
            }
        }
        foreach (UIToggle toggle in toggles)
        {
            if(toggle.GetComponent<LandScapeCardLogic>().myIndex == currentUserCarData.SpoilerIndex)
            {
                toggle.value = true;
            }
        }

        grid.GetComponent<UIExtensions.Grid>().Reposition(false);
    }

    /// <summary>
    /// One card per ClassicItemCard.Type value. Each card reads its own state through UpdateUI.
    /// Parsing item.ToString() back gives the same enum value.
    /// </summary>
    public void CreateItemsCard()
    {
        if (CurrentUpgradeTab != UpgradeTabs.Items)
        {
            return;
        }

        Transform grid = GeneralUpgradeObject.transform.GetChild(0);
        for (int i = 0; i < grid.childCount; i++)
        {
            Destroy(grid.GetChild(i).gameObject);
        }

        foreach (var item in Enum.GetValues(typeof(ClassicItemCard.Type)))
        {
            GameObject itemCard = Instantiate(ItemsCardPrefab);
            itemCard.transform.parent = grid;
            itemCard.transform.localScale = Vector3.one;
            ClassicItemCard converter = itemCard.GetComponent<ClassicItemCard>();
            converter.myType = (ClassicItemCard.Type)Enum.Parse(typeof(ClassicItemCard.Type), item.ToString());
            converter.Menu = this;
            converter.UpdateUI();
        }

        grid.GetComponent<UIExtensions.Grid>().Reposition(true);
    }

    /// <summary>
    /// Rebuilds the Rims grid with the same Order × 100 plus position sorting and the same
    /// ownership rules as body kits, titled with the "RING" localisation key.
    /// </summary>
    public void CreateRimsButtons()
    {
        if (CurrentUpgradeTab != UpgradeTabs.Rims)
        {
            return;
        }

        List<UIToggle> toggles = new List<UIToggle>();

        Transform grid = GeneralUpgradeObject.transform.GetChild(0);
        for (int i = 0; i < grid.childCount; i++)
        {
            Destroy(grid.GetChild(i).gameObject);
        }

        List<string> myUserInventory = new List<string>(currentUserCarData.BoughtRims.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));


        List<CarPartData> orderedList = new List<CarPartData>(currentCarData.SupportedRims);
        orderedList.Sort((CarPartData a, CarPartData b) => (a.Order * 100 + currentCarData.SupportedRims.IndexOf(a))
                                                            - (b.Order * 100 + currentCarData.SupportedRims.IndexOf(b)));
        foreach (CarPartData currentRims in orderedList)
        {
            GameObject currentCardGameObject = Instantiate(LandscapeCardPrefab);
            currentCardGameObject.transform.parent = grid;
            currentCardGameObject.transform.localScale = Vector3.one;
            LandScapeCardLogic card = currentCardGameObject.GetComponent<LandScapeCardLogic>();

            card.ClickLisener += SetRimsToCurrentCar;
            card.Menu = this;
            card.ownedClickSound = RimsSound;
            card.myIndex = currentCarData.SupportedRims.IndexOf(currentRims);
            card.type = UpgradeTabs.Rims;
            card.mainTexture.mainTexture = currentRims.ThumbTexture;
            toggles.Add(currentCardGameObject.GetComponent<UIToggle>());
            if (myUserInventory.Contains(card.myIndex.ToString()) || !GameManager.Instance.IsCarUpgradeAvailable)
            {
                card.SetPurchased(true);
            }
            else
            {
                card.SetPurchased(false);
                card.Price = currentRims.Price;
                card.PriceLabel.text = currentRims.Price.ToString("#,0");
                card.ItemCollectionName = ReflectionHelper.GetVariableName(() => currentUserCarData.BoughtRims);
                card.Titel = Localization.Get("RING");
            }
        }

        foreach (UIToggle toggle in toggles)
        {
            if(toggle.GetComponent<LandScapeCardLogic>().myIndex == currentUserCarData.RimIndex)
            {
                toggle.value = true;
            }
        }

        grid.GetComponent<UIExtensions.Grid>().Reposition(false);
    }


    #endregion Generate Cards

    /// <summary>
    /// Waits until the end of two frames before resetting every child scroll view. By then the
    /// Destroy calls made while rebuilding cards have taken effect.
    /// </summary>
    private System.Collections.IEnumerator ResetScrolls()
    {
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        UIScrollView[] scrolls = GetComponentsInChildren<UIScrollView>();
        foreach (UIScrollView scroll in scrolls)
        {
            scroll.ResetPosition();
        }
    }

    public void ResetScrollViews()
    {
        StartCoroutine(this.ResetScrolls());
    }

    public void RefreshCar()
    {
        CreateFullCar(currentCarData, currentUserCarData, false, BodyMaterial);
    }


    /// <summary>
    /// The Arena realtime mode continues to the matchmaking scene.
    /// </summary>
    void LoadDragLevel()
    {
        LevelChange.LoadLevelAsync("MultiplayerMatchMaking", true);
    }

    /// <summary>
    /// Wires the Go and arrow buttons in code. It runs once from Awake; calling it again would add
    /// duplicate delegates, because onClick is a plain list.
    /// </summary>
    void SetupButtonsEvents()
    {
        GoButton.onClick.Add(new EventDelegate(new EventDelegate.Callback(RaceButton)));
        nextCarButton.onClick.Add(new EventDelegate(new EventDelegate.Callback(NextCarButton)));
        previousCarButton.onClick.Add(new EventDelegate(new EventDelegate.Callback(PreviousCarButton)));
    }

    /// <summary>
    /// Reacts to camera zoom. Both thresholds come from MathHelper.ToNewRange applied to the
    /// camera's min and max radius. Zooming below the first enters showoff mode, and zooming above
    /// the second closes any ShowoffCarPanel found in the scene. Between them nothing changes.
    /// </summary>
    void OnGarageCameraZoom(float value)
    {
        float Position_ShowCar = MathHelper.ToNewRange(0.15f, 0f, 01f, garageCamera.minRadius, garageCamera.maxRadius);
        float Position_zambas = MathHelper.ToNewRange(0.5f, 1f, 0f, garageCamera.minRadius, garageCamera.maxRadius);
        if (value < Position_ShowCar)
        {
            GotoShowoffMode();
        }
        else if (value > Position_zambas)
        {

            ShowoffCarPanel SC = FindObjectOfType<ShowoffCarPanel>();
            if (SC != null)
            {
                SC.Close(false);
            }
        }
    }

    /// <summary>
    /// The scene must contain a GaragePlatform and a GarageCamera, or the lookups are null and the
    /// zoom subscription throws. The colour picker starts hidden.
    /// </summary>
    void Awake()
    {
        garagePlatform = FindObjectOfType<GaragePlatform>();
        garageCamera = FindObjectOfType<GarageCamera>();
        garageCamera.OnZoomValueChanged += OnGarageCameraZoom;
        SetupButtonsEvents();
        CloseColorPicker();
    }

    /// <summary>
    /// Chooses the car to show when the scene starts. UpdateCar runs first so the bought check sees
    /// the stored selection. After that, giveCar takes priority, then tournament rules, then a
    /// fallback when no car is set or the stored car is not bought. Outside the giveCar branch
    /// UpdateCar runs again, because the index may have changed, before the model is built.
    /// </summary>
    void Start()
    {
        UpdateCar();

        if (giveCar != null)
        {
            selectCarByName();
            giveCar = null;
        }
        else
        {
            if (GameManager.Instance.IsSpecialTournamentMode)
            {
                CarsDataCollection.Instance.GetByBrand();
            }
            else if (GameManager.Instance.IsFreeTournamentMode)
            {
                CarsDataCollection.Instance.GetIndexByClass();
            }
            else if(GameManager.Instance.IsRealRewardTournamentMode)
            {
                CarsDataCollection.Instance.userSelectedIndex = TournamentLogic.rewardTournamentData.supportedCarIndex[0];
            }
            else if (currentUserCarData == null || !currentUserCarData.IsBought)
            {
                // Selects the last bought car in the list. If none is bought, LastOrDefault gives
                // null, IndexOf gives -1, and the next block marks car 0 as bought and selects it.
                CarsDataCollection.Instance.userSelectedIndex = CarsDataCollection.Instance.CarsData.IndexOf(CarsDataCollection.Instance.CarsData.LastOrDefault(x => x.userCarData != null && x.userCarData.IsBought));
                if (CarsDataCollection.Instance.userSelectedIndex == -1)  //probably in editor..
                {
                    CarsDataCollection.Instance.CarsData[0].userCarData.IsBought = true;
                    CarsDataCollection.Instance.userSelectedIndex = 0;
                }
            }


            UpdateCar();
            CreateFullCar(currentCarData, currentUserCarData, false, BodyMaterial);
            UpdateNextAndPreviousCarButtonStatus();
        }

        // A tab requested through the level bag is opened by a coroutine hosted on a new
        // CoroutineAgent object, so the coroutine runs under that object rather than under this
        // menu.
        if (LevelChange.Bag != null && LevelChange.Bag.ContainsKey("OpenTab"))
        {
            print("Opening : " + LevelChange.Bag["OpenTab"].ToString());
            GameObject go = new GameObject("CoroutineAgent");
            go.AddComponent<CoroutineAgent>().StartCoroutine(this.ChangingTab(LevelChange.Bag["OpenTab"].ToString()));
        }

        classLabel.gameObject.SetActive(true);
        classLabel.text = "Class " + CarsDataCollection.Instance.CarsData[(int)CarsDataCollection.Instance.userSelectedIndex].carClass;
    }

    /// <summary>
    /// Loads currentCarData from the selected index. Special and reward tournaments use a separate
    /// tournament copy of the user's car data, found by prefab name and created on first use, so
    /// changes made there do not touch the car's own userCarData.
    /// </summary>
    void UpdateCar()
    {
        currentCarData = CarsDataCollection.Instance.CarsData[(int)CarsDataCollection.Instance.userSelectedIndex];
        if(GameManager.Instance.IsSpecialTournamentMode || GameManager.Instance.IsRealRewardTournamentMode)
        {
            currentUserCarData = tournamentLogic.GetTournamentUserCar(currentCarData.MainObjectPrefab.name);
            if(currentUserCarData == null)
            {
                currentUserCarData = tournamentLogic.AddTournamentUserCar(currentCarData);
            }
        }
        else
        {
            currentUserCarData = currentCarData.userCarData;
        }
    }

    protected override void OnGetFoucusAnimationEnd()
    {
        base.OnGetFoucusAnimationEnd();
        ShowTournamentRacePanel();
    }

    /// <summary>
    /// Opens the tournament race panel at most once per instance, and only when the level bag
    /// carries "TournamentMode". The key is removed, so a later focus does not open the panel
    /// again.
    /// </summary>
    private void ShowTournamentRacePanel()
    {
        if(isTournamentRacePanelShown)
        {
            return;
        }

        if (LevelChange.Bag != null && LevelChange.Bag.ContainsKey("TournamentMode"))
        {
            TournamentRacePanel.Show(false);
            LevelChange.Bag.Remove("TournamentMode");
            isTournamentRacePanelShown = true;
        }
    }

    /// <summary>
    /// Waits one frame, then turns on the tab toggle whose name matches. A name that matches no
    /// child of Tabs is ignored.
    /// </summary>
    private IEnumerator ChangingTab(string tabName)
    {
        yield return null; //skip a frame
        Transform tab = Tabs.Find(tabName);
        Debug.Log("Line 1");
        if (tab != null)
        {
            tab.GetComponent<UIToggle>().value = true;
            Debug.Log("Line 2");
        }
    }

    void FixedUpdate()
    {
        if (!UICamera.Raycast(Input.mousePosition))
        {
            if (Input.touchCount == 0 && !Input.GetMouseButton(0) && Input.GetMouseButton(1))
            {
            }
        }
    }
}
