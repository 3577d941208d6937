/*
 * On Awake, assigns the TakhteGaazLogo texture to the UITexture and calls MakePixelPerfect on it.
 */
using UnityEngine;

public class PackageNameLogoChanger : MonoBehaviour
{
    public UITexture LogoTexture;

    public Texture2D TopSpeedLogo;

    public Texture2D TakhteGaazLogo;
    // Use this for initialization
    void Awake()
    {
        LogoTexture.mainTexture = TakhteGaazLogo;
        LogoTexture.MakePixelPerfect();
    }
}
