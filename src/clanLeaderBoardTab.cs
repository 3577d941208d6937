/*
 * Requests the clan leaderboard each time the tab is enabled, and on an OK response rebuilds the
 * grid with one team card per returned clan.
 */
using UnityEngine;

public class clanLeaderBoardTab : MonoBehaviour
{
    public GameObject TeamCardPrefab;
    public UIGrid grid;

    void OnEnable()
    {
        Refresh();
    }

    void Refresh()
    {
        new ClanLeaderBoardRequest(OnResponse).SetData(0, 100).Fire(encrypt: false,
            silent: false, timeOut: HttpWebRequestSender.DefaultTimeOut);
    }

    void OnResponse(System.Net.HttpStatusCode code, ClanLeaderBoardRequest.ServerResponse resp)
    {
        if (code == System.Net.HttpStatusCode.OK)
        {

            // The grid is cleared on any OK response, so null data leaves it empty; other statuses
            // keep the earlier cards.
            TransformHelper.ClearChildren(grid.transform);
            if (resp.data != null)
            {
                TeamCard.Data[] datas = new TeamCard.Data[resp.data.Length];

                for (int i = 0; i < resp.data.Length; i++)
                {
                    // Each card gets an empty password and its position i, so the first clan gets
                    // 0.
                    datas[i] = new TeamCard.Data(resp.data[i].id, resp.data[i].flag, resp.data[i].name,
                        resp.data[i].description, resp.data[i].member, resp.data[i].trophy,
                        resp.data[i].require_trophy, string.Empty, i);
                }
                DataTable.Instance.ArrangeDataCards<TeamCard.Data>(datas, TeamCardPrefab, grid.transform, 10,
                    (GameObject obj) =>
                    {
                        // Turns off the button scale effect on each spawned card; the grid is
                        // repositioned once arranging is done.
                        UIButtonScale scale = obj.GetComponent<UIButtonScale>();
                        if (scale != null)
                        {
                            scale.enabled = false;
                        }
                    },
                    () => grid.repositionNow = true);
            }
        }
    }
}
