/*
 * Keeps a mode panel hidden from startup and listens for menu state changes. ShowModePanel
 * reactivates the panel at full alpha and asks the career and challenge panels to populate,
 * passing itself. The subscription is made in Start and removed in OnDestroy, so it survives
 * HideModePanel deactivating the object.
 */
using UnityEngine;
using BrakeToWinModel;

public class ModeController : MonoBehaviour
{
	private Transform objTransform;
	private GameObject thisGameObject;
	
	private UIPanel panel;
	
	void OnDestroy()
	{
	    MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	void Start () {
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
		
		panel = this.transform.GetComponent<UIPanel>();
		objTransform = this.transform;
		thisGameObject = objTransform.gameObject;
		
		HideModePanel();
	}
	
	void HandleMessagingOnGenericMessage(Message message)
	{
		if(message.token == Common.MENU_STATE_CHANGE)
		{
			// The state is read from GameSystem, not from the message payload.
			GameSystem game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
			
			switch(game.CurrentMenuState)
			{
				case GameSystem.GameMenuState.modeSelect : break;
			}
		}
	}
	
	private void ShowModePanel()
	{
		if(!thisGameObject.activeSelf) thisGameObject.SetActive(true);
		
		panel.alpha = 1;
		Message( CareerPanel.POPULATE_CAREERPANEL, this, this);
		Message( ChallengePanel.POPULATE_CHALLENGEPANEL, this, this);
	}
	
	private void HideModePanel()
	{
		panel.alpha = 0;
		thisGameObject.SetActive(false);
	}
	
	private void Message(string token, object sender, object message) 
	{
	    MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
	    messageSystem.DispatchMessage(token, sender, message);
	}
}
