/*
 * Enables or disables the UIButton on this object when the MessageSystem broadcasts the enable or
 * disable token, listening only while the object is active.
 */
using UnityEngine;
using BrakeToWinModel;

public class GetInCarButton : MonoBehaviour {
	
	private UIButton button;
	
	public static string ENABLE_BUTTON = "enableButtonCars";
	public static string DISABLE_BUTTON = "disableButtonCars";

	// Use this for initialization
	void OnEnable () {
		
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
		// The button reference is fetched in OnEnable, before any message can reach the handler.
		button = gameObject.GetComponent<UIButton>();
	}
	
	void OnDisable(){
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}

	/// <summary>
	/// Both tokens are checked independently, and each match sets isEnabled directly.
	/// </summary>
	void HandleMessagingOnGenericMessage (Message message)
	{
		if(message.token == ENABLE_BUTTON){
			EnableButton();
		}
		if(message.token == DISABLE_BUTTON){
			DisableButton();
		}
	}
	
	void EnableButton(){
		button.isEnabled = true;
	}
	
	void DisableButton(){
		button.isEnabled = false;
	}

	void Message (string token, object sender, object message)
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(token, sender, message);
	}
}
