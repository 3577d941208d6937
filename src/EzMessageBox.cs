/*
 * Creates and shows a message box from one of two prefabs, one with an image and one without. It
 * fills the box's labels and icons, shows the buttons for the chosen mode, and wires each assigned
 * button to a single click handler that reports the pressed button through OnResult. Every Show
 * overload goes through the five-argument Show, which instantiates the prefab, applies texts,
 * buttons and events, places the panel above the currently focused menu and starts the open
 * coroutine. The colour overloads then run a second setup pass that also tints the icons.
 */
using System.Linq;
using UnityEngine;

public class EzMessageBox : MenuControlBase
{
    /// <summary>
    /// Selects which buttons SetupButtons shows; WithoutButton hides Ok, Cancel and the Yes/No
    /// pair.
    /// </summary>
    public enum ButtonsModes
    {
        OkOnly,
        YesNo,
        OkCancel,
        WithoutButton
    }

    /// <summary>
    /// The value passed to OnResult to identify the clicked button; each button's click delegate
    /// carries one of these as its argument.
    /// </summary>
    public enum buttons
    {
        okButton,
        cancelButton,
        yesButton,
        noButton
    }

    public UISprite iconSprite;
    public UITexture iconTexture;
    public UILabel titleLable;
    public UILabel messageLable;
    public UIButton OkButton;
    public UIButton CancelButton;
    public UIButton YesButton;
    public UIButton NoButton;
    public UISprite BackgroundSprite;
    /// <summary>
    /// Parent of the Yes and No buttons; SetupButtons shows or hides the pair through this object
    /// rather than through each button.
    /// </summary>
    public GameObject YesNoButtonsRootBoj;
    /// <summary>
    /// Invoked with the clicked button after any Close call; when it is null, a click can only
    /// close the box.
    /// </summary>
    public System.Action<buttons> OnResult;
    /// <summary>
    /// When true, every wired button click calls Close(true) before OnResult runs.
    /// </summary>
    public bool closeOnButtonClick = true;
    public UITexture SmallIcon;
    public UILabel smallLabel;
    public static EzMessageBox Show(string message, string title, Color textureColor, ButtonsModes buttonsmode = ButtonsModes.OkOnly, string iconSpriteName = "", Texture2D iconTexture = null)
    {
        var messageBox = Show(message, title, buttonsmode, iconSpriteName, iconTexture);
        // Repeats the text and icon setup through the tint overload, which colours whichever of
        // iconTexture and iconSprite the prefab has.
        messageBox.SetupIconsAndTexts(message, title, iconSpriteName, iconTexture, textureColor);
        return messageBox;
    }

    public static EzMessageBox Show(string message, string title, Color textureColor,Color smallTextureColor, ButtonsModes buttonsmode = ButtonsModes.OkOnly, string iconSpriteName = "", Texture2D iconTexture = null, Texture2D smallIconTexture = null, string smallText = "")
    {
        var messageBox = Show(message, title, buttonsmode, iconSpriteName, iconTexture);
        // Repeats the base setup and adds tints for the main icon and SmallIcon, together with the
        // small caption.
        messageBox.SetupIconsAndTexts(message, title, iconSpriteName, iconTexture, textureColor , smallIconTexture, smallTextureColor, smallText);
        return messageBox;
    }

    public static EzMessageBox Show(string message, string title,Color smallTextureColor, ButtonsModes buttonsmode = ButtonsModes.OkOnly, Texture2D smallIconTexture = null, string smallText = "", string iconSpriteName = "")
    {
        // No main texture is passed, so only a non-empty iconSpriteName selects the image prefab;
        // the small icon and caption are applied in the next call.
        var messageBox = Show(message, title, buttonsmode, iconSpriteName, null);
        messageBox.SetupIconsAndTexts(message, title, iconSpriteName, smallIconTexture, smallTextureColor, smallText);
        return messageBox;
    }

    public static EzMessageBox Show(string message, string title, ButtonsModes buttonsmode = ButtonsModes.OkOnly, string iconSpriteName = "", Texture2D iconTexture = null,Texture2D smallIconTexture = null, string smallText = "")
    {
        EzMessageBox messageBox;

        // The check compares against string.Empty, so a null sprite name counts as an image and
        // loads the image prefab.
        if (iconSpriteName == string.Empty && iconTexture == null)
        {
            messageBox = Instantiate(Resources.Load<EzMessageBox>("Prefabs/MessageBoxPanelNoImage"));
        }
        else
        {
            messageBox = Instantiate(Resources.Load<EzMessageBox>("Prefabs/MeesageBoxPanel"));
        }
        messageBox.SetupIconsAndTexts(message, title, iconSpriteName, iconTexture,smallIconTexture,smallText);
        messageBox.SetupButtons(buttonsmode);
        messageBox.SetupbuttonsEvents();
        // Depth is one above the deepest UIPanel under the focused menu, but never below 25. For
        // example, child depths 3 and 10 give 11, which is raised to 25, while a deepest depth of
        // 40 gives 41.
        int max = CurrentFocusedMenu.GetComponentsInChildren<UIPanel>().Max(p => p.depth) + 1;
        max = Mathf.Max(25, max);
        messageBox.GetComponent<UIPanel>().depth = max;

        // The box is parented to the focused menu's root and reset to unit scale at the origin, so
        // the prefab lays out in that root's space.
        messageBox.transform.parent = CurrentFocusedMenu.transform.root;
        messageBox.transform.localScale = Vector3.one;
        messageBox.transform.localPosition = Vector3.zero;
        // isOpened keeps the open coroutine from starting twice; the delay waits out the focused
        // menu's focus-loss tweens, or is 0 when there is no focused menu.
        if (!messageBox.isOpened)
        {
            messageBox.isOpened = true;
            messageBox.gameObject.SetActive(true);
            messageBox.StartCoroutine(messageBox.OpenWithDilay(CurrentFocusedMenu != null ? CurrentFocusedMenu.MaxLostFoucusTweenerTime() : 0, false));
        }
        return messageBox;
    }



    public static EzMessageBox Show(string message)
    {
        // A plain text box with an empty title and no icon, so it uses the no-image prefab and a
        // single Ok button.
        return Show(message, string.Empty, ButtonsModes.OkOnly, string.Empty, null);
    }

    /// <summary>
    /// Every button delegate reaches this handler by name through NGUI's EventDelegate. Close runs
    /// before the callback, so OnResult runs on a box that has already been told to close.
    /// </summary>
    void OnButtonClick(buttons ClickedButton)
    {
        if (closeOnButtonClick)
            Close(true);
        if (OnResult != null)
            OnResult(ClickedButton);
    }

	/// <summary>
	/// Sets the texts and the main icon with no small icon or small text, then tints the main icon
	/// texture and sprite with iconColor.
	/// </summary>
	void SetupIconsAndTexts(string message, string title, string iconSpriteName, Texture2D icon, Color iconColor)
	{
		SetupIconsAndTexts (message, title, iconSpriteName, icon, null, string.Empty);

        if (iconTexture != null)
        {
            iconTexture.color = iconColor;
        }
        if(iconSprite != null)
        {
            iconSprite.color = iconColor;
        }
	}

	void SetupIconsAndTexts(string message, string title, string iconSpriteName, Texture2D icon, Color iconColor,Texture2D smallIcon,Color smallIconColor, string smallText)
	{
		SetupIconsAndTexts (message, title, iconSpriteName, icon, smallIcon, smallText);

        if (iconTexture != null)
        {
            iconTexture.color = iconColor;
        }
        if (iconSprite != null)
        {
            iconSprite.color = iconColor;
        }
        SmallIcon.color = smallIconColor;
	}

	/// <summary>
	/// Setup for a box whose only picture is the small icon: the main texture is cleared to null,
	/// the sprite name is still applied, and the small icon is tinted.
	/// </summary>
	void SetupIconsAndTexts(string message, string title, string iconSpriteName,Texture2D smallIcon,Color smallIconColor, string smallText)
	{
		SetupIconsAndTexts (message, title, iconSpriteName, null, smallIcon, smallText);
		SmallIcon.color = smallIconColor;
	}

	/// <summary>
	/// The base setup that every other overload ends in. The main sprite and texture are optional
	/// on the prefab and are only set when present, while SmallIcon and the title, message and
	/// small labels are written on every call.
	/// </summary>
	void SetupIconsAndTexts(string message, string title, string iconSpriteName, Texture2D icon,Texture2D smallIcon,string smallText)
	{
	    if (iconSprite != null)
	    {
	        iconSprite.spriteName = iconSpriteName;
	    }

	    if (iconTexture != null)
	    {
	        iconTexture.mainTexture = icon;
	    }
	    SmallIcon.mainTexture = smallIcon;
	    titleLable.text = title;
	    messageLable.text = message;
	    smallLabel.text = smallText;

	}



    /// <summary>
    /// Yes and No share YesNoButtonsRootBoj; any value not listed falls to default and leaves the
    /// prefab's button states unchanged.
    /// </summary>
    void SetupButtons(ButtonsModes buttonsmode)
    {
        switch (buttonsmode)
        {
            case ButtonsModes.OkOnly:
                 
                OkButton.gameObject.SetActive(true);
                CancelButton.gameObject.SetActive(false);
                YesNoButtonsRootBoj.SetActive(false);
                break;
            case ButtonsModes.YesNo:
                
                OkButton.gameObject.SetActive(false);
                CancelButton.gameObject.SetActive(false);
                YesNoButtonsRootBoj.SetActive(true);
                break;
            case ButtonsModes.WithoutButton:
                 OkButton.gameObject.SetActive(false);
                CancelButton.gameObject.SetActive (false);
                YesNoButtonsRootBoj.SetActive(false);
                break;
            case ButtonsModes.OkCancel:
                 OkButton.gameObject.SetActive(true);
                CancelButton.gameObject.SetActive(true);
                YesNoButtonsRootBoj.SetActive(false);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Adds one EventDelegate per assigned button, each calling OnButtonClick with that button's
    /// enum value. Insert at 0 puts it ahead of delegates already in the prefab's onClick list.
    /// Buttons hidden by SetupButtons still receive a delegate.
    /// </summary>
    void SetupbuttonsEvents()
    {
        if (OkButton != null)
        {
            var eventDelegate = new EventDelegate();
            eventDelegate.target = this;
            eventDelegate.methodName = "OnButtonClick";
            // The enum value is stored as the single parameter, so OnButtonClick receives which
            // button fired.
            EventDelegate.Parameter parameter = new EventDelegate.Parameter(buttons.okButton);
            eventDelegate.parameters.SetValue(parameter, 0);
            OkButton.onClick.Insert(0,eventDelegate);
        }
        if (CancelButton != null)
        {
            var eventDelegate = new EventDelegate();
            eventDelegate.target = this;
            eventDelegate.methodName = "OnButtonClick";
            EventDelegate.Parameter parameter = new EventDelegate.Parameter(buttons.cancelButton);
            eventDelegate.parameters.SetValue(parameter, 0);
            CancelButton.onClick.Insert(0,eventDelegate);
        }
        if (YesButton != null)
        {
            var eventDelegate = new EventDelegate();
            eventDelegate.target = this;
            eventDelegate.methodName = "OnButtonClick";
            EventDelegate.Parameter parameter = new EventDelegate.Parameter(buttons.yesButton);
            eventDelegate.parameters.SetValue(parameter, 0);
            YesButton.onClick.Insert(0,eventDelegate);
        }
        if (NoButton != null)
        {
            var eventDelegate = new EventDelegate();
            eventDelegate.target = this;
            eventDelegate.methodName = "OnButtonClick";
            EventDelegate.Parameter parameter = new EventDelegate.Parameter(buttons.noButton);
            eventDelegate.parameters.SetValue(parameter, 0);
            NoButton.onClick.Insert(0,eventDelegate);
        }
    }
}
