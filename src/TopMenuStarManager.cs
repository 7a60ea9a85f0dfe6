using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the stars earned over every saved level.
/// </summary>
public class TopMenuStarManager : MonoBehaviour
{
    public Text starText;

    /// <summary>
    /// Counted from the save on each read, so it is right even before Start; locked (-1) and open
    /// (0) levels add nothing.
    /// </summary>
    public int TotalEarnedStars
    {
        get
        {
            int total = 0;
            foreach (WorldJson world in GameProgress.instance.AllData.worlds.list)
            {
                foreach (LevelJson level in world.levels)
                {
                    if (level.starsEarned > 0)
                    {
                        total += level.starsEarned;
                    }
                }
            }
            return total;
        }
    }

    void Start()
    {
        starText.text = TotalEarnedStars.ToString();
    }
}
