/*
 * Turns press and release on the car-rotation button into rotate-begin and rotate-end messages,
 * but only in the garage or main menu. The allowed state is cached in canRotate whenever a
 * MENU_STATE_CHANGE message arrives, and the press handler also hides the buy panel.
 */
using UnityEngine;
using BrakeToWinModel;

public class CarRotationInputController : MonoBehaviour 
{
	public float 						rotationSpeed = 5.0f;
	
	GameSystem							game;
	/// <summary>
	/// Starts false, so presses do nothing until the first menu state change message is handled.
	/// </summary>
	private bool						canRotate = false;
	
	#region Messaging
	void OnEnable()
	{
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        ms.OnGenericMessage += new BrakeToWinModel.MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
		
		game = ModelLocator.GetModelInstance< GameSystem >() as GameSystem;
	}
	
	void OnDisable()
	{
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        ms.OnGenericMessage -= new BrakeToWinModel.MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
	}
	
	private void HandleMessagingOnGenericMessage(Message message)
	{
		// The new state is read from GameSystem and not from the payload, so the state must
		// already be updated when this token is sent.
		if(message.token == Common.MENU_STATE_CHANGE)
		{
			switch(game.CurrentMenuState)
			{
			case GameSystem.GameMenuState.garage:
				canRotate = true;
				break;
			case GameSystem.GameMenuState.mainMenu:
				canRotate = true;
				break;
			default:
				canRotate = false;
				break;
			}
		}
	}
	#endregion
	
	public void ButtonDown()
	{
		if(canRotate)
		{
			// The buy panel is hidden before rotation starts so it does not stay anchored over a
			// car that is turning.
			Message(BuyPanel.HIDE_BUYPANEL, this, this);
			// The payload is the rotation speed, so the receiver gets the inspector value as a
			// boxed float.
			Message(SprayShopCarBehaviours.ROTATE_CAR_BEGIN, this, rotationSpeed);
		}
	}
	
	public void ButtonUp()
	{
		if(canRotate)
		{
			Message(SprayShopCarBehaviours.ROTATE_CAR_END, this, this);
		}
	}
	
	
	
	#region Messaging
	/// <summary>
	/// dispatch a message
	/// </summary>
	/// <param name="token">token name of message</param>
	/// <param name="sender">the message sender</param>
	/// <param name="message">the content of the message</param>
	private void Message(string token, object sender, object message)
    {
       MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
       ms.DispatchMessage(token, sender, message);
    }
	#endregion
}
