/*
 * Fades a full-screen panel to black and back when FADE and FADE_OUT messages arrive, with iTween
 * driving the panel's alpha through ApplyValue. FADE tweens from clear to black, waits another
 * FADE_TIME from OnCompleteBlack, then tweens back to clear and deactivates the object. FADE_OUT
 * tweens to black with no completion callback, so the panel stays black. The object starts
 * inactive, so each message reactivates it before tweening.
 */
using UnityEngine;
using System.Collections;
using BrakeToWinModel;

public class CurtainController : MonoBehaviour{
	private UIPanel panel;
	
	private Transform objTransform;
	private GameObject thisGameObject;
	
	#region Start
	void Start() {
		if(this.panel == null){
			this.panel = gameObject.GetComponent<UIPanel>();
		}
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		ms.OnGenericMessage += new BrakeToWinModel.MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
		
		objTransform = transform;
		thisGameObject = objTransform.gameObject;
		// The object is deactivated only after the handler is subscribed, and the subscription
		// stays in place while it is hidden.
		thisGameObject.SetActive(false);
	}
	
	void OnDestroy(){
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		ms.OnGenericMessage -= new BrakeToWinModel.MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
	}
	#endregion
	
	#region Messaging
	// Receives game events
	void HandleMessagingOnGenericMessage(Message message){
	
		if (message.token == Common.FADE) {
				if(!thisGameObject.activeSelf){
					thisGameObject.SetActive(true);
				}
				
				ShowPanel();
		}
		
		if (message.token == Common.FADE_OUT) {
				if(!thisGameObject.activeSelf){
					thisGameObject.SetActive(true);
				}
				
				ShowFadeOutPanel();
		}
	}
	#endregion
	
	#region Methods
	void HidePanel() {
		// onupdate and oncomplete name methods that iTween calls on gameObject.
		Hashtable blackToClearTweenHash = iTween.Hash("from", 1f, "to", 0f, "time", Common.FADE_TIME, "onupdate", "ApplyValue", "oncomplete", "OnCompleteBack");
		iTween.ValueTo(gameObject, blackToClearTweenHash);
	}
	
	void ShowPanel() {
		Hashtable clearToBlackTweenHash = iTween.Hash("from", 0f, "to", 1f, "time", Common.FADE_TIME, "onupdate", "ApplyValue", "oncomplete", "OnCompleteBlack");
		iTween.ValueTo(gameObject, clearToBlackTweenHash);
	}
	
	void ShowFadeOutPanel() {
		Hashtable clearToBlackTweenHash = iTween.Hash("from", 0f, "to", 1f, "time", Common.FADE_TIME, "onupdate", "ApplyValue");
		iTween.ValueTo(gameObject, clearToBlackTweenHash);
	}
	
	void ApplyValue(float value) {
		panel.alpha = value;
	}
	
	void OnCompleteBlack() {
		Invoke("HidePanel",Common.FADE_TIME);
	}
	
	void OnCompleteBack() {
		thisGameObject.SetActive(false);
	}
	#endregion
}
