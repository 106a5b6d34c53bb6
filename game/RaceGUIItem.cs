/*
 * A single card in the race select list. RaceSelectGUI creates it from a prefab, fills in the
 * race's id and labels, and then calls lockRace or unlockRace. Pressing play picks this card's
 * race and starts the forward loading state.
 */
using UnityEngine;
using BrakeToWinModel;
using System;

public class RaceGUIItem : MonoBehaviour {

		public Guid raceID;
		public UILabel raceName;
		public UISprite trackImage;
		public UISprite NameBackground;
		public UISprite background;
		public UIButton playRaceButton;
		public UILabel unlockMessage;
		public UISprite unlockIcon;
		public UILabel bestRaceLabel;
		public UILabel bestRaceResult;
		public UILabel bestLapLabel;
		public UILabel bestLapResult;
		public UISprite opponentImage;
		GameSystem game;
		MessageSystem		messaging;

		/// <summary>
		/// Mid-grey at full opacity, used to tint a locked card's track image, name background and
		/// card background.
		/// </summary>
		Color greyedOut = new Color(0.5f,0.5f,0.5f,1);

		void OnEnable(){
			messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		}
		public void lockRace(){
			
			playRaceButton.isEnabled = false;
			
			// A locked card shows the unlock message and icon and hides both best-time rows;
			// unlockRace swaps these.
			unlockMessage.alpha = 1;
			unlockIcon.alpha = 1;
			
			bestRaceLabel.alpha = 0;
			bestRaceResult.alpha = 0;
			bestLapLabel.alpha = 0;
			bestLapResult.alpha =0;
			
			trackImage.color = greyedOut;
			NameBackground.color = greyedOut;
			background.color = greyedOut;
		}
		public void unlockRace(){
			playRaceButton.isEnabled = true;
			unlockMessage.alpha =0 ;
			unlockIcon.alpha =0;
			
			bestRaceLabel.alpha = 1;
			bestRaceResult.alpha = 1;
			bestLapLabel.alpha = 1;
			bestLapResult.alpha = 1;
			
			opponentImage.alpha = 1;
		}

		public void PlayTrack(){
			
			// In the editor, loading a race needs a "ContextLauncher" object in the scene, so the
			// method logs and stops if it is absent.
			if(Application.isEditor && GameObject.Find("ContextLauncher") == null)
			{
				Debug.LogError("Cannot load game scene: no context launcher (make sure you are running the splash.scene?)");
				return;
			}

			game.GetRandomTip();

			game.SelectRace(raceID);
		
			game.CurrentMenuState = BrakeToWinModel.GameSystem.GameMenuState.loadingForward;
			// The state goes in as the payload so listeners that drop messages with a null payload
			// still respond.
			Message(Common.MENU_STATE_CHANGE,this,BrakeToWinModel.GameSystem.GameMenuState.loadingForward);

		}


		void Message(string token, object sender, object message)
		{
			messaging.DispatchMessage(token,sender,message);
		}


}
