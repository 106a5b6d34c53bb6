using UnityEngine;
using BrakeToWinModel;

public class CollectibleRaceButton : MonoBehaviour {
	
	public static string DISABLED_MODE = "disabledMode";
	public static string ENABLED_MODE = "enabledMode";
	
	public int timeIn1Min;
	public int timeNow = 10;
	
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
	}
	
	private void HandleMessagingOnGenericMessage( Message message ) {
	    if (message.token == DISABLED_MODE) {
			DisabledMode();
		}
	    if (message.token == ENABLED_MODE) {
			EnabledMode();
		}
	}
	
	private void ATimer(){
		timeNow--;
		if(timeNow <= 0){
			CancelInvoke("ATimer");
			EnabledMode();
		}
	}
	
	/// <summary>
	/// Counts down ten one-second ticks, then calls EnabledMode. Calling it again while running
	/// starts the count again on the one timer.
	/// </summary>
	private void DisabledMode(){
		timeNow = 10;
		CancelInvoke("ATimer");
		InvokeRepeating("ATimer", 1f, 1f);
	}
	
	private void EnabledMode(){
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
