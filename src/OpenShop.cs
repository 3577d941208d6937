/*
 * On click, opens the shop menu at the section whose name matches type.
 */
using UnityEngine;

public class OpenShop : MonoBehaviour
{
    public OpenShopMenu.MenuType type;

    void OnClick()
    {
        ShopMenu.Show(type.ToString());
    }
}
