using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Screen flash of the nuke: nukeEffectAmount is set to 1 by the nuke, fades back to 0, and is the
/// flash image's alpha.
/// </summary>
public class CameraEffectsManager : MonoBehaviour
{
    public static float nukeEffectAmount;
    public Image flashImage;
    public float fadeSpeed = 1f;

    void Update()
    {
        nukeEffectAmount = Mathf.Max(0f, nukeEffectAmount - Time.deltaTime * fadeSpeed);
        Color color = flashImage.color;
        color.a = nukeEffectAmount;
        flashImage.color = color;
    }
}
