/*
 * Lets other code turn the UIButton on this object on or off by broadcasting ENABLE_BUTTON or
 * DISABLE_BUTTON. The button is cached in Awake, which Unity runs before OnEnable subscribes, so
 * the handler never sees an unset field.
 */
using UnityEngine;
using BrakeToWinModel;
using Common = BrakeToWinModel.Common;

public class RaceNowButton : MonoBehaviour {
	
	public static string ENABLE_BUTTON = "enableButtonRaceNow";
	public static string DISABLE_BUTTON = "disableButtonRaceNow";
	
	private UIButton button;
	
	void OnEnable(){
		MessageSystem msg = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		msg.OnGenericMessage += HandleMessagingOnGenericMessage;
	}
	
	void OnDisable() {
		MessageSystem msg = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		msg.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	// Use this for initialization
	void Awake () {
		button = transform.GetComponent<UIButton>();
	}
	
	/// <summary>
	/// Messages sent while the object is disabled are missed, so the button keeps whatever state it
	/// had before.
	/// </summary>
	private void HandleMessagingOnGenericMessage( Message message ) {
		if (message.token == ENABLE_BUTTON) {
			EnableButton();
		}
		if (message.token == DISABLE_BUTTON) {
			DisableButton();
		}
	}
	
	private void EnableButton(){
		button.isEnabled = true;
	}
	
	private void DisableButton(){
		button.isEnabled = false;
	}
	
	private void Message( string token, object sender, object message ) {
		MessageSystem msg = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		msg.DispatchMessage(token, sender, message);
	}
}
