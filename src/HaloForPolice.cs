/*
 * Pulses a police light's size and tint along a sine wave. It shows the light only in TestLevel
 * when the current career level is not a hostage level.
 */
using UnityEngine;

public class HaloForPolice : MonoBehaviour
{
    public float MinSize = 1;
    public float MaxSize = 4;

    public Color FirstColor;
    public Color SecondColor;

    public float speed = 2;

    public float CycleOffset;

    bool InGame, _enabled;
    void Awake()
    {
        name = "halo";
    }

    void Start()
    {
        // Calls the level-load handler once so the visibility rule also applies to the first
        // scene.
        OnLevelWasLoaded(0);
    }

    void Update()
    {
        if (!_enabled)
            return;

        // |sin| repeats every π/speed seconds, and t runs from 0 to 1. CycleOffset shifts the
        // phase; an offset of 0.5 puts two lights half a pulse apart.
        float t = Mathf.Abs(Mathf.Sin(Time.time * speed + Mathf.PI * CycleOffset));
        float newSize = t * (MaxSize - MinSize) + MinSize;
        Color lerEDcolor = Color.Lerp(FirstColor, SecondColor, t);

        transform.localScale = (Vector3.one) * newSize;

        // Unity's Renderer.material gives this renderer its own material instance, so each halo is
        // tinted separately.
        GetComponent<Renderer>().material.SetColor("_TintColor", lerEDcolor);
    }

    void OnLevelWasLoaded(int level)
    {
        _enabled = InGame = LevelChange.loadedLevelName == "TestLevel" && !GameManager.Instance.careerState.HostageLevel;
        GetComponent<Renderer>().enabled = _enabled;
    }
}
