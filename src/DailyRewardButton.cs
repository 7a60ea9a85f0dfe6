/*
 * Configures one day cell of a daily reward list. SetButtonProperties shows the prize amount and
 * currency icon, a day label, and the panel and clickability that match the cell's state. Prize,
 * dayNum and state must all be set before SetButtonProperties is called, since it reads all three.
 */
using AdvancedInspector;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardButton : MonoBehaviour
{
    public Text dayText;
    public int dayNum;
    public DailyRewardState state;

    [Space]
    [HideInInspector]
    public Button button;
    WheelOfFortunePrize prize;
    public WheelOfFortunePrize Prize
    {
        set
        {
            prize = value;
        }
    }
    public int index;

    public Text prizeAmountText;
    public Image currencyIcon;

    public DailyRewardStatePanelsDict dailyRewardStatePanelsDict;

    void CloseAllStates()
    {
        foreach (GameObject panel in dailyRewardStatePanelsDict.Values)
        {
            panel.SetActive(false);
        }
    }

    public void SetButtonProperties()
    {
        button = GetComponent<Button>();
        currencyIcon.sprite = GameConstants.instance.currencyIconDict[prize.currency];
        prizeAmountText.text = string.Format("{0:#,0}", prize.prize);

        // dayNum is zero-based, so 0 is shown as DAY 1, while -1 labels the cell TODAY.
        if (dayNum != -1)
        {
            dayText.text = "DAY " + (dayNum + 1).ToString();
        }
        else
        {
            dayText.text = "TODAY";
        }

        // Every state panel is hidden first so that only the current state's panel ends up
        // visible; Inactive shows no panel and, like ClaimedBack, cannot be clicked.
        CloseAllStates();
        switch (state)
        {
            case DailyRewardState.Active:
                button.interactable = true;
                dailyRewardStatePanelsDict[state].SetActive(true);
                break;
            case DailyRewardState.ClaimedBack:
                dailyRewardStatePanelsDict[state].SetActive(true);
                button.interactable = false;
                break;
            case DailyRewardState.WantMore:
                dailyRewardStatePanelsDict[state].SetActive(true);
                button.interactable = true;
                break;
            case DailyRewardState.Inactive:
                button.interactable = false;
                break;
        }
    }


    /// <summary>
    /// Concrete subclass of the generic UDictionary, giving the state-to-panel map a non-generic
    /// type that can be marked serializable.
    /// </summary>
    [System.Serializable]
    public class DailyRewardStatePanelsDict : UDictionary<DailyRewardState, GameObject>
    {
    }

}
