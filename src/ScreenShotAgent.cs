/*
 * Renders icon screenshots of a car's customization options into asset folders. Capture starts a
 * coroutine that freezes time, adds a temporary camera and runs four passes: body kits, vinyls,
 * rims and spoilers. Each pass places the camera on a sphere around a point of the car, rebuilds
 * the car through the scene's ClassicGarageMenu for every option index and writes one PNG per
 * index. Between passes the option fields of data.userCarData are set back to a base setup, so
 * each pass changes only its own option. At the end the camera is destroyed, the time scale
 * restored and OnComplete invoked.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public class ScreenShotAgent : MonoBehaviour {
    /// <summary>
    /// Spherical camera placement: radius is the distance, theta the angle around the vertical
    /// axis, phie the angle down from straight up, both in degrees.
    /// </summary>
    struct CamTransformInfo
    {
        public float radius;
        public float theta;
        public float phie;
    }
    /// <summary>
    /// Shrinks the x and y offsets of the camera position; z keeps the full radius.
    /// </summary>
    private const float xScale = 0.7f;
    /// <summary>
    /// Returns at once; OnComplete runs only after all four passes finish, many frames later.
    /// </summary>
    public void Capture(CarData data,Action OnComplete)
    {
        StartCoroutine(Capturing(data, OnComplete));
    }
    private IEnumerator Capturing(CarData data, Action OnComplete)
    {
        GameObject Car = CreateCar(data);
        GameObject CameraObj = new GameObject("ShotCamera");
        Camera cam=CameraObj.AddComponent<Camera>();

        cam.backgroundColor = Color.black;
        cam.clearFlags = CameraClearFlags.SolidColor;
        // A mask of 1 renders only layer 0.
        cam.cullingMask = 1;
        cam.fieldOfView = 29;
        cam.depth = 10;
        // The old time scale is kept so it can be restored at the end; WaitForEndOfFrame still
        // resumes every frame while the scale is 0.
        float originalTime = Time.timeScale;
        Time.timeScale = 0;
        // A relative path, resolved against the process working directory.
        string BasePath = "Assets/GUI/Textures/";
        data.userCarData.VinlyIndex = -1;
        data.userCarData.Color = -1;
        data.userCarData.RimIndex = 0;
        data.userCarData.SpoilerIndex = -1;
        // The centre comes from the car built at the start, before the loop rebuilds it; it is
        // pushed forward along world z by 80% of the half-length, e.g. 1.6 for extents.z of 2.
        Vector3 Center = Car.GetComponent<Collider>().bounds.center + Vector3.forward * Car.GetComponent<Collider>().bounds.extents.z * 0.8f;
        SetCamTransform(CameraObj.transform, new CamTransformInfo() { radius = 3.6f, phie = 85, theta = 128.8f },Center);
        for (int i = 0; i < data.SupportedBodyKit.Count; i++)
        {
            data.userCarData.BodyKitIndex = i;
            // Car is replaced by each new build, so later passes measure the last car built here.
            Car = CreateCar(data);
            string path =BasePath+ "Bodykit icons/" + data.CarBrandName + "-" + data.CarModelName + "/";
            Directory.CreateDirectory(path);
            path = path + "BodyKit" + i + ".png";
            // Deleting first keeps the File.Exists wait below meaningful; an old file would
            // otherwise end the wait at once.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            // Waiting one frame lets the newly built car render before the capture is taken.
            yield return new WaitForEndOfFrame();
            ScreenCapture.CaptureScreenshot(path);
            // The screenshot is written asynchronously, so this polls once per frame until the
            // file appears; if it never appears, the coroutine never goes on.
            while (!File.Exists(path))
            {
                yield return new WaitForEndOfFrame();
            }
        }
        // Back to the base setup, so vinyl icons show the base body kit.
        data.userCarData.Color = -1;
        data.userCarData.RimIndex = 0;
        data.userCarData.BodyKitIndex = 0;
        data.userCarData.VinlyIndex = -1;
        data.userCarData.SpoilerIndex = -1;

        // Vinyls are shot from farther out, aimed at the plain collider centre.
        Center = Car.GetComponent<Collider>().bounds.center;
        SetCamTransform(CameraObj.transform, new CamTransformInfo() { radius =  7.5f, phie = 73, theta =130}, Center);
        for (int i = 0; i < data.SupportedVinlys.Count; i++)
        {
            data.userCarData.VinlyIndex = i;
            Car = CreateCar(data);
            string path = BasePath + "Vinyles/" + data.CarBrandName + "-" + data.CarModelName + "/";
            Directory.CreateDirectory(path);
            path = path + "VinylThumb"+i+".png";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            yield return new WaitForEndOfFrame();
            ScreenCapture.CaptureScreenshot(path);
            while (!File.Exists(path))
            {
                yield return new WaitForEndOfFrame();
            }
        }
        data.userCarData.Color = -1;
        data.userCarData.RimIndex = 0;
        data.userCarData.BodyKitIndex = 0;
        data.userCarData.VinlyIndex = -1;
        data.userCarData.SpoilerIndex = -1;

        // Rims are framed on the "ringFL" child of the last built car; its position is read once,
        // and a missing child makes Find return null, which throws when its position is read.
        Transform t = Car.transform.Find("ringFL");
        SetCamTransform(CameraObj.transform, new CamTransformInfo() { radius = 2f, phie = 100, theta = 170 },t);
        for (int i = 0; i < data.SupportedRims.Count; i++)
        {
            data.userCarData.RimIndex = i;
            Car = CreateCar(data);
            string path = BasePath + "Rims/" + data.CarBrandName + "-" + data.CarModelName + "/";
            Directory.CreateDirectory(path);
            path = path + "RimsIcon" + i + ".png";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            yield return new WaitForEndOfFrame();
            ScreenCapture.CaptureScreenshot(path);
            while (!File.Exists(path))
            {
                yield return new WaitForEndOfFrame();
            }
        }
        data.userCarData.Color = -1;
        data.userCarData.RimIndex = 0;
        data.userCarData.BodyKitIndex = 0;
        data.userCarData.VinlyIndex = -1;
        data.userCarData.SpoilerIndex = -1;

        // Aim point for spoilers: the centre moved back along z to 0.4 short of the rear, then up
        // by 80% of the half-height, e.g. 1.6 back and 0.48 up for extents z 2 and y 0.6.
        Vector3 LookPos = Car.GetComponent<Collider>().bounds.center - Vector3.forward * (Car.GetComponent<Collider>().bounds.extents.z-0.4f);
        LookPos = LookPos + Vector3.up * Car.GetComponent<Collider>().bounds.extents.y * 0.8f;
        SetCamTransform(CameraObj.transform, new CamTransformInfo() { radius = 3.5f, phie = 73, theta = 165.5f},LookPos);
        for (int i = 0; i < data.SupportedSpoilers.Count; i++)
        {
            data.userCarData.SpoilerIndex = i;
            Car = CreateCar(data);
            string path = BasePath + "Spoliler/" + data.CarBrandName + "-" + data.CarModelName + "/";
            Directory.CreateDirectory(path);
            path = path + "SpoilerIcon" + i + ".png";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            yield return new WaitForEndOfFrame();
            ScreenCapture.CaptureScreenshot(path);
            while (!File.Exists(path))
            {
                yield return new WaitForEndOfFrame();
            }
        }
        data.userCarData.Color = -1;
        data.userCarData.RimIndex = 0;
        data.userCarData.BodyKitIndex = 0;
        data.userCarData.VinlyIndex = -1;
        data.userCarData.SpoilerIndex = -1;
        // Cleanup comes last, after the final capture has been written.
        Destroy(CameraObj);
        Time.timeScale = originalTime;
        OnComplete();
    }
    
    private GameObject CreateCar(CarData data)
    {
        // ClassicGarageMenu is looked up twice per build; a scene without one gives null and the
        // call throws.
        return UnityEngine.Object.FindObjectOfType<ClassicGarageMenu>().CreateFullCar(data, data.userCarData, false, UnityEngine.Object.FindObjectOfType<ClassicGarageMenu>().BodyMaterial,true);
    }
    /// <summary>
    /// Example for the rim pass (radius 2, theta 170, phie 100): x = 1.4 * (-0.985 * 0.985) ≈
    /// -1.36, y = 1.4 * (-0.174) ≈ -0.24, z = 2 * 0.174 * 0.985 ≈ 0.34, all added to the target
    /// position.
    /// </summary>
    private void SetCamTransform(Transform cam,CamTransformInfo info,Transform Target)
    {
        Vector3 camPos = Vector3.zero;
        camPos.x = info.radius * xScale * (Mathf.Cos(info.theta * Mathf.Deg2Rad) * Mathf.Sin(info.phie * Mathf.Deg2Rad)) + Target.position.x;
        camPos.y = info.radius * xScale * (Mathf.Cos(info.phie * Mathf.Deg2Rad)) + Target.position.y;
        camPos.z = info.radius * (Mathf.Sin(info.theta * Mathf.Deg2Rad) * Mathf.Sin(info.phie * Mathf.Deg2Rad)) + Target.position.z;
        cam.position = camPos;

        cam.LookAt(Target);
    }
    /// <summary>
    /// Same placement as the Transform overload, aimed at a fixed point.
    /// </summary>
    private void SetCamTransform(Transform cam, CamTransformInfo info, Vector3 Target)
    {
        Vector3 camPos = Vector3.zero;
        camPos.x = info.radius * xScale * (Mathf.Cos(info.theta * Mathf.Deg2Rad) * Mathf.Sin(info.phie * Mathf.Deg2Rad)) + Target.x;
        camPos.y = info.radius * xScale * (Mathf.Cos(info.phie * Mathf.Deg2Rad)) + Target.y;
        camPos.z = info.radius * (Mathf.Sin(info.theta * Mathf.Deg2Rad) * Mathf.Sin(info.phie * Mathf.Deg2Rad)) + Target.z;
        cam.position = camPos;

        cam.LookAt(Target);
    }
}
