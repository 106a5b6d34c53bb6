/*
 * Tints the sprite on this object when a SET_COLOUR message arrives. The payload is read as a
 * Color whose RGB channels use a 0 to 255 scale.
 */
using UnityEngine;
using System;
using BrakeToWinModel;

public class ScreenBackgroundColour : MonoBehaviour {

	public static string SET_COLOUR = "setColour";
	private UISprite sprite;
	
	void OnEnable(){
		MessageSystem msg = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		msg.OnGenericMessage += HandleMessagingOnGenericMessage;
	}
	
	void OnDisable() {
		MessageSystem msg = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		msg.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	// Use this for initialization
	void Start () {
		sprite = transform.GetComponent<UISprite>();
	}
	
	private void HandleMessagingOnGenericMessage( Message message ) {
	    if (message.token == SET_COLOUR) {
			Debug.Log("Setting BG Color!");
			SetColour( message.message );
		}
	}
	
	private void SetColour( System.Object ob ) {
	    // The payload must be a boxed Color or the cast throws. RGB is divided by 255 and alpha is
	    // left as it is, so (255, 128, 0, 1) becomes (1, about 0.5, 0, 1).
	    Color _colour = (Color)ob;
		
		_colour.r /=255f;
		_colour.g /=255f;
		_colour.b /=255f;
		sprite.color = _colour;
	}
	
	private void Message( string token, object sender, object message ) {
		MessageSystem msg = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		msg.DispatchMessage(token, sender, message);
	}
}
