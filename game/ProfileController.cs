/*
 * Drives the profile selection screen, which has three slots, one for each Profiles value. Each
 * slot is a child object named after its enum value. On a menu state change the panel is shown
 * only in the profile state, and showing it redraws every slot. A slot is drawn as either an
 * existing save or an empty one, and empty means its data's buttonName is "New Game". Clicks come
 * in from profileGUIItem children. Selecting a slot creates or selects that profile over the
 * message system, then loads it through GameInitialiser. Deleting is two steps: deleteProfile
 * remembers the slot and opens a modal, and confirmProfileDelete acts on it.
 */
using UnityEngine;
using System.Collections;
using BrakeToWinModel;
using Profiles = BrakeToWinModel.Common.Profiles;
using System;
using Common = BrakeToWinModel.Common;
public class ProfileController : MonoBehaviour {

		GameSystem game;
		MessageSystem		messaging;
		GameInitialiser gi;

		GameObject modal;

		Profiles selectedProfile;

		Transform panelTransform;
		GameObject panel;

		/// <summary>
		/// Maps each Profiles value's string form to the display name given to a newly created
		/// profile.
		/// </summary>
		Hashtable profileNames = new Hashtable();


		void Start () {

			gi = ModelLocator.GetModelInstance<GameInitialiser>() as GameInitialiser;
			messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			messaging.OnGenericMessage += HandleMessagingOnGenericMessage;
			panelTransform = transform;
			panel = panelTransform.gameObject;
			game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;

			// The modal must be a direct child with this exact name; if it is missing, Start fails
			// here.
			modal = transform.FindChild("Delete Profile Modal").gameObject;

			profileNames.Add(Profiles.profileOne.ToString(),"Profile One");
			profileNames.Add(Profiles.profileTwo.ToString(),"Profile Two");
			profileNames.Add(Profiles.profileThree.ToString(),"Profile Three");
		}
		protected void OnDestroy(){
			
			messaging.OnGenericMessage -= HandleMessagingOnGenericMessage;
			
		}
		private void HandleMessagingOnGenericMessage(Message message)
		{
			// Messages with a null payload are ignored entirely, including menu state changes, so
			// senders must attach a payload for this panel to react.
			if(message.message == null)
			{
				return;
			}	
			
			if(message.token == Common.MENU_STATE_CHANGE){
				
				switch (game.CurrentMenuState)
				{
				case GameSystem.GameMenuState.profile:
					ShowPanel();
					break;
				
				default:
					HidePanel();
					break;
				}
				
			}
			else
			{
				
			}
		
		}

		public void ShowPanel(){
			if(!panel.activeSelf){
				panel.SetActive(true);
			}
			UpdateProfileGUI();
			panel.GetComponent<UIPanel>().alpha = 1f;
			
		}
		public void HidePanel(){
			panel.GetComponent<UIPanel>().alpha = 0;
			panel.SetActive(false);
			
		}

		private void UpdateProfileGUI(){
			// Redraws every slot from its stored data. An existing profile gets the confirm-button
			// sprites, its name, its cash and level, and a delete button, and slides to x 550. An
			// empty slot gets "New Profile" with stats and delete hidden, and slides to x 1100.
			// Both tweens take 0.2 s.
			foreach (Profiles _profile in Enum.GetValues(typeof(Profiles))){

					ProfileGameDataModel _profilegamedata = ProfileFactory.GetProfileDataModel(_profile);
					
					bool _exists = _profilegamedata.buttonName == "New Game"?false:true;


					GameObject profilegui = transform.FindChild(_profile.ToString()).gameObject;
					if(_exists){
						profilegui.transform.FindChild("Profile Button").GetComponent<UISprite>().spriteName="iap-confirm-button-UP";
						profilegui.transform.FindChild("Profile Button").GetComponent<UIButton>().normalSprite = "iap-confirm-button-UP";
						profilegui.transform.FindChild("Profile Button").GetComponent<UIButton>().hoverSprite = "iap-confirm-button-UP";
						profilegui.transform.FindChild("Profile Button").GetComponent<UIButton>().pressedSprite = "iap-confirm-button-DOWN";
						
						profilegui.transform.FindChild("Profile Button/Label").GetComponent<UILabel>().text = _profilegamedata.buttonName;
						
						profilegui.transform.FindChild("Stats").gameObject.SetActive(true);
						profilegui.transform.FindChild("Stats/Cash Label").GetComponent<UILabel>().text = _profilegamedata.playerCash.ToString();
						profilegui.transform.FindChild("Stats/XP Label").GetComponent<UILabel>().text = _profilegamedata.playerLevel.ToString();
						
						profilegui.transform.FindChild("Delete Button").gameObject.SetActive(true);
						TweenPosition.Begin(profilegui, 0.2f,new Vector3(550,profilegui.transform.localPosition.y,0));
					}else{
						profilegui.transform.FindChild("Profile Button").GetComponent<UISprite>().spriteName="profile-select-UP";
						profilegui.transform.FindChild("Profile Button").GetComponent<UIButton>().normalSprite = "profile-select-UP";
						profilegui.transform.FindChild("Profile Button").GetComponent<UIButton>().hoverSprite = "profile-select-UP";
						profilegui.transform.FindChild("Profile Button").GetComponent<UIButton>().pressedSprite = "profile-select-DOWN";
						
						profilegui.transform.FindChild("Profile Button/Label").GetComponent<UILabel>().text = "New Profile";
						
						profilegui.transform.FindChild("Stats").gameObject.SetActive(false);
						profilegui.transform.FindChild("Stats/Cash Label").GetComponent<UILabel>().text = _profilegamedata.playerCash.ToString();
						profilegui.transform.FindChild("Stats/XP Label").GetComponent<UILabel>().text = _profilegamedata.playerLevel.ToString();
						
						profilegui.transform.FindChild("Delete Button").gameObject.SetActive(false);
						TweenPosition.Begin(profilegui, 0.2f,new Vector3(1100,profilegui.transform.localPosition.y,0));
					}		
		
			}
		}

		public void deleteProfile(Profiles profile){


			// Stored because the confirm and cancel calls arrive later from the modal without
			// saying which profile they refer to.
			selectedProfile = profile;
			ShowDeleteProfileModal();
		}

		public void confirmProfileDelete(){

			gi.DeleteProfile(selectedProfile);

			HideDeleteProfileModal();
			UpdateProfileGUI();
		}
		public void cancelProfileDelete(){
			HideDeleteProfileModal();
		}

		public void onProfileClicked(Profiles selectedProfile){
			
			//make sure if we are already initialised the save is called
			if(game.playerInitialized)
				Message(Common.SWITCHING_PROFILE,this,selectedProfile);




			ProfileGameDataModel _profilegamedata =  ProfileFactory.GetProfileDataModel(selectedProfile);
			bool _exists = _profilegamedata.buttonName == "New Game"?false:true;
			

			if(!_exists){
				Message(Common.CREATE_PROFILE,this,selectedProfile);
				// Setting buttonName to something other than "New Game" makes the redraw below
				// treat this slot as existing right away. For example, profileTwo becomes "Profile
				// Two".
				_profilegamedata.buttonName = profileNames[selectedProfile.ToString()].ToString();
				UpdateProfileGUI();
			}
			else
			{
				Message(Common.SELECT_PROFILE,this,selectedProfile);
			}
			
			UpdateProfileGUI();
			gi.LoadProfile(selectedProfile);
		}

		private void  ShowDeleteProfileModal ()
		{

			// Every profile slot is hidden while the modal is up, so no other slot can be clicked
			// during the delete prompt; HideDeleteProfileModal shows them again.
			foreach (Profiles _profile in Enum.GetValues(typeof(Profiles))){
				transform.FindChild(_profile.ToString()).gameObject.SetActive(false);
			}

			if(!modal.activeSelf){
				modal.SetActive(true);
			}
			modal.GetComponent<UISprite>().alpha = 1f;
		}
		private void  HideDeleteProfileModal ()
		{
			
			foreach (Profiles _profile in Enum.GetValues(typeof(Profiles))){
				transform.FindChild(_profile.ToString()).gameObject.SetActive(true);
			}
			modal.GetComponent<UISprite>().alpha = 0f;
			modal.SetActive(false);
		}

		void Message(string token, object sender, object message)
		{
			MessageSystem _messagesystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem; // gets application instance
			_messagesystem.DispatchMessage(token,sender,message);
		}



	
	}
