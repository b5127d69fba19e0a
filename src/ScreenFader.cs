using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Covers the screen with fadeImage before a scene changes.
/// </summary>
public class ScreenFader : MonoBehaviour
{
    public static ScreenFader instance;

    public Image fadeImage;
    public float FadingSpeed = 1f;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Fades the cover image to the given alpha over FadingSpeed seconds.
    /// </summary>
    public void sceneLoaded(int alpha)
    {
        Color c = fadeImage.color;
        fadeImage.DOColor(new Color(c.r, c.g, c.b, alpha), FadingSpeed);
    }
}
