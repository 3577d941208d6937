/*
 * Waits 0.3 seconds, shows the localized message whose key is stored under FatalError in
 * LevelChange.Bag, and quits the application on any button.
 */
using UnityEngine;
using System.Collections;

public class ShowForceLogoutMessage : MonoBehaviour
{
    IEnumerator Start () {
        yield return new WaitForSeconds(0.3f);
        EzMessageBox.Show(Localization.Get(LevelChange.Bag["FatalError"].ToString())).OnResult = (btn) => Application.Quit();
    }
}
