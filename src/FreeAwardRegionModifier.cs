/*
 * In Awake, chooses the texture and prize type of the sibling FreeCoinItemUnitScr by region. Iran
 * gets IranTexture and IranType, and every other region gets the international pair.
 */
using UnityEngine;

/// <summary>
/// Only FreeCoinItemUnitScr is required here. The UITexture read in Awake must also be present on
/// the object.
/// </summary>
[RequireComponent(typeof(FreeCoinItemUnitScr))]
public class FreeAwardRegionModifier : MonoBehaviour
{
    public Texture IranTexture;
    public Texture InternationaTexture;

    public FreeCoinItemUnitScr.PrizeType IranType = FreeCoinItemUnitScr.PrizeType.telegram;
    public FreeCoinItemUnitScr.PrizeType InternationalType = FreeCoinItemUnitScr.PrizeType.twitter;

    void Awake()
    {
        if (CarsDataCollection.Region == ZenvoTor.Region.Iran)
        {
            GetComponent<UITexture>().mainTexture = IranTexture;
            GetComponent<FreeCoinItemUnitScr>().type = IranType;
        }
        else
        {
            GetComponent<UITexture>().mainTexture = InternationaTexture;
            GetComponent<FreeCoinItemUnitScr>().type = InternationalType;
        }

    }

}
