/*
 * Shows and hides the loading panel and its hint text by reacting to menu-state and level-load
 * messages from the MessageSystem. A menu-state change to loadingForward or loadingBackward shows
 * the panel, fades sound out and starts the switch into the game or menu state. When the streaming
 * system reports the level loaded, the next menu state is chosen from the game state, broadcast,
 * and the panel is hidden a second later. It subscribes in Start and unsubscribes in OnDestroy, so
 * it stays subscribed while disabled.
 */
using UnityEngine;
using BrakeToWinModel;

public class LoadingController : MonoBehaviour {

	public static string SHOW_LOADSCREEN = "showLoadScreen";
	
	public static string SET_HINT = "setHint";
	
	UIPanel panel;
	
	public UILabel hintLabel;
	
	GameSystem game;
	
	void OnDestroy(){
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}

	// Use this for initialization
	void Start () {

		panel = gameObject.GetComponent<UIPanel>();
		game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
	
		SetHint();
		
		// Expensive scripts under this panel are switched off a tenth of a second after start
		// through GUIUtils.
		Invoke("TurnOffExpensiveScripts", .1f);
		
		// At the profile stage no load is in progress, so the panel starts hidden.
		if(game.CurrentMenuState == GameSystem.GameMenuState.preProfile){
			HideLoadScreen();
		}
	}

	void TurnOffExpensiveScripts(){
		GUIUtils.TurnOffExpensiveScripts(transform);
	}

	void HandleMessagingOnGenericMessage (Message message)
	{
		if(message.token == StreamingSystem.LEVEL_LOAD_COMPLETE){
			// A load that ends in gameState leads to preRace; any other state returns to mainMenu.
			if(game.CurrentState == GameSystem.GameSystemState.gameState){
				game.CurrentMenuState = GameSystem.GameMenuState.preRace;
			} else {
				game.CurrentMenuState = GameSystem.GameMenuState.mainMenu;
			}
			Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
			// Hiding waits one second after the state change is broadcast.
			Invoke("HideLoadScreen", 1f);
		}
		
		if(message.token ==  Common.MENU_STATE_CHANGE){
			switch(game.CurrentMenuState){
			case GameSystem.GameMenuState.loadingForward:
				ShowLoadScreen(true);
				break;
			case GameSystem.GameMenuState.preProfile:
				HideLoadScreen();
				break;
			case GameSystem.GameMenuState.loadingBackward:
				ShowLoadScreen(false);
				break;
			}
		}
		
		if(message.token == SET_HINT){
			SetHint();
		}
	}
	
	/// <summary>
	/// True moves into the game state with preRace set; false returns to the menu state with
	/// mainMenu set.
	/// </summary>
	void ShowLoadScreen(bool isForward){
		
		SetHint();
		panel.alpha = 1;
		
		SoundManager soundManager = ModelLocator.GetModelInstance<SoundManager>() as SoundManager;
		soundManager.FadeSoundOut();
		
		if(isForward){
			game.CurrentMenuState = GameSystem.GameMenuState.preRace;
			game.GotoGameState();
		} else {
			game.CurrentMenuState = GameSystem.GameMenuState.mainMenu;
			game.GotoMenuState();
		}
	}
	
	void HideLoadScreen(){
		SetHint();
		SoundManager soundManager = ModelLocator.GetModelInstance<SoundManager>() as SoundManager;
		soundManager.FadeSoundIn();
		panel.alpha = 0;
	}
	
	void SetHint(){
		hintLabel.text = game.GetCurrentTip();
	}

	void Message (string token, object sender, object message)
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(token, sender, message);
	}
}
