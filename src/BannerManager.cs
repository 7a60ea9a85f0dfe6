/*
 * Waits for the end of the first frame so layout has sized the rects, then stores the parent
 * canvas height and the main panel height in statics for other code.
 */
using System.Collections;
using UnityEngine;

public class BannerManager : MonoBehaviour
{
    RectTransform gameCanvasRectTransform;
    public RectTransform mainPanelRectTransform;

    static float totalScreenHeight;
    public static float TotalScreenHeight { get { return totalScreenHeight; } }

    static float playableScreenHeight;
    public static float PlayableScreenHeight { get { return playableScreenHeight; } }

    void Awake()
    {
        // The parent object must carry a RectTransform.
        gameCanvasRectTransform = transform.parent.GetComponent<RectTransform>();
    }

    IEnumerator Start()
    {
        yield return new WaitForEndOfFrame();

        totalScreenHeight = gameCanvasRectTransform.sizeDelta.y;
        playableScreenHeight = mainPanelRectTransform.sizeDelta.y;
    }
}
