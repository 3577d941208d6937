/*
 * Serializable configuration for one career level: its enemies, spawned obstacles, localization
 * keys, duty goals, time, prizes and unlock threshold. The two derived properties report whether a
 * level recommends characters or items. Most duty goal fields default to -1, lives default to 3
 * and traffic per track to 5.
 */
using System;
using UnityEngine;

[System.Serializable]
public class CareerData
{

    public bool HostageLevel;
    
    public bool IsToWay;

    public EnemyVehichleData[] Enemies;

    public int PlayerCarIndex;

    [Header("Object Prefabs")]
    public GameObject[] GeneratedObjs;
    public ObstacleData[] Obstacles;

    /// <summary>
    /// CareerJobs.GetKeys collects this key, StoryLocalizationKey and CustomDestroyLocalizationKey
    /// from every level, and skips the ones that are empty.
    /// </summary>
    [Header("Localization")]
    public string KEY_TO_LOCALIZATION;
    public string CustomDestroyLocalizationKey;

    [Header("Flags")]
    public bool ZoomOutStart = false;
    public ItemData[] RequiredItems;
    public bool RecommendationsMandatory;

    [Header("Story")]
    public string StoryLocalizationKey;
    public Texture StoryLocaliztionTexture;

    [Header("Icon")] 
    public Texture2D icon;

    [Header("Duties")]
    public float Dist = -1;
    public int CloseTakes = -1;
    public int ZicZacs = -1;
    public float WholeDamage = -1;
    public int Cars = -1;
    public int HeliCopters = -1;
    public int Motors = -1;
    public int LifesCount = 3;
    public int TrafficPerTrack = 5;

    [Header("Time")]
    public float DesiredTime = 3f;

    [Header("Required Items")]
    public safeInt CharactersCountRequired = 0;

    [Header("Location")]
    public string LocationName = "City";

    [Header("Prizes")]
    public safeInt FirstStar = 300;
    public safeInt SecondStar = 300;
    public safeInt ThirdStar = 300;

    [Header("Min Needed Stars")]
    public safeInt MinNeededStarsToUnlock = 0;

    public bool CharacterRecommended
    {
        // This is true only when the required count, cast to int, is above zero. The default of 0
        // gives false.
        get {return (int)CharactersCountRequired > 0; }
    }

    /// <summary>
    /// A null array and an empty array both give false.
    /// </summary>
    public bool ItemRecommended { get { return RequiredItems != null && RequiredItems.Length > 0; } }

    [Serializable]
    public class ObstacleData
    {
        public GameObject ObjToInstance;
        /// <summary>
        /// This is the distance at which the obstacle is meant to be instantiated, 500 by default.
        /// </summary>
        public float DistToInstantiate = 500;
    }

    [Serializable]
    public class ItemData
    {
        public ItemUI.Type itemType;
        public safeInt count = 1;
    }
}
