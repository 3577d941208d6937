/*
 * Shows a nitro hint when the car holds full nitro without using it. Time accumulates only while
 * nitro is full and unused, and resets otherwise. Once it passes WaitMinutes, the warning label is
 * set and the wait grows by a minute, so hints come after 1, then 2, then 3 minutes. The component
 * removes itself in career hostage levels.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class NitroHint : MonoBehaviour
{

    public float WaitMinutes = 1f;

    private CarMove carMove;
    private TimeSpan timeLoaded;
    private InGameUIController controller;
    private string LoadedLevelName;

    private void OnLevelWasLoaded(int level)
    {
        LoadedLevelName = Application.loadedLevelName;
        timeLoaded = TimeSpan.FromSeconds(0);
        WaitMinutes = 1f;
    

    }

    void Start()
    {
        if (GameManager.Instance.gameMode == GameMode.Career && GameManager.Instance.careerState.HostageLevel)
        {
            Destroy(this);
            enabled = false;
            return;
        }
        carMove = GetComponent<CarMove>();
        timeLoaded = TimeSpan.FromSeconds(0);
        WaitMinutes = 1f;
    }

    void Update()
    {
        if (controller == null)
        {
            FindController();
            return;
        }

        if (!carMove.nitroInUse && carMove.nitroVolume >= 1)
        {
            timeLoaded += TimeSpan.FromSeconds(Time.deltaTime);
        }
        else
        {
            timeLoaded = TimeSpan.FromSeconds(0);
        }

        if (timeLoaded > TimeSpan.FromMinutes(WaitMinutes))
        {
            timeLoaded = TimeSpan.FromSeconds(0);
            WaitMinutes++;
            if (controller != null)
            {
                controller.LastWarningTime = Time.time;
                controller.WarningLabel.text = Localization.dictionary["NITRO_HINT"][Localization.languageIndex];
            }
        }
    }

    private void FindController()
    {
        // The UI controller is looked up only after a load whose level name is TestLevel; until
        // then Update returns early every frame.
        if (LoadedLevelName == "TestLevel")
        {
            controller = FindObjectOfType<InGameUIController>();
        }
    }
}
