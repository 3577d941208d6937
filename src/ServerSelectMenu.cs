using UnityEngine;

/// <summary>
/// Lists the servers of the player's region; the one picked becomes the stored server.
/// </summary>
public class ServerSelectMenu : MenuControlBase
{
    public UIPopupList ServerList;

    void Start()
    {
        EventDelegate.Add(ServerList.onChange, () => NetworkingIpManager.SetServer(UIPopupList.current.value));
    }

    void OnPanelGetFocus()
    {
        ServerList.Clear();
        ServerList.items.AddRange(NetworkingIpManager.ServerList.iran);
        ServerList.value = NetworkingIpManager.GetStoredIP().IPAddress;
    }
}
