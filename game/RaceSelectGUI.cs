/*
 * Runs the race select screen: a grid of RaceGUIItem cards, one for each race of every existing
 * cup, in cup order. The grid is filled only the first time, when it has no children. Later visits
 * only recount finished races. Each visit sends a completion percentage to the top bar. It then
 * springs the grid into place and tweens it to the current race. The screen shows only in the
 * raceSelect menu state. A RACES_UNLOCKED message unlocks every card already built.
 */
using UnityEngine;
using System.Collections;
using BrakeToWinModel;
using CaltaNex;
using System.Collections.Generic;
using Common = BrakeToWinModel.Common;
public class RaceSelectGUI : MonoBehaviour {

		public UIPanel menuPanel;
		public GameObject raceGUIPrefab;
		public SpringPanel springPanel;
		public UIGrid grid;
		public PipGrid pipGrid;
		public GameObject pipPrefab;
		private UIPanel panel;
		public UICenterOnChild centerOnChild;
		GameSystem game;
		MessageSystem		messaging;
		RaceGUIItem itemData;
		public int raceIndex;
		int racesComplete;

		void OnEnable()
		{
			game 		= ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
			messaging 	= ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			messaging.OnGenericMessage += HandleMessagingOnGenericMessage;

			panel = gameObject.GetComponent<UIPanel>();

			// Subscribed in OnEnable and removed in OnDisable, so this panel hears no messages
			// while disabled.
			centerOnChild.onFinished += OnFinishedSpringPanel;
		}

		void OnDisable()
		{
			messaging.OnGenericMessage -= HandleMessagingOnGenericMessage;
			centerOnChild.onFinished -= OnFinishedSpringPanel;
		}

		void Awake(){
			// Cell size comes from the constants below, 363 by 450.
			grid.cellWidth = CELLWIDTH;
			grid.cellHeight = CELLHEIGHT;
		}

		IEnumerator Start () {

			// Waits a frame at a time until the player is loaded, then hides the screen.
			while(!game.playerInitialized)
				yield return null;

			//Ideally this happens in the awake but for some reason we dont get the menu state change message first time
			//When this happens because this script loses scope when switching between the loaded prefab and the static gui
			//it needs update when change game. Nothing a part of game should be doing anything until the player has loaded
			//even if loaded for the first time in which case will need to be reset. Because of this dependent on player initalised
			HideRaceSelect();

		}
		const float CELLWIDTH = 363;
		const float CELLHEIGHT = 450;

		private void PopulateRaces(){
			// Reset first because both branches below add to it: on the first fill AddRace counts
			// unlocked races with a best time, and on later calls the else loop counts every race
			// with a best time.
			racesComplete = 0;

			//Dont want to be going through any shit if already done so unless were going into nothing need to update


			List<CupDataModel> _cupList = game.GetAllExistingCupsAsAList();
				int _raceCount  = 0;
			//Can be null for the first time going into the game
			if (grid.transform.childCount <=0){
				for (int i = 0; i < _cupList.Count ; i++) {
					for (int j = 0; j < _cupList[i].races.Count; j++) {
						_raceCount++;
						RaceDataModel _race = RaceFactory.GetRaceDataModel(_cupList[i].races[j]);
						AddRace(_race);
		
						
					}
				}
			}else{
				for (int i = 0; i < _cupList.Count ; i++) {
					for (int j = 0; j < _cupList[i].races.Count; j++) {
						_raceCount++;
						RaceDataModel _race = RaceFactory.GetRaceDataModel(_cupList[i].races[j]);
						
						if(_race.bestRaceMS > 0)
							racesComplete++;
						
					}
				}
			}
			 
			// Percentage of races finished, clamped to 0..100. For example, 2 finished out of 6
			// races gives about 33.3.
			float _percent = (((float) racesComplete / (float) _raceCount) * 100 );
			
			if (_percent <= 0) {
				_percent = 0;
			} else if (_percent >= 100) {
				// data error?
				_percent = 100;
			}
			
			Message (TopBarController.RACES_COMPLETE,this,_percent);
		}

		private void HandleMessagingOnGenericMessage(Message message)
		{
			if(message.message == null)
			{
				return;
			}	
			
			// Fetched again here in case a message arrives before OnEnable has set game.
			if(game == null){
				game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
			}

			if(message.token == Common.MENU_STATE_CHANGE){
				
				GameSystem.GameMenuState _state = game.CurrentMenuState;
				
				switch (_state)
				{
				case GameSystem.GameMenuState.raceSelect:
					ShowRaceSelect();
					break;
				
				default:
					HideRaceSelect();
					break;
				}
				
			}
			else
			{
				
			}

					if(message.token == Common.RACES_UNLOCKED){
			
						
							RefreshRaces();
						
					}
		
		}

		private void RefreshRaces(){
				RaceGUIItem[] _raceitems = grid.gameObject.GetComponentsInChildren<RaceGUIItem>();

				foreach (RaceGUIItem item in _raceitems) {
						item.unlockRace();
				}

		}
		private void ShowRaceSelect(){
			PopulateRaces();
			panel.alpha = 1;
			StartCoroutine("Reposition");
		

			UIGrid _grid = transform.FindChild("Grid").GetComponent<UIGrid>();
			float _panelWidth = (_grid.transform.GetChild(0).transform).GetComponent<UIPanel>().GetViewSize().x;
			// Moves the grid left by one view width for each race index. For example, a view width
			// of 363 and currentRace 2 give 727, so the grid tweens to x -727.
			float _newPos = (_panelWidth* game.CurrentCup.currentRace)+1;

			TweenPosition.Begin(_grid.gameObject,0.2f,new Vector3(-_newPos,0,0));

		}
		private void HideRaceSelect(){
			panel.alpha = 0;
	
			raceIndex = 0;

			UIGrid _grid = transform.FindChild("Grid").GetComponent<UIGrid>();
		
			// Sends the grid 1000 units to the right over 0.2 s while the panel is transparent.
			TweenPosition.Begin(_grid.gameObject,0.2f,new Vector3(1000,0,0));

		}

		private void AddRace(object ob){

			RaceDataModel _race = (RaceDataModel) ob;

			GameObject _racegui = NGUITools.AddChild(grid.gameObject,raceGUIPrefab);


			itemData = _racegui.GetComponent<RaceGUIItem>();

			itemData.raceID = _race.modelID;
			itemData.raceName.text = _race.opponentName;

			// The card for the player's current race uses the "current" button sprites instead of
			// the prefab's defaults.
			if(_race.modelID == game.CurrentRace.modelID){
				itemData.playRaceButton.pressedSprite = "current-button-DOWN";
				itemData.playRaceButton.normalSprite = "current-button-UP";
				itemData.playRaceButton.hoverSprite = "current-button-DOWN";
			}

			string trackName = "track-oasis-retreat";

			// Chooses the track artwork from the scene name; any scene not listed keeps the
			// oasis-retreat artwork.
			switch (_race.sceneName) {
				case "Desert_01":
					trackName = "track-oasis-retreat";
					break;
				
				case "Desert_02":
					trackName = "track-desparado-canyon";
					break;
				
				case "Desert_03":
					trackName = "track-high-haven";
					break;
				
				case "Ice_01":
					trackName = "track-penguin-playtime";
					break;
				
				case "Ice_02":
					trackName = "track-dragons-lair";
					break;
				
				case "Ice_03":
					trackName = "track-crystal-caverns";
					break;
			}

			if(_race.isLocked == true){
				itemData.lockRace();
				
				itemData.unlockMessage.text = "Beat the previous track to unlock!";
				itemData.opponentImage.spriteName = "portraits - unknown";
				// Locked cards use the grey version of the track art and an unknown portrait in
				// place of the opponent.
				itemData.trackImage.spriteName = trackName + "-grey";
			}else{
				itemData.unlockRace();

				itemData.opponentImage.spriteName = _race.opponentIcon;
				itemData.trackImage.spriteName = trackName;

				// A best time of zero or less means the race has no result yet, so the dashed
				// placeholder is shown.
				if(_race.bestRaceMS <= 0){
					itemData.bestRaceResult.text  = "--:--:--";
				}else{
					racesComplete++;
					itemData.bestRaceResult.text = SecondsToMinutesConverter.ConvertSecondsToMinutes(_race.bestRaceMS);
				}

				if(_race.bestLapMS <= 0){
					itemData.bestLapResult.text  = "--:--:--";
				}else{
					itemData.bestLapResult.text = SecondsToMinutesConverter.ConvertSecondsToMinutes(_race.bestLapMS);
				}


			}
		}

		

		private IEnumerator Reposition(){
			
			springPanel.enabled = true;
			springPanel.strength = 500;
			springPanel.target = new Vector3(0,0,0);
			// The grid is repositioned only after the end of the frame, by which point the cards
			// added in PopulateRaces exist.
			yield return new WaitForEndOfFrame();
			grid.Reposition();
			

			
			if(springPanel != null){					
				springPanel.enabled = true;
				springPanel.target = new Vector3(0,0,0);
			}
			
		}

		void OnFinishedSpringPanel(){
			if(centerOnChild.centeredObject != null){
			}
		}

		void Message(string token, object sender, object message)
		{
			MessageSystem _messagesystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem; // gets application instance
			_messagesystem.DispatchMessage(token,sender,message);
		}
}
