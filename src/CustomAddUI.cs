/*
 * Shows the custom ad on a UITexture and opens its link when clicked. Start destroys the object
 * when no custom ad is in use or the profile has NoAds. Otherwise it subscribes to
 * OnAddBecomeAvailabe and shows the ad at once if it has already arrived. OnDestroy unsubscribes.
 */
using System;
using UnityEngine;

public class CustomAddUI : MonoBehaviour
{

    public UITexture addTexture;

    CustomAddData.ShowData cachedData;


    void Start()
    {
        if (!CustomAddData.UseCustomAdd || UserManager.Instance.userProfile.NoAds)
        {
            Destroy(gameObject);
            return;
        }

        CustomAddData.OnAddBecomeAvailabe += ShowData;

        if (CustomAddData.Available)
        {
            ShowData(CustomAddData.showData);
        }
    }

    void OnDestroy()
    {
        CustomAddData.OnAddBecomeAvailabe -= ShowData;
    }

    public void OnAddClick()
    {
        if(cachedData == null)
        {
            return;
        }

        if(Application.platform == RuntimePlatform.Android)
        {
            try
            {
                // On Android the implicit intent is tried first; if it throws, the URI is opened
                // as a URL instead.
                AndroidHelper.Instance.ImplicitIntent(cachedData.IntentUri, cachedData.IntentAction, cachedData.IntentExtra);
            }
            catch (Exception e)
            {
                Debug.LogError("Error openning custom intent: " + e.Message);
                Application.OpenURL(cachedData.IntentUri);
            }
        }
        else
        {
            Application.OpenURL(cachedData.IntentUri);
        }
        
    }

    void ShowData(CustomAddData.ShowData data)
    {
        cachedData = data;
        addTexture.mainTexture = data.texture;
    }
}
