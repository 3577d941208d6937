/*
 * Runs the startup sequence as a two-state machine: permissions first, then the expansion step. A
 * permission request returns false and the Android dialog takes focus, so OnApplicationFocus
 * reruns DoJob when focus returns. Once all permissions are held, HandleExpansion loads Splash
 * unless expansion is enabled. In that case the IDownloaderListener callbacks Done, Failed and
 * Progress drive the download UI. LoadedLevel ensures Splash is loaded only once.
 */
using UnityEngine;

public class StartingScene : MonoBehaviour, IDownloaderListener
{
    public TextAsset referenceToLocalization;
	public string ExpansionFileUrl = string.Empty;
	
	public GameObject expansionDownloadingUIRoot;
	public GameObject expansionFailedRoot;
    public GameObject CancelButton;
    public UISlider downloadSlider;
	
	public BuildSetting setting;

	private enum State { permission, expansion }
	private State state = State.permission;

	private bool LoadedLevel;

    private bool Unfocused;

    // Use this for initialization
    void Start()
    {
		DoJob();
		expansionFailedRoot.SetActive( false );
        CancelButton.SetActive(true);
    }

    public void OnApplicationFocus(bool focus) {
        if (focus) {
            // Reruns only after a real loss of focus, not on the initial focus event.
            if (Unfocused) {
                DoJob();
                Unfocused = false;
            }
        }
        else {
            Unfocused = true;
        }
    }

	private bool GetPermissions() {
		AndroidHelper helper = AndroidHelper.Instance;
		// Each call requests just the first missing permission and reports false. The next focus
		// return checks again.
		if(!helper.HaveStoragePermission()) {
			helper.RequestStoragePermission(Localization.Get("STORAGE_PERMISSION"), Localization.Get("OK"), Localization.Get("CANCEL"));
			return false;
		}

		// Phone permission is required only in the International region.
		if(CarsDataCollection.Region == ZenvoTor.Region.International && !helper.HaveReadPhonePermission()) {
			helper.RequestReadPhonePermission(Localization.Get("PHONE_PERMISSION"), Localization.Get("OK"), Localization.Get("CANCEL"));
			return false;
		}

		return true;
	}

	private void HandleExpansion() {
		// The local reloads the settings on each call and hides the inspector field of the same
		// name.
		BuildSetting setting = BuildSetting.Load();
		// With expansion enabled this method takes no action; progress arrives through the
		// listener callbacks.
		if(setting.ExpansionEnabled) {
		} else {
		    if (LoadedLevel) return;
            LevelChange.LoadLevel("Splash",false,true);
		    LoadedLevel = true;
		}
	}
	
	private void DoJob() {
		switch(state) {
		case State.permission:
			if(GetPermissions()) {
				state =  State.expansion;
				// Recursing once runs the expansion step immediately after permissions succeed.
				DoJob();
			}
			break;
		case State.expansion:
			HandleExpansion();
			break;
		}
	}
	
	public void Done() {
	    if (LoadedLevel) return;
        LevelChange.LoadLevel("Splash",false,true);
	    LoadedLevel = true;
	}
	
	public void Failed( FailReason reason ) {
        downloadSlider.value = 0;
        CancelButton.SetActive(false);
		expansionFailedRoot.SetActive( true );
		// Only these two reasons show a toast; any other reason shows just the failure UI.
		if(reason == FailReason.insufficient_space) {
			AndroidHelper.Instance.Toast(Localization.Get("EXPANSION_INSUFFISIENT_SPACE"));
		} else if(reason == FailReason.no_downloadmanager) {
			AndroidHelper.Instance.Toast(Localization.Get("NO_DOWNLOADMANAGER"));
		}
	}

	public void Progress( float value ) {
	    expansionDownloadingUIRoot.SetActive(true);
		downloadSlider.value = value;
	}

	public void OnRetryButton() {
		expansionFailedRoot.SetActive( false );
		HandleExpansion();
	}

	public void OnCancelButton() {
	  DownloaderService.Instance.CancelExpansionDownload();
	  // Cancelling reuses the failure path with reason unknown, so the retry UI appears without a
	  // toast.
	  Failed(FailReason.unknown);
	}
}
