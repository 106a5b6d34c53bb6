/*
 * Broadcasts an air-drag value when something enters this trigger, but only after a race has
 * ended. A race-ended message turns game mode off and a restart message turns it back on, so
 * during a race the trigger has no effect.
 */
using UnityEngine;
using BrakeToWinModel;

public class AfterRaceJump : MonoBehaviour {	
	public bool slowDown;
	private bool m_isGameMode = true;
	
	// Use this for initialization
	void OnEnable()
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		
		// Listen to messages from the message system.
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
	}

	void OnDisable()
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;

		// Stop listening to messages from the message system.
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	void HandleMessagingOnGenericMessage (Message message)
	{
		if(message.token == Common.RACE_ENDED)
		{
			m_isGameMode = false;
		}
		if(message.token == Common.RESTART_RACE)
		{
			m_isGameMode = true;
		}
	}
	
	private void OnTriggerEnter()
	{
		if(m_isGameMode)
		{
			return;
		}
		
		// slowDown picks the larger drag value, 25 rather than 15.
		if(slowDown)
		{
			EventManagerJavaScript.BroadcastAirDrag(25);	
		}
		else
		{
			EventManagerJavaScript.BroadcastAirDrag(15);			
		}
	}
}
