/*
 * Drives the main camera's menu animations from generic messages: garage open and close play the
 * car setup clip forward or backward, and menu state changes choose the profile or splash clip
 * from the current and previous states. A flag keeps repeated garage messages from replaying the
 * clip. The handler is subscribed in OnEnable and removed in OnDisable.
 */
using UnityEngine;
using BrakeToWinModel;

public class CameraMenuBehaviour : MonoBehaviour {
	
	// animation stuff for the main camera
	string carSetup     = "CarSetup";
	string profile      = "Profile";
	string splash       = "Splash";

    Animation           mainAnimation;
    /// <summary>
    /// Starts false, so a close message that arrives before any open message is ignored.
    /// </summary>
    bool                garageIsOpen    = false;


    /// <summary>
    /// OnDisable removes this same handler, so a disabled camera ignores all menu messages.
    /// </summary>
    void OnEnable() {
        mainAnimation = GetComponent<Animation>();
        MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
    }



    void OnDisable() {
        MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
    }



    // play the animaion based on the current menu state
    private void HandleMessagingOnGenericMessage(Message message) {

        if (message.token == Common.CAR_MENU_OPENED)
        {
            if (garageIsOpen)
                return;
            AnimationExtensions.PlayFromBeginning(mainAnimation, carSetup);
            garageIsOpen = true;
        }

        if (message.token == Common.CAR_MENU_CLOSED)
        {
            if (!garageIsOpen)
                return;
            AnimationExtensions.PlayFromEnd(mainAnimation, carSetup);
            garageIsOpen = false;
        }

        // A message has only one token, so the early returns above never skip this check for the
        // same message.
        if (message.token == Common.MENU_STATE_CHANGE) {

            GameSystem gameSystem = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;

            switch (gameSystem.CurrentMenuState) {

                case GameSystem.GameMenuState.profile:

                    // Profile plays backward only when arriving from the main menu; other earlier
                    // states leave the camera still.
                    if (gameSystem.OldMenuState == GameSystem.GameMenuState.mainMenu)
                        AnimationExtensions.PlayFromEnd(mainAnimation, profile);

                    break;

                case GameSystem.GameMenuState.mainMenu:

                    if (gameSystem.OldMenuState == GameSystem.GameMenuState.raceSelect ||
                        gameSystem.OldMenuState == GameSystem.GameMenuState.settings ||
                        gameSystem.OldMenuState == GameSystem.GameMenuState.tutorial) {
                        // this is a short cut to get to main menu , stop the current state at the end thus
                        // stopping the animation so the profile menu doesn't move.
                        return;
                    }

                    if (gameSystem.OldMenuState == GameSystem.GameMenuState.loadingBackward) {
                        // Coming back from loading, the profile clip is set to 2 seconds with
                        // speed zero, so the camera holds that pose without moving.
                        mainAnimation[profile].time     = 2.0f;
                        mainAnimation[profile].speed    = 0.0f;
                        mainAnimation.Play(profile);
                    }
                    else
                        AnimationExtensions.PlayFromBeginning(mainAnimation, profile);

                    break;

            case GameSystem.GameMenuState.preProfile:
                // The splash clip starts two seconds after entering the pre-profile state.
                Invoke("PlaySplashAnim", 2.0f);
                break;
            }
        }
    }



    // we need the delay when running the game from gameinstance.
    private void PlaySplashAnim() {
        AnimationExtensions.PlayFromBeginning(mainAnimation, splash);
    }
}
