using UnityEngine;

/// <summary>
/// Switches the main menu's panels and fills the world pages from Database at start.
/// </summary>
public class StateMachine_MainMenu : MonoBehaviour
{
    public GameObject homePanel;
    /// <summary>
    /// Every menu panel other than home; all are hidden when home is shown.
    /// </summary>
    public GameObject[] otherPanels;
    /// <summary>
    /// World pages in the same order as Database.worlds.
    /// </summary>
    public LevelContainer[] levelContainers;
    public AvailableItemManager availableItemManager;

    void Start()
    {
        for (int i = 0; i < levelContainers.Length; i++)
        {
            levelContainers[i]._World = Database.Instance.worlds[i];
            levelContainers[i].SetWorldProperties(i);
        }

        HomeButton_Action();
    }

    public void HomeButton_Action()
    {
        foreach (GameObject panel in otherPanels)
        {
            panel.SetActive(false);
        }
        homePanel.SetActive(true);

        availableItemManager.SetMainMenu();
    }
}
