using UnityEngine;
using BrakeToWinModel;

/// <summary>
/// Starts a career race by setting the race game mode and moving the menu to preRace.
/// </summary>
public class CareerPanel : MonoBehaviour {

	public UISprite opponentIconSprite;
	public UILabel opponentNameLabel;
	public UILabel prizeMoneyLabel;
	
	public UISprite[] opponents;
	
	public Transform carousel;

	public static string POPULATE_CAREERPANEL = "populateCareerPanel";
	
	public void Race() {
	  GameSystem game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;

		// The game mode is sent before the menu state changes, so listeners reacting to preRace
		// already see the race mode.
		Message(GameGUIController.SET_GAME_MODE, this, Common.GAME_MODE_RACE);
		game.CurrentMenuState = GameSystem.GameMenuState.preRace;
		Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
	}
	
	private void Message(string token, object sender, object message) 
	{
	    MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
	    messageSystem.DispatchMessage(token, sender, message);
	}

}
