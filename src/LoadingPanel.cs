using UnityEngine;

/// <summary>
/// Loading window (Prefabs/LoadingUI). A hint shown while loading is kept so the loaded level's
/// story panel can show it again.
/// </summary>
public class LoadingPanel : MonoBehaviour
{
    public static bool loadingPanelResumes;
    public static string TextToShow;
    public static Texture TextureToShow;

    public UILabel HintLabel;
    public UITexture HintTexture;

    public void ShowTextInLoading(AsyncOperation op, string text, Texture texture)
    {
        HintLabel.text = text;
        HintTexture.mainTexture = texture;
        TextToShow = text;
        TextureToShow = texture;
        loadingPanelResumes = true;
    }
}
