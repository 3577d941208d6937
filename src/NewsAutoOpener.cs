/*
 * Opens the news panel automatically after the main menu starts. It does this only when a
 * signed-in player with a nickname has news not yet seen and the menu is focused. It selects the
 * newest unseen item by id and simulates a click on the news button.
 */
using UnityEngine;
using System.Collections;
using System.Linq;

public class NewsAutoOpener : MonoBehaviour
{

    public GameObject NewsButton;
    public NewsMaster newsMaster;

    IEnumerator Start()
    {
        // Waits two frames before reading any state.
        yield return null;
        yield return null;

        NewMainMenu mainMenu = GetComponentInChildren<NewMainMenu>();

        if (!UserManager.Instance.IsSignedin)
            yield break;

        if(GetNewsUpdate.LastNews != null && GetNewsUpdate.LastNews.NEWS != null && mainMenu.IsFoucused && !string.IsNullOrEmpty(UserManager.Instance.userProfile.NickName))
        {
            // Keeps the items whose id is not in seenIds, newest first. For ids 5, 7 and 9 with 9
            // already seen, the result is [7, 5].
            var Result = GetNewsUpdate.LastNews.NEWS.Where(x => !GetNewsUpdate.LastNews.seenIds.Contains(x.id)).OrderByDescending(x => x.id).ToList();
            if (Result.Count > 0)
            {
                // Set before the click so NewsMaster can center this item when it builds its grid.
                newsMaster.centerId = Result[0].id;

                NewsButton.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);

            }
        }
    }
}
