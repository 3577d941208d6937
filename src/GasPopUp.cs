using UnityEngine;

/// <summary>
/// Popup shown when a race needs gas and there is none (Prefabs/GasPopUp). One copy is kept per
/// scene and shown again on later calls.
/// </summary>
public class GasPopUp : PopUp
{
    static GasPopUp instance;

    public static void CreateAndShow()
    {
        if (instance == null)
        {
            instance = Instantiate(Resources.Load<GasPopUp>("Prefabs/GasPopUp"));
            // Created to be seen, so it must not close itself on Start.
            instance.CloseOnStart = false;
        }
        instance.Show();
    }
}
