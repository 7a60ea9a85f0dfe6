/*
 * Locks or opens a world's endless-level button by comparing the stars earned with its
 * requirement, or opens it when the debug switch is on; a press loads the stored world and level
 * through GameManager.LoadLevel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A world's endless level; it opens once the stars earned over all levels reach its requirement.
/// </summary>
public class EndlessLevelButton : MonoBehaviour
{
    private int levelIndex;
    private int worldIndex;
    public GameObject lock_GO;
    public Button button;
    public int starsToUnlock;
    public int TotalStarsEarned { get => totalStarsEarned; set => totalStarsEarned = value; }

    private int totalStarsEarned;

    public void SetLevelButtonProperties(int _worldIndex, int _levelIndex)
    {
        worldIndex = _worldIndex;
        levelIndex = _levelIndex;

        // The lock is decided only here, so TotalStarsEarned must be set before this call; for
        // example, 9 stars against a starsToUnlock of 9 opens the button, since equal counts.
        if (totalStarsEarned >= starsToUnlock || DebugModeControl.Instance.UnlockAllMaps == true)
        {
            lock_GO.SetActive(false);
            button.interactable = true;
        }
        else
        {
            lock_GO.SetActive(true);
            button.interactable = false;
        }
    }

    public void LoadLevel()
    {
        AudioManager.instance.PlayButtonSFX();
        GameManager.instance.LoadLevel(worldIndex, levelIndex);
    }
}
