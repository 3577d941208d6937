/*
 * Each time the object is enabled, fetches how many players are online in knockout. On an OK reply
 * it shows the title and writes the count to this object's label with group separators, so 12345
 * becomes 12,345. Any other reply leaves the title hidden.
 */
using UnityEngine;
using System.Collections.Generic;
using Newtonsoft.Json;

public class GetOnlineKnockoutUsers : MonoBehaviour
{
    public UILabel Title;

    void OnEnable()
    {
        Title.enabled = false;
        HttpWebRequestSender.Instance.SendPostRequest("Highwayracerusers/onlineUserKnockout", "TEMP=1000", showUsers, true, false);
    }

    private void showUsers(HttpPostResponseData Data)
    {
        if (Data.StatusCode == System.Net.HttpStatusCode.OK && Title != null)
        {
            Title.enabled = true;
            var result = JsonConvert.DeserializeObject<Dictionary<string, string>>(Data.Response);
            GetComponent<UILabel>().text = int.Parse(result["data"]).ToString("#,0");
        }
    }
}
