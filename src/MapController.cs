/*
 * Locates the named child anchors of one map: the camera-bounds collider and the special power-up,
 * player, enemy and bunker positions. It exposes them through read-only properties. Init must run
 * before those properties are read. Each lookup logs an error when its child is missing and leaves
 * the field null.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine.SceneManagement;
using UnityEngine;

public class MapController : MonoBehaviour
{
    private Transform specialPowerupPositions;
    private Transform playerPosition;
    private Transform enemyPositions;
    private Transform bunkerPositions;
    private BoxCollider2D cameraBoundries;
    public Transform SpecialPowerupPositions => specialPowerupPositions;
    public BoxCollider2D CameraBoundries => cameraBoundries;
    public Transform PlayerPosition => playerPosition;
    public Transform EnemyPositions => enemyPositions;
    public Transform BunkerPositions => bunkerPositions;

    public void Init()
    {
        FindCameraBoundries();
        FindSpecialPowerUpPositions();
        FindPlayerPosition();
        FindEnemyPositions();
        FindBunkerPositions();
    }

    void FindSpecialPowerUpPositions()
    {
        // In the tutorial no lookup is made, so specialPowerupPositions keeps whatever it held,
        // which is null on a fresh component.
        if (GameManager.instance.isTutorial == false)
        {
            specialPowerupPositions = transform.Find("Special PowerUp Positions");
            if (specialPowerupPositions == null)
            {
                Debug.LogError("Secilen haritanin Special PowerUp Positions gameobjecti yok!!!");
            }
        }
    }
    void FindCameraBoundries()
    {
        // GetComponent is called directly on the Find result, so the check below covers a found
        // child that has no BoxCollider2D.
        cameraBoundries = transform.Find("CameraBoundries").GetComponent<BoxCollider2D>();
        if (cameraBoundries == null)
        {
            Debug.LogError("Secilen haritanin \"CameraBoundries\" gameobjecti yok!!!");
        }
    }

    void FindPlayerPosition()
    {
        playerPosition = transform.Find("Player Position");
        if (playerPosition == null)
        {
            Debug.LogError("Secilen haritanin Player Position gameobjecti yok!!!");
        }
    }

    void FindEnemyPositions()
    {
        enemyPositions = transform.Find("Enemy Positions");
        if (enemyPositions == null)
        {
            Debug.LogError("Secilen haritanin Enemy Positions gameobjecti yok!!!");
        }
    }

    void FindBunkerPositions()
    {
        bunkerPositions = transform.Find("Bunker Positions");
        if (bunkerPositions == null)
        {
            Debug.LogError("Secilen haritanin Bunker Positions gameobjecti yok!!!");
        }
    }
}
