/*
 * On each value change from a ScrollRect it logs the values and moves the content to 0.2 times its
 * current x, with a y of 1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SnapScrollSlider : MonoBehaviour
{
    ScrollRect scrollRect;

    float contentWidth;

    void Awake()
    {
        scrollRect = GetComponent<ScrollRect>();
    }       

    void Start()
    {
        contentWidth = scrollRect.content.anchorMax.x;
    }

    void Update()
    {
    }

    public void ValueChangedFromSlider(Vector2 _vector)
    {
        Debug.Log(_vector);

        Debug.Log(scrollRect.content.anchoredPosition);

        Debug.Log("contentWidth=" + contentWidth);

        // For example, an x of -500 becomes -100, so repeated calls pull the content toward 0.
        scrollRect.content.anchoredPosition = new Vector2(scrollRect.content.anchoredPosition.x * 0.2f, 1f);
    }
}
