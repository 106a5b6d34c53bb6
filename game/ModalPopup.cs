/*
 * Shows a single modal dialog in one of four layouts chosen by an int payload sent with the show
 * token, and hides it on the hide token or a close button press. ShowModal reactivates the object,
 * makes the panel opaque and sets the title, icon, backgrounds and close-button target for the
 * chosen type. HideModal makes the panel transparent, stops the processing animation, clears the
 * description and deactivates the object. Start hides it at once and then subscribes until
 * OnDestroy, so the handler stays attached while the object is inactive and a later show message
 * can reactivate it.
 */
using UnityEngine;
using BrakeToWinModel;

public class ModalPopup : MonoBehaviour {
	
	/// <summary>
	/// Numeric values match the int payload that ShowModal casts to this type.
	/// </summary>
	public enum ModalType {
		connectionError = 0,
		purchaseError = 1,
		purchaseProcessing = 2,
		purchaseSuccess = 3
	}
	
	public UILabel descriptionLabel;
	
	public UILabel titleLabel;
	
	public UILabel xLabel;
	
	public UISprite icon;
	public UISprite background;
	public UISprite processingBackground;
	public UISprite processingIcon;
	
	public UIButton closeButton;
	
	public static string SHOW_MODAL = "showModal";
	public static string HIDE_MODAL = "hideModal";
	
	public static string SET_DESCRIPTION = "setDescription";
	
	private UIPanel panel;
	
	/// <summary>
	/// Cached in Start so ShowModal and HideModal can switch the object's active state.
	/// </summary>
	private Transform objTransform;
	private GameObject thisGameObject;

	void OnDestroy(){
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}

	// Use this for initialization
	void Start () {
		
		objTransform = transform;
		thisGameObject = objTransform.gameObject;
		panel = transform.GetComponent<UIPanel>();
		// HideModal runs before subscribing, so the popup starts hidden and inactive.
		HideModal();
		
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
		Invoke("TurnOffExpensiveScripts", .1f);
	}
	
	void TurnOffExpensiveScripts(){
		GUIUtils.TurnOffExpensiveScripts(transform);
	}

	void HandleMessagingOnGenericMessage(Message message){
		
		if(message.token == SHOW_MODAL){
			ShowModal(message.message);
		}
		if(message.token == HIDE_MODAL){
			HideModal();
		}
		if(message.token == SET_DESCRIPTION){
			SetDescription(message.message);
		}
	}
	
	/// <summary>
	/// The payload must be a string; HideModal resets the text to empty.
	/// </summary>
	void SetDescription(object ob){
		descriptionLabel.text = (string)ob;
	}
	
	public void ShowModal(object ob){
		
		if(!thisGameObject.activeSelf){
			thisGameObject.SetActive(true);
		}
		
		// The payload must be a boxed int; 2, for example, selects purchaseProcessing, and values
		// outside the enum take the connection error layout through default.
		ModalType modalType = (ModalType)(int)ob;
		
		panel.alpha = 1;
		// The close button is reactivated on every show because the processing layout hides it.
		closeButton.gameObject.SetActive(true);

		
		switch(modalType){
		case ModalType.connectionError:
		default:
			titleLabel.text = "connection failure";
			icon.spriteName = "error-icon";
			icon.alpha = 1;
			background.alpha = 1;
			xLabel.alpha = 0;
			processingIcon.alpha = 0;
			processingBackground.alpha = 0;
			// The close button's message function is chosen per layout; here it routes to
			// BackToMain, which in this class just hides the modal.
			closeButton.transform.GetComponent<UIButtonMessage>().functionName = "BackToMain";
			break;
		case ModalType.purchaseError:
			titleLabel.text = "purchase failure";
			icon.spriteName = "error-icon";
			icon.alpha = 1;
			background.alpha = 1;
			xLabel.alpha = 0;
			processingIcon.alpha = 0;
			processingBackground.alpha = 0;
			closeButton.transform.GetComponent<UIButtonMessage>().functionName = "HideModal";
			break;
		case ModalType.purchaseProcessing:
			titleLabel.text = "purchase processing";
			icon.alpha = 0;
			background.alpha = 0;
			xLabel.alpha = 0;
			processingIcon.alpha = 1;
			processingIcon.animation.Play();
			processingBackground.alpha = 1;
			// Processing has no close button, so only a hide message or another show changes it.
			closeButton.gameObject.SetActive(false);
			break;
		case ModalType.purchaseSuccess:
			titleLabel.text = "purchase success";
			icon.spriteName = "tick-icon";
			icon.alpha = 1;
			background.alpha = 1;
			xLabel.alpha = 1;
			processingIcon.alpha = 0;
			processingBackground.alpha = 0;
			closeButton.transform.GetComponent<UIButtonMessage>().functionName = "HideModal";
			break;
		}
	}
	
	/// <summary>
	/// Restores the close button that the processing layout hides, then deactivates the whole
	/// object.
	/// </summary>
	public void HideModal(){
		panel.alpha = 0;
		processingIcon.animation.Stop();
		descriptionLabel.text = string.Empty;
		if(closeButton != null){
			closeButton.gameObject.SetActive(true);
		}
		
		thisGameObject.SetActive(false);
	}
	
	public void BackToMain(){
		HideModal();
	}
	
	void Message (string token, object sender, object message)
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(token, sender, message);
	}
}
