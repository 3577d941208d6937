/*
 * CreateFullCar instantiates the car prefab and paints its body material with a vinyl or a colour.
 * It then adds the chosen body kit, which in turn places rims and brake disks at the kit's wheel
 * dummies, and the spoiler. Finally it removes region-hidden objects and sets rigidbody
 * extrapolation. Part choices are UserCarData indices into CarData's supported lists; VinlyIndex
 * and SpoilerIndex are rewritten to -1 when out of range or not allowed. Both overloads can give
 * the car its own copy of the body material and repoint renderers that use the original to it.
 * Order matters: rims need the kit's dummies, and the spoiler checks the kit's acceptSpoiler.
 */
using UnityEngine;

/// <summary>
/// Builds car objects with their body kit, spoiler, rims and brake disks
/// </summary>
public static class ClassicCarFactory
{
    /// <summary>
    /// All three arrays use the order FL, FR, RL, RR, so index i names the same wheel in each.
    /// </summary>
    private static readonly string[] RimNames = { "ringFL", "ringFR", "ringRL", "ringRR" };
    private static readonly string[] DiskNames = { "diskFL", "diskFR", "diskRL", "diskRR" };
    private static readonly string[] WheelDummyNames = { "RimsDummyFL", "RimsDummyFR", "RimsDummyRL", "RimsDummyRR" };

    public static GameObject CreateFullCar(CarData data, UserCarData userData, bool DuplicateMaterial = false, Material BodyMaterial = null, bool ForceFirstColor = false, Shader overridingShader = null)
    {
        // Without DuplicateMaterial, the caller's material is painted directly, which changes
        // every object that shares it.
        Material usedMaterial = BodyMaterial;
        if (DuplicateMaterial)
        {
            usedMaterial = new Material(BodyMaterial);
            if (overridingShader != null)
            {
                usedMaterial.shader = overridingShader;
            }
        }

        // The car is painted before the parts exist, but the colour lives on the material, so
        // parts using it show the same paint.
        GameObject car = CreateCarMainObject(data, userData, usedMaterial, ForceFirstColor);
        CreateBodykit(data, userData, car);
        CreateSpoiler(data, userData, car);
        DestroyInternationalObjects(car.transform);

        if (DuplicateMaterial)
        {
            // This runs after the body kit and spoiler are added, so their renderers that use
            // BodyMaterial are also switched to the copy.
            ChangeCarSharedMaterial(car, BodyMaterial, usedMaterial);
        }

        Rigidbody body = car.GetComponent<Rigidbody>();
        if (body)
        {
            body.interpolation = RigidbodyInterpolation.Extrapolate;
        }

        car.AddComponent<StackTraceHolder>().stackTrace = System.Environment.StackTrace;
        return car;
    }

    /// <summary>
    /// This overload always copies the material, never forces the first colour, and hands the copy
    /// back through copiedMaterial.
    /// </summary>
    public static GameObject CreateFullCar(CarData data, UserCarData userData, Material BodyMaterial, out Material copiedMaterial, Shader overridingShader = null)
    {
        Material usedMaterial = new Material(BodyMaterial);
        if (overridingShader != null)
        {
            usedMaterial.shader = overridingShader;
        }

        GameObject car = CreateCarMainObject(data, userData, usedMaterial, false);
        CreateBodykit(data, userData, car);
        CreateSpoiler(data, userData, car);
        DestroyInternationalObjects(car.transform);
        ChangeCarSharedMaterial(car, BodyMaterial, usedMaterial);

        Rigidbody body = car.GetComponent<Rigidbody>();
        if (body)
        {
            body.interpolation = RigidbodyInterpolation.Extrapolate;
        }

        copiedMaterial = usedMaterial;
        car.AddComponent<StackTraceHolder>().stackTrace = System.Environment.StackTrace;
        return car;
    }

    /// <summary>
    /// Removes objects marked to be hidden in the international region
    /// </summary>
    private static void DestroyInternationalObjects(Transform parent)
    {
        // Outside the International region this returns at once and nothing is removed.
        if (CarsDataCollection.Region != ZenvoTor.Region.International)
        {
            return;
        }

        // The walk goes backwards because a matching child is detached during recursion, which
        // lowers childCount; walking back keeps the remaining indices valid. The name match is
        // case-insensitive.
        for (int i = parent.childCount - 1; i >= 0; i--)
        {
            DestroyInternationalObjects(parent.GetChild(i));
        }

        if (parent.name.ToLower().Contains("hideinternational"))
        {
            // Object.Destroy takes effect only later in the frame. Detaching first removes the
            // object from the hierarchy at once, so later Find calls in the same build do not hit
            // it.
            parent.parent = null;
            Object.Destroy(parent.gameObject);
        }
    }

    private static GameObject CreateCarMainObject(CarData data, UserCarData userData, Material BodyMaterial, bool ForceFirstColor = false)
    {
        GameObject car = Object.Instantiate<GameObject>(data.MainObjectPrefab.Load());
        car.GetComponent<CarMove>().classicItems = userData.ClassicItems;

        // For example, with 3 vinyls a stored index of 3 becomes -1 and the car gets its plain
        // colour. The reset is written back into userData.
        if (userData.VinlyIndex >= data.SupportedVinlys.Count)
        {
            userData.VinlyIndex = -1;
        }

        if (userData.VinlyIndex != -1)
        {
            if (!ForceFirstColor)
            {
                // The old texture is cleared so it does not show while the async load runs. The
                // callback sets the new texture only if, at that time, the material still exists
                // (Unity's null check also catches destroyed objects) and VinlyIndex is still not
                // -1.
                BodyMaterial.mainTexture = null;
                data.SupportedVinlys[userData.VinlyIndex].GetUseTextureAsync(tex =>
                {
                    if (BodyMaterial != null && data != null && userData.VinlyIndex != -1)
                    {
                        BodyMaterial.mainTexture = tex;
                    }
                });
            }
            else
            {
                // With ForceFirstColor the vinyl is loaded synchronously, so the texture is
                // already set when the car is returned.
                BodyMaterial.mainTexture = data.SupportedVinlys[userData.VinlyIndex].GetUseTexture();
            }
            BodyMaterial.color = Color.white;
        }
        else
        {
            BodyMaterial.mainTexture = null;
            if (ForceFirstColor)
            {
                BodyMaterial.color = data.Colors[0];
            }
            else
            {
                // The saved colour is an int, turned into a Color by MathHelper.IntToColor.
                BodyMaterial.color = MathHelper.IntToColor(userData.Color);
            }
        }

        // The car starts at the origin with no rotation and unit scale, and its rigidbody is put
        // to sleep.
        car.transform.position = Vector3.zero;
        car.transform.rotation = Quaternion.identity;
        car.transform.localScale = Vector3.one;
        car.GetComponent<Rigidbody>().Sleep();
        return car;
    }

    public static GameObject CreateBodykit(CarData data, UserCarData userData, GameObject CurrentCarObject)
    {
        Transform carBody = CurrentCarObject.transform.Find("Body");
        // Old and new kits share the fixed name "BodykitCAR", so calling this again replaces the
        // current kit.
        Transform oldBodykit = carBody.Find("BodykitCAR");
        if (oldBodykit != null)
        {
            Object.Destroy(oldBodykit.gameObject);
        }

        // BodyKitIndex is used as given and must be a valid index into SupportedBodyKit.
        GameObject bodykit = Object.Instantiate<GameObject>((GameObject)data.SupportedBodyKit[userData.BodyKitIndex].Prefab);
        bodykit.transform.parent = carBody;
        bodykit.transform.localPosition = Vector3.zero;
        bodykit.transform.localRotation = Quaternion.identity;
        bodykit.name = "BodykitCAR";
        DestroyInternationalObjects(bodykit.transform);

        CreateRims(data, userData, CurrentCarObject, bodykit);
        // The suspension setting travels with the body kit build, so a kit swap also reapplies it.
        CurrentCarObject.GetComponent<CarMotionVisualEffect>().SuspensionDistancePersent = userData.SuspensionDistancePercent;
        return bodykit;
    }

    public static GameObject CreateSpoiler(CarData data, UserCarData userData, GameObject CurrentCarObject)
    {
        Transform carBody = CurrentCarObject.transform.Find("Body");
        Transform oldSpoiler = carBody.Find("spoilerCAR");
        if (oldSpoiler != null)
        {
            Object.Destroy(oldSpoiler.gameObject);
        }

        // When the kit rejects spoilers, the saved SpoilerIndex is reset to -1. For example, a
        // stored spoiler 2 on such a kit becomes -1 and stays lost after switching back.
        if (!data.SupportedBodyKit[userData.BodyKitIndex].acceptSpoiler)
        {
            userData.SpoilerIndex = -1;
        }

        if (userData.SpoilerIndex == -1)
        {
            return null;
        }

        GameObject spoiler = Object.Instantiate<GameObject>((GameObject)data.SupportedSpoilers[userData.SpoilerIndex].Prefab);
        spoiler.transform.parent = CurrentCarObject.transform.Find("Body");
        // Only the position comes from SpoilerDummy, in world space; the rotation is set locally
        // to identity.
        spoiler.transform.position = spoiler.transform.parent.Find("SpoilerDummy").position;
        spoiler.transform.localRotation = Quaternion.identity;
        spoiler.name = "spoilerCAR";
        return spoiler;
    }

    public static void CreateRims(CarData data, UserCarData userData, GameObject CurrentCarObject, GameObject CurrentBodykitObject)
    {
        GameObject[] rims = new GameObject[4];
        WheelsRotator rotator = CurrentCarObject.GetComponent<WheelsRotator>();
        // The rotator's list is emptied and then refilled with the four new rims in FL, FR, RL, RR
        // order.
        rotator.wheels.Clear();

        DestroyChildren(CurrentCarObject, RimNames);

        DynamicGameObject rimPrefab = data.SupportedRims[userData.RimIndex].Prefab;
        for (int i = 0; i < rims.Length; i++)
        {
            rims[i] = Object.Instantiate<GameObject>((GameObject)rimPrefab);
            rims[i].transform.parent = CurrentCarObject.transform;
            // Rim positions come from the body kit's dummies, so each kit sets its own wheel
            // placement.
            rims[i].transform.position = CurrentBodykitObject.transform.Find(WheelDummyNames[i]).position;
            // left side rims are turned to face outwards
            if (i == 0 || i == 2)
            {
                rims[i].transform.eulerAngles = new Vector3(0f, 180f, 0f);
            }
            rims[i].name = RimNames[i];
        }

        for (int i = 0; i < rims.Length; i++)
        {
            rotator.wheels.Add(rims[i].transform);
        }

        // Brake disks are rebuilt whenever rims are, at the same dummy positions.
        CreateDisks(data, CurrentCarObject, CurrentBodykitObject);
    }

    public static void CreateDisks(CarData data, GameObject CurrentCarObject, GameObject CurrentBodykitObject)
    {
        GameObject[] disks = new GameObject[4];

        DestroyChildren(CurrentCarObject, DiskNames);

        // With no disk prefab, the old disks are still removed and no new ones are made.
        if (data.BrakeDiskPrefab != null)
        {
            // Local angles per wheel, in the same FL, FR, RL, RR order as DiskNames.
            Vector3[] diskAngles =
            {
                new Vector3(0f, 0f, 180f),
                new Vector3(180f, 180f, 180f),
                new Vector3(0f, 180f, 0f),
                new Vector3(180f, 0f, 0f)
            };

            GameObject diskPrefab = data.BrakeDiskPrefab;
            for (int i = 0; i < disks.Length; i++)
            {
                disks[i] = Object.Instantiate<GameObject>(diskPrefab);
                disks[i].transform.parent = CurrentCarObject.transform;
                disks[i].transform.position = CurrentBodykitObject.transform.Find(WheelDummyNames[i]).position;
                disks[i].transform.localEulerAngles = diskAngles[i];
                disks[i].name = DiskNames[i];
            }
        }
    }

    private static void DestroyChildren(GameObject CurrentCarObject, string[] names)
    {
        foreach (string childName in names)
        {
            // Transform.Find with a plain name searches only the direct children of the car root.
            Transform child = CurrentCarObject.transform.Find(childName);
            if (child != null)
            {
                // DestroyImmediate removes the old part at once, so new parts given the same names
                // are the only matches for later Find calls.
                Object.DestroyImmediate(child.gameObject);
            }
        }
    }

    private static void ChangeCarSharedMaterial(GameObject Car, Material FromMat, Material TargetMat)
    {
        Renderer[] renderers = Car.GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            // sharedMaterial is a renderer's first material, compared by reference; other material
            // slots are not changed.
            if (renderers[i].sharedMaterial == FromMat)
            {
                renderers[i].sharedMaterial = TargetMat;
            }
        }
    }
}
