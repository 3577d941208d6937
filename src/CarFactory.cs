using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the career cars from the scene's car lists: the player's car, enemy and escort cars with
/// their AI, siren and gunners, and the gunners the player seats in the garage.
/// </summary>
public class CarFactory : MonoBehaviour
{
    public CareerCarData[] CarDatas;
    public CareerEnemyCarData[] EnemyCarDatas;
    public CopterData[] CoptersData;
    public GameObject SosMotorPrefab;

    /// <summary>
    /// Scenes where the cars built here are dropped: back on the menus a new level builds its own.
    /// </summary>
    static readonly string[] CarsDestroyedInScenes = { "MainMenu", "CareerCopLevelSelector", "CareerWantedLevelSelector" };

    static CarFactory instance;

    public static CarFactory GetCarFactory()
    {
        if (instance == null)
            instance = FindObjectOfType<CarFactory>();
        return instance;
    }

    void Awake()
    {
        instance = this;
    }

    public GameObject CreatePlayerCar(CareerCarData data)
    {
        GameObject car = CreateCar(data);
        car.tag = "Player";
        return car;
    }

    /// <summary>
    /// A thief (the suspect of the police mode) flees with EvadeAI; a police car chases with
    /// DozdMoveMentAI and gets the siren; an escort guards with ScortAI.
    /// </summary>
    public GameObject CreateEnemyCar(CareerEnemyCarData data, bool isThief, bool isScort)
    {
        GameObject car = CreateCar(data);
        car.tag = isScort ? "Scort" : "Enemy";

        CarMove move = car.GetComponent<CarMove>();
        if (move != null)
        {
            move.maxSpeed = data.MaxSpeed;
            move.acceleration = data.Accleration;
            move.BrakeReduceSpeed = data.BrakeReduceSpeed;
        }

        DozdMoveMentAI ai = car.GetComponent<DozdMoveMentAI>();
        if (ai == null)
        {
            if (isScort)
                ai = car.AddComponent<ScortAI>();
            else if (isThief)
                ai = car.AddComponent<EvadeAI>();
            else
                ai = car.AddComponent<DozdMoveMentAI>();
        }
        ai.type = data.type;

        if (!isThief && data.Siren != null)
        {
            GameObject siren = Instantiate(data.Siren);
            siren.transform.SetParent(car.transform, false);
        }

        // Enemy gunners shoot at the player and at the player's backup cars.
        const string targets = "Player,SOS";
        if (data.CharacterFRResource != null && !string.IsNullOrEmpty(data.CharacterFRResource.name))
            AddCharacter(car, CharacterPlace.CharacterFR, targets, false, data.CharacterFRResource);
        if (data.CharacterRR_Resource != null)
            AddCharacter(car, CharacterPlace.CharacterRR, targets, false, data.CharacterRR_Resource);
        if (data.CharacterRL_Resource != null)
            AddCharacter(car, CharacterPlace.CharacterRL, targets, false, data.CharacterRL_Resource);
        return car;
    }

    /// <summary>
    /// Seats a gunner on the car at the child named after the place (the car root when there is
    /// none) and points its target finders at the comma-separated tags.
    /// </summary>
    public GameObject AddCharacter(GameObject car, CharacterPlace place, string targetTags, bool unique, GameObject characterPrefab)
    {
        Transform seat = car.transform.Find(place.ToString());
        GameObject character = Instantiate(characterPrefab);
        character.transform.SetParent(seat != null ? seat : car.transform, false);
        character.transform.localPosition = Vector3.zero;
        character.transform.localRotation = Quaternion.identity;

        TargetFinder[] finders = character.GetComponentsInChildren<TargetFinder>(true);
        for (int i = 0; i < finders.Length; i++)
        {
            finders[i].TargetTag = targetTags;
            finders[i].Unique = unique;
        }
        return character;
    }

    GameObject CreateCar(CareerCarData data)
    {
        GameObject prefab = data.Prefab != null ? data.Prefab : (GameObject)data.PrefabResource;
        GameObject car = Instantiate(prefab);
        car.transform.position = Vector3.zero;
        car.transform.rotation = Quaternion.identity;

        if (data.AttachBodyKit)
        {
            GameObject bodyKitPrefab = data.BodyKit != null ? data.BodyKit : (data.BodyKitResource != null && !string.IsNullOrEmpty(data.BodyKitResource.name) ? (GameObject)data.BodyKitResource : null);
            if (bodyKitPrefab != null)
            {
                Transform body = car.transform.Find("Body");
                GameObject bodyKit = Instantiate(bodyKitPrefab);
                bodyKit.transform.SetParent(body != null ? body : car.transform, false);
                bodyKit.name = "BodykitCAR";
            }
        }

        if (data.ModifyMaterial && data.mat != null)
        {
            data.mat.color = data.color;
            data.mat.mainTexture = data.Vinyl;
        }

        HealthShield shield = car.GetComponent<HealthShield>();
        if (shield == null)
            shield = car.AddComponent<HealthShield>();
        shield.ShieldValue = data.ShieldValue;

        // Built on the menus, the cars ride along to the garage and the race.
        DontDestroyMe keep = car.AddComponent<DontDestroyMe>();
        keep.DestroyInScenes = new List<string>(CarsDestroyedInScenes);
        return car;
    }
}
