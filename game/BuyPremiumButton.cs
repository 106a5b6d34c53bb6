/*
 * Keeps the premium buy button in step with affordability messages from the MessageSystem: a
 * canAffordPremium message enables it and shows the price, and a cannotAffordPremium message
 * disables it. It subscribes in OnEnable and unsubscribes in OnDisable, so only an active button
 * reacts, and Awake caches the UIButton first, since Unity runs Awake before OnEnable.
 */
using UnityEngine;
using BrakeToWinModel;


/// <summary>
/// 
/// BuyPremiumButton.cs
/// 
/// Overview:
/// 
/// This class listens to the MessageSystem.cs and enables or disables the premium buy button, showing its price.
/// 
/// </summary>
public class BuyPremiumButton : MonoBehaviour {

	public static string CAN_AFFORD = "canAffordPremium";
	public static string CANNOT_AFFORD = "cannotAffordPremium";
	
	public UILabel label;
	
	
	private UIButton button;
	
	void OnEnable () {
		 MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
         messaging.OnGenericMessage += HandleMessagingOnGenericMessage;
	}
	
	void OnDisable () {
		 MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
         messaging.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	void Awake () {
		button = transform.GetComponent<UIButton>();
	}
	
	void HandleMessagingOnGenericMessage(Message message)
    {
        if (message.token == CAN_AFFORD)
	    {
	        CanAfford(message.message);
	    }

        if (message.token == CANNOT_AFFORD)
	    {
	        CannotAfford(message.message);
	    }
	}

    void CanAfford(object ob){

		// The payload must be a boxed int, or the cast throws InvalidCastException.
		int price = (int)ob;
		button.isEnabled = true;
		label.text = "buy\n" + price;
	}

	void CannotAfford(object ob){
		int price = (int)ob;
		// A negative price still disables the button but leaves the label's previous text in
		// place.
		if(price >= 0){
			label.text = "buy\n" + price;
		}
		button.isEnabled = false;
	}

    private void Message(string token, object sender, object message)
    {
        MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        messaging.DispatchMessage(token, sender, message);
    }
}
