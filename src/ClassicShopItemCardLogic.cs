/*
 * Item shop card whose two buy buttons call BuyFunction, which the shop menu assigns: one always
 * with RealMoney, the other with buyType, Cash by default. BuyFunction must be set before a click.
 */
using UnityEngine;

public class ClassicShopItemCardLogic : MonoBehaviour {
    public UILabel PackCountLabel,PackCountUnitLabel, RemainingCountLabel,RemainingUnitLabel, GameMoneyLabel;
    public GameObject GameMoneyRootObj,RemainingRootObj;
    public System.Action<ClassicShopBuyPopupMenu.PayTypeEnam> BuyFunction;
    public ClassicShopBuyPopupMenu.PayTypeEnam buyType = ClassicShopBuyPopupMenu.PayTypeEnam.Cash;

    public void BuyWithRealMoneyClick() {
        BuyFunction(ClassicShopBuyPopupMenu.PayTypeEnam.RealMoney);
    }

    public void BuyWithGameMoneyClick() {
        BuyFunction(buyType);
    }
}
