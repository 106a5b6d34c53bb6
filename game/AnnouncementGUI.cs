using UnityEngine;
using System.Collections.Generic;
using Common = BrakeToWinModel.Common;
using BrakeToWinModel;
public class AnnouncementGUI : MonoBehaviour {

	/// <summary>
	/// Message token that carries a lap or countdown number (1 to 3) as its payload.
	/// </summary>
	public static string SHOW_ANNOUNCEMENT = "showAnnouncement";
	public UISprite lapNumberSprite;

	float timeVisible = 0.5f;
	float tweenTime = 0.5f;

	float spriteInvisible = 0;
	float spriteVisible = 1;

	/// <summary>
	/// Only numbers up to this limit have sprites in SPRITE_NAMES.
	/// </summary>
	int lapLimit = 3;

	UIPanel panel;

	Vector3 origScale;

	Dictionary<int, string> SPRITE_NAMES = new Dictionary<int, string>();

	void OnEnable(){
		MessageSystem _messagesystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem; // gets application instance
		_messagesystem.OnGenericMessage += HandleMessagingOnGenericMessage;

		panel = transform.GetComponent<UIPanel>();
		panel.alpha = spriteInvisible;
	}

	void OnDisable()
	{
		MessageSystem _messagesystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		_messagesystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	// Use this for initialization
	void Start () {

		// Keys must stay in 1..lapLimit; a number of 0 or less passes the limit check and then
		// throws a KeyNotFoundException at the lookup.
		SPRITE_NAMES.Add(3, "countdown-3");
		SPRITE_NAMES.Add(2, "countdown-2");
		SPRITE_NAMES.Add(1, "countdown-1");


		origScale = lapNumberSprite.transform.localScale;
	}
	
	private void HandleMessagingOnGenericMessage(Message message)
	{
		if(message.token == Common.MENU_STATE_CHANGE){
			
			GameSystem _game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
			GameSystem.GameMenuState _state = _game.CurrentMenuState;
			
			switch (_state)
			{
			case GameSystem.GameMenuState.race:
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
		
		if(message.token == SHOW_ANNOUNCEMENT){
			
			ShowAnnouncement(message.message);
		}

	}


	private void ShowAnnouncement(object ob){

		panel.enabled = true;
	
		// Payloads that do not parse as an int throw a FormatException here; a null payload throws
		// before parsing.
		int _laps = int.Parse(ob.ToString());

		//makes it safer for when the game asks for a tally that isnt there any more
		//all lap counts will be display in the bottom right
		if(_laps > lapLimit)
				return;

		lapNumberSprite.spriteName = SPRITE_NAMES[_laps];
		lapNumberSprite.MakePixelPerfect();

		// The scale is reset to its Start value, because MakePixelPerfect resizes the sprite to
		// its native size.
		lapNumberSprite.transform.localScale = origScale;

		panel.alpha = spriteVisible;
		// The number stays fully visible for 0.5 seconds, then fades over 0.5 seconds; the panel
		// is disabled 0.1 seconds after the fade ends. What is still pending from the previous
		// number is cancelled first, so it cannot cut this one short.
		CancelInvoke("HideAnnouncement");
		CancelInvoke("HidePanel");
		Invoke("HideAnnouncement",timeVisible);


	}
	private void HideAnnouncement(){

		TweenAlpha.Begin(panel.gameObject,tweenTime, spriteInvisible);
		Invoke("HidePanel", tweenTime + 0.1f);
	}

	private void HidePanel(){

		panel.enabled = false;
	}

	private void ShowPanel(){

		panel.enabled = true;
	}

	void Message(string token, object sender, object message)
	{
		MessageSystem _messagesystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem; // gets application instance
		_messagesystem.DispatchMessage(token,sender,message);
	}
}
