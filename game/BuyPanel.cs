/*
 * Drives the buy panel's visibility, anchor, price label, button sprite and purchase sound
 * entirely from tokens received on the shared MessageSystem. OnEnable and OnDisable add and remove
 * the handler, so the panel reacts only while enabled. Other components send one of the token
 * strings below, which the handler routes to a private setter.
 */
using UnityEngine;
using BrakeToWinModel;

public class BuyPanel : MonoBehaviour 
{
	public UILabel					cashLabel;
	public GameObject				carSelect;
		
	public static string SHOW_BUYPANEL				= "showBuyPanel";
	public static string HIDE_BUYPANEL				= "hideBuyPanel";
	public static string SET_BUYPANEL_POSITION		= "setBuyPanelPosition";
	public static string SET_BUYPANEL_PRICES		= "setBuyPanelPrices";
	public static string SET_BUYPANEL_BUTTONS		= "setBuyPanelButtons";
	public static string BUY_SUCCESSFUL				= "buy successful";
	
	#region Message Subscriptions
	void OnEnable()
	{
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		ms.OnGenericMessage += new BrakeToWinModel.MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
	}
	
	void OnDisable()
	{	
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		ms.OnGenericMessage -= new BrakeToWinModel.MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
	}
	
	/// <summary>
	/// Each token is tested on its own rather than in an else chain. The payload type depends on
	/// the token: SET_BUYPANEL_PRICES needs a boxed Vector2 and SET_BUYPANEL_BUTTONS a boxed bool,
	/// or the cast in the setter throws.
	/// </summary>
	private void HandleMessagingOnGenericMessage(Message message)
	{
		if(message.token == SHOW_BUYPANEL)
		{
			ShowBuyPanel();
		}
		if(message.token == HIDE_BUYPANEL)
		{
			HideBuyPanel();
		}
		if(message.token == SET_BUYPANEL_POSITION)
		{
			SetBuyPanelPosition();
		}
		if(message.token == SET_BUYPANEL_PRICES)
		{
			SetBuyPanelPrices(message.message);
		}
		if(message.token == SET_BUYPANEL_BUTTONS)
		{
			SetBuyPanelButtons(message.message);
		}
		if(message.token == BUY_SUCCESSFUL)
		{
			PlayBuySound();
		}
		
	}
	#endregion
	
	
	void ShowBuyPanel()
	{
		// Visibility is changed through the parent's UIPanel alpha, so this object must sit
		// directly under a UIPanel.
		this.transform.parent.GetComponent<UIPanel>().alpha = 1.0f;
	}
	
	public void HideBuyPanel()
	{
		this.transform.parent.GetComponent<UIPanel>().alpha = 0.0f;
	}
	
	void SetBuyPanelPosition()
	{
		// UIButton.current is only set while a button event is running, so this token must be
		// dispatched from inside a button callback to anchor the panel to that button.
		this.gameObject.GetComponent<UISprite>().SetAnchor(UIButton.current.transform);
	}
	
	void SetBuyPanelPrices(object ob)
	{
		Vector2 prices = (Vector2)ob;
		// Only the x component is shown, truncated toward zero: a price of 1499.9 becomes "$1499".
		// The y component is ignored here.
		cashLabel.text = "$" + ((int)prices.x).ToString();
	}
	
	void SetBuyPanelButtons(object ob)
	{
		bool not_enough_cash = (bool)ob;
		if(not_enough_cash)
		{
			transform.GetComponent<UIButton>().normalSprite = "buy panel cash - left not enough money";
		}
		else
		{
			transform.GetComponent<UIButton>().normalSprite = "buy-cash-button-UP";
		}
	}
	
	void PlayBuySound()
	{
		SoundManager sm = ModelLocator.GetModelInstance<SoundManager>() as SoundManager;
		// Volume is read from the SoundManager on every play, so changes to the default effect
		// level apply to the next purchase.
		audio.volume = sm.DefaultSoundFX;
		audio.loop = false;
		audio.Play();
	}
	
	
}
