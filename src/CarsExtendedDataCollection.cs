using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Extra data of the cars sold in promotion packs: the name and art shown for each pack. Loaded
/// from Resources/CarsExtendedData.
/// </summary>
public class CarsExtendedDataCollection : ScriptableObject
{
    [Serializable]
    public class CarExtendedData
    {
        public string CarFullName;
        public string SoomlaPromotionID;
        public Texture2D promotionTexture;
    }

    public List<CarExtendedData> carsData;
}
