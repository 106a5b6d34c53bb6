/*
 * Fills the next-race panel with the opponent's icon, the opponent's name and the cash prize each
 * time the menu state changes to mainMenu. The race is chosen by walking the current cup's races
 * in order. The handler listens only while the object is enabled.
 */
using UnityEngine;
using BrakeToWinModel;
using Common = BrakeToWinModel.Common;

public class NextRacePanel : MonoBehaviour {
	
	public UISprite opponentIconSprite;
	public UILabel cashPrizeLabel;
	public UILabel opponentNameLabel;
	
	private GameSystem game;
	
	void OnEnable(){
		MessageSystem msg = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		msg.OnGenericMessage += HandleMessagingOnGenericMessage;
		game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
	}
	
	void OnDisable() {
		MessageSystem msg = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		msg.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	private void HandleMessagingOnGenericMessage( Message message ) {
		if(message.token == Common.MENU_STATE_CHANGE){
			switch(game.CurrentMenuState){
				case GameSystem.GameMenuState.mainMenu:
					ShowNextRace();
				break;
			}
		}
	}
	
	private void ShowNextRace() {
		game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		RaceDataModel race = null;
		
		// For races [A unlocked, B unlocked, C locked], the loop stops at i = 2 and shows B.
		for (int i=0; i<game.CurrentCup.races.Count;i++){
			race = RaceFactory.GetRaceDataModel(game.CurrentCup.races[i]);
			// If the first race is locked, that first race is shown. If none is locked, the last
			// race is kept.
			if (race.isLocked) {
				// get last race that's unlocked (should be CurrentRace)
				race = RaceFactory.GetRaceDataModel(game.CurrentCup.races[(i > 0) ? i-1 : 0]);
				break;
			}
		}

		// Race stays null only when the cup has no races, and then the labels keep their old
		// values.
		if (race != null) {
			opponentIconSprite.spriteName = race.opponentIcon;
			opponentIconSprite.MakePixelPerfect();
			opponentNameLabel.text = race.opponentName;
			cashPrizeLabel.text = "$" + race.winCash.ToString();
			opponentIconSprite.spriteName = race.opponentIcon;
		}
	}
}
