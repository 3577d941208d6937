/*
 * Shows off the selected garage car and lets the player mark it as the main menu car. On enable it
 * reads the saved main menu car index to set the marker, and shows the screenshot button only for
 * bought cars. ShowOffCar builds a deep copy of the car and, over six seconds while the camera
 * rotates, steps through every supported body kit, rim, spoiler and vinyl. It also sets a flag so
 * that OnDisable rebuilds the car from its real data.
 */
using UnityEngine;

public class ShowoffCarPanel : MenuControlBase, IEzSaver
{
    public GameObject ScreenshotButton;
    public ClassicGarageMenu garageMenu;
    public UISprite IsMainMenuCar;

    /// <summary>
    /// Set when a show-off starts; tells OnDisable that the visible car no longer matches the
    /// player's saved parts.
    /// </summary>
    bool shouldRebuildCar;

    private MainMenuCarData mainMenuCarData;

    private void OnEnable()
    {
        mainMenuCarData= this.ReadFromFile<MainMenuCarData>("MainMenuCarData");

        var car = CarsDataCollection.Instance.CarsData[CarsDataCollection.Instance.userSelectedIndex];

        IsMainMenuCar.enabled = mainMenuCarData.carIndex == CarsDataCollection.Instance.userSelectedIndex;

        ScreenshotButton.SetActive(car.userCarData.IsBought);
    }

    private void OnDisable()
    {
        if (shouldRebuildCar)
        {
            var carData = CarsDataCollection.Instance.CarsData[CarsDataCollection.Instance.userSelectedIndex];
            garageMenu.CreateFullCar(carData, carData.userCarData, false, garageMenu.BodyMaterial);

            shouldRebuildCar = false;
        }
    }

    [ContextMenu("showOff")]
    public void ShowOffButton()
    {
        // Stopping by name first makes a second press restart the sequence instead of running two
        // at once. A string-based StopCoroutine only stops coroutines that were started by name.
        StopCoroutine("ShowOffCar");
        StartCoroutine("ShowOffCar");
    }

    public void MakeMainMenuCar()
    {
        mainMenuCarData.carIndex = CarsDataCollection.Instance.userSelectedIndex;
        this.WriteToFile(mainMenuCarData, "MainMenuCarData");

        IsMainMenuCar.enabled = true;
    }

    System.Collections.IEnumerator ShowOffCar()
    {
        shouldRebuildCar = true;

        FindObjectOfType<GarageCamera>().StartAutoRotate(30);

        CarData currentcar = CarsDataCollection.Instance.CarsData[CarsDataCollection.Instance.userSelectedIndex];

        // Parts are changed on a deep copy, so the player's own part choices are left untouched.
        CarData tempCar = currentcar.DeepCopy();

        tempCar.userCarData.BodyKitIndex = 0;
        // -1 is the starting spoiler and vinyl index, which matches the first value the loop
        // computes for spoilers.
        tempCar.userCarData.SpoilerIndex = -1;
        tempCar.userCarData.RimIndex = 0;
        tempCar.userCarData.VinlyIndex = -1;

        garageMenu.CreateFullCar(tempCar, tempCar.userCarData, false, garageMenu.BodyMaterial);

        var car = garageMenu.CurrentCarObject;

        car.GetComponent<CarMotionVisualEffect>().SuspensionDistancePersent = 1;

        float t = 6;

        // Each part list gets an equal slice of the six seconds. Spoilers get Count + 1 slices
        // because -1 is shown first.
        float bodyKit_duration = t / tempCar.SupportedBodyKit.Count;

        float rim_duration = t / tempCar.SupportedRims.Count;

        float spoiler_duration = t / (tempCar.SupportedSpoilers.Count + 1);

        float vinyl_duration = t;

        if (tempCar.SupportedVinlys != null && tempCar.SupportedVinlys.Count > 0)
        {
            vinyl_duration = t / tempCar.SupportedVinlys.Count;
        }

        while (t > 0)
        {
            // Index is Count minus remaining time divided by the slice. With 3 body kits the slice
            // is 2 s, so t = 6 gives 0, t = 3.9 gives 1.05 → 1, and t near 0 gives 2.
            int index = (int)(tempCar.SupportedBodyKit.Count - t / bodyKit_duration);
            if (index != tempCar.userCarData.BodyKitIndex)
            {
                tempCar.userCarData.BodyKitIndex = index;
                garageMenu.CurrentBodykitObject = garageMenu.CreateBodykit(tempCar, tempCar.userCarData);

                // Each body kit change plays a short suspension bounce.
                StartCoroutine(AnimateSuspension(0.7f));
            }

            index = (int)(tempCar.SupportedRims.Count - t / rim_duration);
            if (index != tempCar.userCarData.RimIndex)
            {
                tempCar.userCarData.RimIndex = index;
                garageMenu.CreateRims(tempCar, tempCar.userCarData);
            }

            // FloorToInt is used rather than an int cast, because a cast rounds toward zero. With
            // 2 spoilers at t = 5, 2 - 2.5 = -0.5 floors to -1, where a cast would give 0 too
            // early.
            index = Mathf.FloorToInt(tempCar.SupportedSpoilers.Count - t / spoiler_duration);
            if (index != tempCar.userCarData.SpoilerIndex)
            {
                tempCar.userCarData.SpoilerIndex = index;
                garageMenu.CreateSpoiler(tempCar, tempCar.userCarData);
            }

            if (tempCar.SupportedVinlys != null && tempCar.SupportedVinlys.Count > 0)
            {
                index = (int)(tempCar.SupportedVinlys.Count - t / vinyl_duration);
                if (index != tempCar.userCarData.VinlyIndex)
                {
                    tempCar.userCarData.VinlyIndex = index;
                    garageMenu.SetVinyl(tempCar, garageMenu.BodyMaterial);
                }
            }

            t -= Time.deltaTime;

            yield return null;
        }

        FindObjectOfType<GarageCamera>().StopRotate();
    }

    System.Collections.IEnumerator AnimateSuspension(float duration)
    {
        float t = 1;

        while (t > 0)
        {
            // t falls from 1 to 0 over duration seconds, so the curve is sampled from 0 to 1.
            garageMenu.CurrentCarObject.GetComponent<CarMotionVisualEffect>().SuspensionDistancePersent = garageMenu.suspensionEffectCurve.Evaluate(1 - t);

            t -= Time.deltaTime / duration;

            yield return null;
        }
    }

    void Update()
    {
        // F5 starts or restarts the show-off from the keyboard.
        if (Input.GetKeyDown(KeyCode.F5))
        {
            ShowOffButton();
        }
    }
}
