/*
 * Lists the users kicked from a clan and lets each one be unblocked. Show stores the clan data
 * before it opens the panel, so clanData must be set before focus arrives. On focus the grid is
 * cleared and a kicked-users request for that clan is fired. Its reply becomes player cards whose
 * edit button sends an unblock request, and any reply to that request fetches the whole list
 * again.
 */
using UnityEngine;
using System.Net;

public class BlockedUsersPanel : MenuControlBase
{
    public UIGrid grid;
    public PlayerCard cardPrefab;
    private TeamCard.Data clanData;

    public void Show(TeamCard.Data clanData)
    {
        this.clanData = clanData;
        Show(false);
    }

    void OnPanelGetFocus()
    {
        TransformHelper.ClearChildren(grid.transform);
        // Set on every focus, so each later reposition of the grid, including the one the card
        // builder triggers, moves the parent scroll view smoothly using the values 0.5 and 0.
        grid.onReposition = () =>
        {
            UIHelpers.SetDragAmountSmooth(grid.GetComponentInParent<UIScrollView>(), 0.5f, 0f);
        }; 

        new KickedUsersListRequest(OnGotBlockedUsers)
            .SetData(clanData.clanId)
            .Fire();
    }

    void OnGotBlockedUsers(HttpStatusCode code, KickedUsersListRequest.Response resp)
    {
        // An error code, a failed reply or an empty list leaves the grid cleared and shows no
        // cards.
        if (code == HttpStatusCode.OK && resp.Successful && resp.data != null && resp.data.Length > 0)
        {
            PlayerCard.Data[] p_users = new PlayerCard.Data[resp.data.Length];
            for (int i = 0; i < resp.data.Length; i++)
            {
                p_users[i] = new PlayerCard.Data
                    (
                       resp.data[i].user_id,
                        string.Empty,
                        resp.data[i].nickname,
                        resp.data[i].trophy,
                        string.Empty,
                        -1,
                        resp.data[i].level,
                        resp.data[i].avatar
                    );
            }

            // The first callback sets up each created card with an UNBLOCK button and hides its
            // clan parts; the second asks the grid to reposition once the cards exist.
            DataTable.Instance.ArrangeDataCards<PlayerCard.Data>(p_users, cardPrefab.gameObject, grid.transform, 10, obj =>
            {
                PlayerCard cachedCard = obj.GetComponent<PlayerCard>();
                cachedCard.EnableEditButton(OnPlayerUnblockClicked, "UNBLOCK");
                cachedCard.DisableClanRelatedParts();
            },
            () =>
        {
            grid.repositionNow = true;
        });
        }
    }

    void RefreshUsers()
    {
        TransformHelper.ClearChildren(grid.transform);

        OnPanelGetFocus();
    }

    void OnPlayerUnblockClicked(PlayerCard.Data playerData)
    {
        new UnblockUserRequest((code, resp) =>
        {
            // Any reply, success or failure, clears the grid and requests the list again.
            RefreshUsers();
        }).SetData(playerData.userId, clanData.clanId)
        .Fire(true, false);
    }
}
