/*
 * Hides the non-interactive weapon object, then tells the main-menu state machine to go home.
 */
using UnityEngine;

public class BackToMainMenuFromWheelSpin : MonoBehaviour
{
    public GameObject nonInterractibleWeapon;
    public StateMachine_MainMenu stateMachine;

    public void GoBackToMainMenu()
    {
        nonInterractibleWeapon.SetActive(false);
        stateMachine.HomeButton_Action();
    }
}
