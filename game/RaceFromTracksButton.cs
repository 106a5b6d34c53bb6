/*
 * Enables or disables the button on this object when ENABLE_BUTTON or DISABLE_BUTTON arrives, and
 * listens only while the component is enabled.
 */
using UnityEngine;
using BrakeToWinModel;

public class RaceFromTracksButton : MonoBehaviour {
	UIButton button;
	
	public static string ENABLE_BUTTON = "enableButtonRace";
	public static string DISABLE_BUTTON 		= "disableButtonRace";
	
	private void OnEnable()
	{
	    MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
	}
			
	private void OnDisable()
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	/// <summary>
	/// Awake runs before OnEnable, so the UIButton is cached before any message can arrive; the
	/// object must carry a UIButton.
	/// </summary>
	void Awake() {
		button = this.transform.GetComponent<UIButton>();
	}
	
	void HandleMessagingOnGenericMessage(Message message)
	{
		if(message.token == ENABLE_BUTTON) EnableButton();
		if(message.token == DISABLE_BUTTON) DisableButton();
	}
	
	void EnableButton() {
		button.isEnabled = true;
	}
	
	void DisableButton() {
		button.isEnabled = false;
	}
	
		private void Message(string token, object sender, object message) 
	{
	    MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
	    messageSystem.DispatchMessage(token, sender, message);
	}
}
