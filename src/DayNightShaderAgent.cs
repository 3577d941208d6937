/*
 * Turns one 0–1 day/night value into scene lighting: shader globals, fog colour, sun colour,
 * intensity and pitch, skybox tint, reflection textures and ambient colour are all read from
 * curves or lerps at that value. Assigning DayNightLerp reapplies everything only when the value
 * actually changes. Awake installs the skybox and subscribes to quality changes; Start picks
 * quality-dependent ambient colours first, then applies the current value and the sun's fixed yaw.
 * Lens flare listeners receive the curve brightness through OnLensFlareBrightnessChange.
 */
using UnityEngine;
using System;

[ExecuteInEditMode]
public class DayNightShaderAgent : MonoBehaviour
{
    [Header("SkyBox Tint")]
    public Color SkyboxAColor = Color.white;
    public Color SkyboxBColor = Color.gray;
    [Header("Sun Color")]
    public AnimationCurve SunRedColorCurve;
    public AnimationCurve SunGreenColorCurve, SunBlueColorCurve;
    [Header("Sun Intensity")]
    public AnimationCurve SunIntensityCurve;
    [Header("Sun Rotation Range")]
    public float MinSunXRotation = 30;
    public float MaxSunXRotation = -20;
    public float SynRotationY = 50;
    [Header("Skybox material")]
    public Material SkyboxMaterial;
    [Header("Fog")]
    public AnimationCurve FogRedColorCurve;
    public AnimationCurve FogGreenColorCurve, FogBlueColorCurve;
    [Header("Lens flare brightness")]
    public AnimationCurve LensFlareCurve;
    [Header("Ambient Colors")]
    public Color BadQualityAmbientColorA;
    public Color BadQualityAmbientColorB;
    public Color GoodQualityAmbientColorA;
    public Color GoodQualityAmbientColorB;
    public AnimationCurve ambientCurve;

    /// <summary>
    /// Starts as an empty handler so invoking it works with no subscribers.
    /// </summary>
    public System.Action<float> OnLensFlareBrightnessChange = (float a) => { };

    Light sun;
    const int REFLECTION_SIZE = 1024;
    LensFlare[] flares;
    float sunIntensityMultiplier = 1;

    /// <summary>
    /// Inspector edits write this field directly and bypass the setter, so they show up only at
    /// Start or the next changed assignment.
    /// </summary>
    [Range(0, 1)]
    [SerializeField]
    float dayNightLerp;
    Color ambientA;
    Color ambientB;

    public static DayNightShaderAgent Instance { get; private set; }

    public float DayNightLerp
    {
        get { return dayNightLerp; }
        set
        {
            // Exact float comparison: assigning the same value again skips all the work.
            if (dayNightLerp != value)
            {
                dayNightLerp = value;
                ChangeDayNightLerpValue();
            }
        }
    }

    void Awake()
    {
        // The most recently awakened agent becomes Instance.
        Instance = this;
        RenderSettings.skybox = SkyboxMaterial;
        GameSettings.Instance.OnQualitySettingsChanged += SetQualityRelatedParams;
    }

    public void OnDestroy()
    {
        GameSettings.Instance.OnQualitySettingsChanged -= SetQualityRelatedParams;
    }

    void Start()
    {
        SetQualityRelatedParams();
        ChangeDayNightLerpValue();
        SetSunYRotation();
    }

    void ChangeDayNightLerpValue()
    {
        // Update shader globals
        Shader.SetGlobalFloat("_DayNightSlider", DayNightLerp);
        RenderSettings.fogColor = new Color(FogRedColorCurve.Evaluate(DayNightLerp), FogGreenColorCurve.Evaluate(DayNightLerp), FogBlueColorCurve.Evaluate(DayNightLerp));
        if (OnLensFlareBrightnessChange != null)
            OnLensFlareBrightnessChange(LensFlareCurve.Evaluate(DayNightLerp));
        // The sun is looked up lazily; without a directional light the method returns here, so
        // skybox tint, reflection maps and ambient are also left unchanged.
        if (sun == null) FindMainLight();
        if (sun == null)
        {
            Debug.LogWarning("There is no directional light in scene");
            return;
        }
        sun.color = new Color(SunRedColorCurve.Evaluate(DayNightLerp), SunGreenColorCurve.Evaluate(DayNightLerp), SunBlueColorCurve.Evaluate(DayNightLerp));
        sun.intensity = SunIntensityCurve.Evaluate(dayNightLerp) * sunIntensityMultiplier;
        Shader.SetGlobalVector("_SunColor", sun.color);
        // Keeps the current yaw and roll and replaces only the pitch.
        Vector3 euluer = sun.transform.eulerAngles;
        euluer.x = Mathf.Lerp(MinSunXRotation, MaxSunXRotation, DayNightLerp);
        sun.transform.rotation = Quaternion.Euler(euluer);
        // Update skybox
        if (SkyboxMaterial != null)
        {
            SkyboxMaterial.SetColor("_Tint", Color.Lerp(SkyboxAColor, SkyboxBColor, DayNightLerp));
        }

        SetGlobalReflectionMap();
        UpdateAmbient();
    }

    void SetGlobalReflectionMap()
    {
        if (SkyboxMaterial == null) return;
        // Both skybox textures are published as globals, presumably blended by shaders using
        // _DayNightSlider.
        Texture day = SkyboxMaterial.GetTexture("_Tex");
        Texture night = SkyboxMaterial.GetTexture("_TexNight");
        Shader.SetGlobalTexture("_GlobalReflectTextureDay", day);
        Shader.SetGlobalTexture("_GlobalReflectTextureNight", night);
    }

    void FindMainLight()
    {
        var allLights = FindObjectsOfType<Light>();
        // Takes the first directional light the search returns.
        sun = Array.Find(allLights, p => p.type == LightType.Directional);
    }

    void UpdateAmbient()
    {
        float lerp = ambientCurve.Evaluate(DayNightLerp);
        // ambientA and ambientB stay at their default colour until SetQualityRelatedParams runs in
        // Start or after a quality change.
        RenderSettings.ambientLight = Color.Lerp(ambientA, ambientB, lerp);
    }

    void SetSunYRotation()
    {
        if (sun != null)
        {
            var euler = sun.transform.eulerAngles;
            euler.y = SynRotationY;
            sun.transform.eulerAngles = euler;
        }
    }

    void SetQualityRelatedParams()
    {
        // The enum's zero value selects the bad-quality ambient pair; any other quality selects
        // the good-quality pair.
        if (GameSettings.Instance.data.qulityType == default(QualityType))
        {
            ambientA = BadQualityAmbientColorA;
            ambientB = BadQualityAmbientColorB;
            sunIntensityMultiplier = 1;
        }
        else
        {
            ambientA = GoodQualityAmbientColorA;
            ambientB = GoodQualityAmbientColorB;
            sunIntensityMultiplier = 1;
        }
    }
}
