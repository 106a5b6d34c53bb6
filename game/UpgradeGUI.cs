/*
 * Shows or hides the upgrades tab in the garage. SHOW_UPGRADES_TAB makes the widget opaque and
 * gives the tab button its active sprite in every state. The colours tab's show message makes the
 * widget transparent and swaps in the inactive sprite. Visibility is kept only in the widget's
 * alpha, which UpgradePressed checks before it opens the buy panel.
 */
using UnityEngine;
using BrakeToWinModel;

public class UpgradeGUI : MonoBehaviour {
	
	public static string SHOW_UPGRADES_TAB = "showUpgradesTab";
	public static string HIDE_UPGRADES_TAB = "hideUpgradesTab";
	
	public UIButton upgradeTab;
	
	public GarageController garageController;
	private UIWidget panel;
    private GameSystem game;
	
	void OnEnable(){
		MessageSystem msg = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		msg.OnGenericMessage += HandleMessagingOnGenericMessage;
		panel = transform.GetComponent<UIWidget>();
	}
	
	void OnDisable() {
		MessageSystem msg = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		msg.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	private void HandleMessagingOnGenericMessage( Message message ) {
	    // Messages with a null payload are dropped. GameSystem is fetched lazily, on the first
	    // message that has a payload.
	    if (message.message == null) return;
		if(game == null){
			game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		}
		
	    if (message.token == SHOW_UPGRADES_TAB) {
			Show();
		}
		if (message.token == ColourGUI.SHOW_COLOURS_TAB) {
			Hide();
		}
	}
	
	void Show() {
		panel.alpha = 1f;

		upgradeTab.gameObject.GetComponent<UISprite>().spriteName = "buy-upgrades-button-active";
		// The sprite is set on the UISprite and on every button state, so hovering or pressing
		// does not bring back the other look.
		upgradeTab.normalSprite = "buy-upgrades-button-active";
		upgradeTab.hoverSprite = "buy-upgrades-button-active";
		upgradeTab.pressedSprite = "buy-upgrades-button-active";
	}
	
	void Hide() {
		panel.alpha = 0f;

		upgradeTab.gameObject.GetComponent<UISprite>().spriteName = "buy-upgrades-button-inactive";
		upgradeTab.normalSprite = "buy-upgrades-button-inactive";
		upgradeTab.hoverSprite = "buy-upgrades-button-inactive";
		upgradeTab.pressedSprite = "buy-upgrades-button-inactive";
	}
	
	public void UpgradePressed() {
		// Abort when the panel is invisible
		if (panel.alpha <= 0) {
			Debug.Log("This button Shouldn't be visible.");
			return;
		}

		// The buy panel opens only when the selected car has a model, its xpToUnlock is not
		// negative, and the player's level is at least that value. For example, with xpToUnlock 5,
		// level 5 opens it, level 4 does not, and an xpToUnlock of -1 never does.
		if (CarFactory.GetCarDataModel(garageController.selectedCar) != null &&
			CarFactory.GetCarDataModel(garageController.selectedCar).salesData.xpToUnlock > -1 &&
			game.GetPlayerLevel() >= CarFactory.GetCarDataModel(garageController.selectedCar).salesData.xpToUnlock
		){
			// The panel is placed 270 to the right of and 70 below the pressed button's parent.
			// This relies on UIButton.current, so the method must run from a button click.
			Vector2 _buyPanelPosition = new Vector2(UIButton.current.transform.parent.transform.localPosition.x + 270f, UIButton.current.transform.parent.transform.localPosition.y - 70f);
			Message(BuyPanel.SHOW_BUYPANEL, this, this);
			Message(BuyPanel.SET_BUYPANEL_POSITION, this, _buyPanelPosition);
		}
	}
	
	private void Message( string token, object sender, object message ) {
		MessageSystem msg = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		msg.DispatchMessage(token, sender, message);
	}
}
