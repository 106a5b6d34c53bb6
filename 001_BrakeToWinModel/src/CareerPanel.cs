using UnityEngine;
using BrakeToWinModel;

/// <summary>
/// Starts a career race by moving the menu to preRace and setting the race game mode.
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

		game.CurrentMenuState = GameSystem.GameMenuState.preRace;
		Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
		Message(GameGUIController.SET_GAME_MODE, this, Common.GAME_MODE_RACE);
	}
	
	private void Message(string token, object sender, object message) 
	{
	    MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
	    messageSystem.DispatchMessage(token, sender, message);
	}

}
