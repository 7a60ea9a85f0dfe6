/*
 * Keeps a single persistent instance that holds the selected level, its world and level indices,
 * and the star sprites. A later duplicate destroys itself in Awake, so the first instance survives
 * scene loads.
 */
using UnityEngine.UI;
using UnityEngine;

public class LevelManager : MonoBehaviour
{
    [HideInInspector] public static LevelManager instance;
    [HideInInspector] public Level_SO selectedLevel;
    public int LevelIndex { get => levelIndex; set => levelIndex = value; }
    public int WorldIndex { get => worldIndex; set => worldIndex = value; }
    public Sprite litStarSprite, unlitStarSprite;

    private int levelIndex, worldIndex;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
    }

}
