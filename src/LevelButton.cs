/*
 * Shows one level-select button. It starts locked; SetLevelButtonProperties stores the world and
 * level indices, then unlocks the button, numbers it and lights stars from StarsEarned, so
 * StarsEarned must be set first. A value of -1 keeps the button locked unless debug unlock-all is
 * on. LoadLevel asks GameManager to load the stored level.
 */
using UnityEngine.UI;
using UnityEngine;

public class LevelButton : MonoBehaviour
{
    private int levelIndex;
    private int worldIndex;
    public Image[] starImages;
    public GameObject lock_GO;
    public Text levelNoText;
    public Button button;
    public int StarsEarned { get => starsEarned; set => starsEarned = value; }

    private int starsEarned;

    private void Awake()
    {
        lock_GO.SetActive(true);
        button.interactable = false;
    }

    public void SetLevelButtonProperties(int _worldIndex, int _levelIndex)
    {
        worldIndex = _worldIndex;
        levelIndex = _levelIndex;
        DealWithStars();
    }

    void DealWithStars()
    {
        if (starsEarned > -1 || DebugModeControl.Instance.UnlockAllMaps == true)
        {
            lock_GO.SetActive(false);
            button.interactable = true;
            // With nine levels per world, world 1 and level index 2 show 2 + 1 + 9 = 12.
            levelNoText.text = (levelIndex + 1 + (worldIndex * 9)).ToString();

            for (int i = 0; i < starsEarned; i++)
            {
                starImages[i].sprite = LevelManager.instance.litStarSprite;
            }
        }
        else
        {
            starImages[0].transform.parent.gameObject.SetActive(false);
            levelNoText.gameObject.SetActive(false);
        }
    }

    public void LoadLevel()
    {
        AudioManager.instance.PlayButtonSFX();
        GameManager.instance.LoadLevel(worldIndex, levelIndex);
    }
}
