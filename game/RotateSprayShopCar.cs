/*
 * Spins this object slowly about its local up axis every frame and recolours the car body's
 * material when the set-colour token arrives, listening only while enabled.
 */
using UnityEngine;
using BrakeToWinModel;

public class RotateSprayShopCar : MonoBehaviour {
	
	public static string SET_COLOUR = "setColour";
	
	public Transform carBody;

	// Use this for initialization
	void OnEnable () {
		
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
	}
	
	void OnDisable(){
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}

	void HandleMessagingOnGenericMessage (Message message)
	{
		if(message.token == SET_COLOUR){
			SetColour(message.message);
		}
	}
	
	void SetColour(object ob){
		// The payload must be a boxed Color; alpha is forced to 1 so the paint is fully opaque.
		Color colour = (Color)ob;
		colour.a = 1;
		carBody.renderer.material.color = colour;
	}
	
	void Update(){
		// Turns 5 degrees per second regardless of frame rate.
		transform.Rotate(Vector3.up * (Time.deltaTime * 5) , Space.Self );
	}
}
