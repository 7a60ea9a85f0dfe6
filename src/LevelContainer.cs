/*
 * Fills one world page. Awake finds the level buttons, the endless-level button and the top-menu
 * star counter by hierarchy path, and hides every level button. SetWorldProperties must run after
 * _World is assigned. It shows the banner and name, then goes through each level: the endless
 * level gets the total stars on the endless button, and every other level shows its grid button
 * with the stars saved in GameProgress. Along the way it unlocks the next playable level, and it
 * saves progress once at the end.
 */
using UnityEngine.UI;
using UnityEngine;

public class LevelContainer : MonoBehaviour
{
    [SerializeField] private LevelButton[] levelButtons;
    EndlessLevelButton endlessLevelButton;
    public Image banner;
    public Text worldName;
    private World_SO _world;
    TopMenuStarManager topMenuStarManager;

    public World_SO _World { get => _world; set => _world = value; }

    private void Awake()
    {
        levelButtons = transform.Find("World Page/Level Grid Panel").GetComponentsInChildren<LevelButton>();
        endlessLevelButton = transform.Find("World Page/Endless Level Button").GetComponent<EndlessLevelButton>();
        topMenuStarManager = transform.root.Find("Main Panel/Score Panel/Top Panel/Star Panel").GetComponent<TopMenuStarManager>();

        foreach (LevelButton levelButton in levelButtons)
        {
            levelButton.gameObject.SetActive(false);
        }
    }

    public void SetWorldProperties(int worldIndex)
    {
        banner.sprite = _world.banner;
        worldName.text = _world.name;

        bool reachedEarnedStar = false;

        for (int i = 0; i < _world.levels.Count; i++)
        {
            if (_world.levels[i].isLevelEndless == true) // if this is the end level
            {
                endlessLevelButton.TotalStarsEarned = topMenuStarManager.TotalEarnedStars;
                endlessLevelButton.SetLevelButtonProperties(worldIndex, i);
            }
            else // if its not the last button
            {
                int starsEarnedInThisLevel = GameProgress.instance.AllData.worlds.list[worldIndex].levels[i].starsEarned;
                int starsInPreviousMap = 0;

                if (i > 0)
                {
                    starsInPreviousMap = GameProgress.instance.AllData.worlds.list[worldIndex].levels[i - 1].starsEarned;
                }

                // A stored -1 means locked. The first locked level whose predecessor has stars is
                // unlocked with 0, and that value is written back, so stars [3, 1, -1, -1] become
                // [3, 1, 0, -1]. Level 0 is never unlocked here, because its predecessor count
                // stays 0.
                if (reachedEarnedStar == false && starsEarnedInThisLevel == -1 && starsInPreviousMap > 0)
                {
                    reachedEarnedStar = true;
                    starsEarnedInThisLevel = 0;
                    GameProgress.instance.AllData.worlds.list[worldIndex].levels[i].starsEarned = starsEarnedInThisLevel;
                }

                // Button i serves level i, so the grid needs a button for each non-endless level
                // index.
                levelButtons[i].gameObject.SetActive(true);
                levelButtons[i].StarsEarned = starsEarnedInThisLevel;
                levelButtons[i].SetLevelButtonProperties(worldIndex, i);
            }
        }

        GameProgress.instance.SaveAllData();
    }
}
