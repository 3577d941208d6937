/*
 * Serializable data records for career-mode vehicles: a general car record, an enemy-car record
 * that extends it with AI and speed settings, and copter weapon tuning paired with an ID.
 * CareerEnemyCarData sets ModifyMaterial to false in its constructor, so enemy records start with
 * that flag off while base records start with it on. CopterData pairs an ID with a CopterExtraData
 * instance that it creates itself.
 */
using System;
using UnityEngine;

[Serializable]
public class CareerCarData
{
    public string CarBrandName;
    public string CarModelName;
    public string CarLogoName;
    public GameObject Prefab;
    public DynamicGameObject PrefabResource;
    public GameObject BodyKit;
    public DynamicGameObject BodyKitResource;

    public Color color;
    public GameObject Ring;
    public Rigidbody Burned;
    public GameObject ExplosionParticle;
    public GameObject SmokePart;
    public Material mat;
    public Texture Vinyl;
    public bool OnePiece;

    /// <summary>
    /// CarDataPrefabName is the first name CareerCarSpecsData.Init compares with each CarData's
    /// MainObjectPrefab name. If it is empty or finds no match, Init tries the PrefabResource name
    /// and then the Prefab name.
    /// </summary>
    [Header("CarsData Reference")]
    public string CarDataPrefabName;
    public bool AttachBodyKit = true;
    public bool ModifyMaterial = true;
    public bool CharacterFrontRightEnabled = true;
    public bool CharacterRearRightEnabled = true;
    public bool CharacterRearLeftEnabled = true;
    public float ShieldValue = 1f;
}

[Serializable]
public class CareerEnemyCarData: CareerCarData
{
    public bool UseCacheMaterial;
    public DynamicGameObject CharacterFRResource;

    public GameObject CharacterRR_Resource;
    public GameObject CharacterRL_Resource;

    public DozdMoveMentAI.Type type;
    public GameObject Siren;
    public string ID;
    public float MaxSpeed = 150;
    public float Accleration = 3;
    public float BrakeReduceSpeed = 50;

    public CareerEnemyCarData()
    {
        // The base field initializers run before this body, so this line overrides the base
        // default of true for every enemy record.
        ModifyMaterial = false;
    }
}

[Serializable]
public class CopterExtraData
{
    public float Shield = 1;
    public float delay = 0.1f;
    public float reloadDelay = 2f;
    public safeInt AmmoPerMagazine = 30;
    public float Damage = 5;
    public float errorRadius = 0.05f;
    public CopterExtraData()
    {
        Shield = 1;
        delay = 0.1f;
        reloadDelay = 2f;
        AmmoPerMagazine = 30;
        Damage = 5;
        errorRadius = 0.05f;
    }
}

[Serializable]
public class CopterData
{
    /// <summary>
    /// CareerJobs.SetUpEnemies matches this ID against an enemy entry's ID to pick which tuning
    /// that copter gets.
    /// </summary>
    public string ID = "copter_1";
    public CopterExtraData data = new CopterExtraData();
}
