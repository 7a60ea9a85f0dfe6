using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The reward popup over a dead enemy; it turns itself off showTime seconds after it is enabled.
/// </summary>
public class MoneyShower : MonoBehaviour
{
    public Text moneyText;
    public GameObject gemIcon;
    public float showTime = 1f;

    void OnEnable()
    {
        gemIcon.SetActive(false);
        transform.localScale = Vector3.one;
        Invoke("Hide", showTime);
    }

    void OnDisable()
    {
        // A pooled popup is reused, so a pending Hide must not cut its next show short.
        CancelInvoke();
    }

    void Hide()
    {
        gameObject.SetActive(false);
    }

    public void ShowGemIcon()
    {
        gemIcon.SetActive(true);
    }

    public void Grow()
    {
        transform.localScale = Vector3.one * 1.5f;
    }
}
