/*
 * Lets a guest choose a nickname and an avatar before entering the main menu. Awake builds one
 * button per AvatarDB avatar, named by its index, then restores any saved nickname and avatar or
 * picks a random avatar. Edits are written straight into the user profile. The Go button is
 * enabled only for a nickname of 3 to 29 characters with an avatar chosen, and pressing it saves
 * the profile to file.
 */
using UnityEngine;
using Newtonsoft.Json;


public class GuestSigninMenu : MonoBehaviour
{
    public UITexture SelectedAvatar;

    public UILabel UserName;
    public UIButton goButton;
    public TweenColor Blinking;

    public GameObject AvatarButtonPrefab;
    public GameObject AvatarsGrid;

    private AvatarDB avatarDB;
    private GameObject SelectedAbatarBtn;

    void Awake()
    {
        avatarDB = FindObjectOfType<AvatarDB>();

        CreateAvatarButtons();
        ValidateGoButton();

        if (!string.IsNullOrEmpty(UserManager.Instance.userProfile.NickName))
        {
            UserName.text = UserManager.Instance.userProfile.NickName;
        }

        if (!string.IsNullOrEmpty(UserManager.Instance.userProfile.Avatar))
        {
            SelectedAvatar.mainTexture = avatarDB.GetAvatar(UserManager.Instance.userProfile.Avatar);
            // The saved avatar is an index string taken from a button name, so parsing it also
            // selects the matching child of the grid.
            SelectedAbatarBtn = AvatarsGrid.transform.GetChild(int.Parse(UserManager.Instance.userProfile.Avatar)).gameObject;
        }
        else
        {
            // Picks through the button's own OnClick, which runs OnAvatarClick, so the avatar is
            // stored and the Go button is checked again.
            SelectRandomAvatar();
        }
    }

    public void onAnimationFinish()
    {
        SelectedAbatarBtn.SendMessage("OnClick");
    }

    private void ValidateGoButton()
    {
       goButton.isEnabled = false;

        if (!string.IsNullOrEmpty(UserManager.Instance.userProfile.NickName) &&
            UserManager.Instance.userProfile.NickName.Length < 30 &&
            UserManager.Instance.userProfile.NickName.Length > 2 &&
            !string.IsNullOrEmpty(UserManager.Instance.userProfile.Avatar))
        {
            goButton.isEnabled = true;
        }
    }

    private void UpdateBlinkingState()
    {
        // The nickname label blinks while the name has fewer than 3 characters. When blinking
        // stops, the color is reset to white because the tween can stop partway through a color.
        Blinking.enabled = UserManager.Instance.userProfile.NickName.Length < 3;

        if(!Blinking.enabled)
            Blinking.GetComponent<UILabel>().color = Color.white;
    }

    public void OnNameChange()
    {
        var targetText = UIInput.current.value;
        targetText = targetText.Replace("\n", string.Empty);
        
        bool ChangeState = true;

        // Text made only of spaces, such as three spaces, is cleared to empty, so it can never
        // pass ValidateGoButton.
        for (var i = 0; i < targetText.Length; i++ )
            if (targetText[i] != ' ')
                ChangeState = false;

        if (ChangeState)
            targetText = string.Empty;

        UIInput.current.value = targetText;

		UserManager.Instance.userProfile.NickName = targetText;

        ValidateGoButton();
        UpdateBlinkingState();
    }

    /// <summary>
    /// Does not check the profile again; it relies on the button being disabled while the profile
    /// is invalid.
    /// </summary>
    public void GoButton()
    {

        UserManager.Instance.SaveToFile(false);
        LevelChange.LoadLevelAsync("MainMenu");
    }

    public void OnAvatarClick()
    {
        UserManager.Instance.userProfile.Avatar = UIButton.current.name;
        SelectedAvatar.mainTexture = UIButton.current.GetComponent<UITexture>().mainTexture;

        ValidateGoButton();
    }

    private void SelectRandomAvatar()
    {
        var index = Random.Range(0, avatarDB.Avatars.Length);

        SelectedAbatarBtn = AvatarsGrid.transform.GetChild(index).gameObject;

        SelectedAbatarBtn.SendMessage("OnClick");
    }

    void CreateAvatarButtons()
    {
        {
            for (var i = 0; i < avatarDB.Avatars.Length; i++)
            {
                var obj = Instantiate(AvatarButtonPrefab) as GameObject;
                obj.transform.parent = AvatarsGrid.transform;
                obj.GetComponent<UIButton>().onClick.Add(new EventDelegate(OnAvatarClick));
                obj.GetComponent<UITexture>().mainTexture = avatarDB.GetAvatar(i);
                // This index name is what OnAvatarClick stores as the avatar, and what Awake
                // parses back into a child index.
                obj.name = i.ToString();
                obj.transform.localScale = Vector3.one;
            }
        }

        AvatarsGrid.GetComponent<UIGrid>().repositionNow = true; ;
    }


}
