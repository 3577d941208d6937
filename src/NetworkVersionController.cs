/*
 * NetworkVersionChecker has no members. OpponentCarAlphaEffect changes Target's referenceMaterial
 * while the loaded level is "TestLevel": it switches the shader from opaque to transparent when
 * Target comes within MaxDistance, and fades "_Alpha" with distance. It subscribes to
 * LevelChange.OnLevelWasLoaded in Start and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class NetworkVersionChecker : MonoBehaviour
{ 
}

public class OpponentCarAlphaEffect : MonoBehaviour
{

    public Shader OpaqueShader, TransparentShader;
    public Material referenceMaterial;
    public Transform Target;
    public float maxAlpha = 1, MinAlpha = 0.4f, MaxDistance = 3.3f, MinDistance = 2.5f;
    bool inGame;
    Transform myTransform;

    void Start()
    {
        LevelChange.OnLevelWasLoaded += OnLevelLoaded;
        myTransform = transform;
        // Called once right away so the in-game flag matches the current level without waiting for
        // the next load.
        OnLevelLoaded();
    }

    void OnDestroy()
    {
        LevelChange.OnLevelWasLoaded -= OnLevelLoaded;
    }

    void OnDisable()
    {
        // Restores full alpha on disable. The shader is left as it was.
        referenceMaterial.SetFloat("_Alpha", 1);
    }

    void Update()
    {
        if (inGame)
        {
            float dist = (Target.position - myTransform.position).magnitude;
            if (dist > MaxDistance)
            {
                referenceMaterial.shader = OpaqueShader;
            }
            else
            {
                referenceMaterial.shader = TransparentShader;
                // With the defaults, a distance of 2.9 gives (2.9-2.5)/(3.3-2.5)=0.5 and an alpha
                // of 0.7. A distance of 2.5 or less clamps to MinAlpha 0.4.
                float PowOf2 = Mathf.Clamp01((dist - MinDistance) / (MaxDistance - MinDistance));
                referenceMaterial.SetFloat("_Alpha", Mathf.Lerp(MinAlpha, maxAlpha, PowOf2));
            }
        }
        else
        {
            referenceMaterial.shader = OpaqueShader;
        }
    }

    void OnLevelLoaded()
    {
        if (LevelChange.loadedLevelName == "TestLevel")
        {
            inGame = true;
        }
        else
        {
            referenceMaterial.shader = OpaqueShader;
            inGame = false;
        }
    }
}
