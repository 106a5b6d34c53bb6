/*
 * Drives the car upgrade screen: it prices the next level of each upgrade stat for the current
 * car, prices paint colours, and takes cash when the player buys either. Choosing a stat stores it
 * in upgradeType and calls DisplayPrices, which stores the price in currentPriceCash.
 * BuyUpgradeCash later reads both, so a stat must be chosen before buying. A colour is picked
 * through an OPEN_COLOUR_PRICES message, which stores the item in tempColourItem and turns
 * buyModeIsUpgrades off; BuyColourCash acts only while that flag is off. Every panel update goes
 * out as a message through the shared MessageSystem.
 */
using UnityEngine;
using System;
using BrakeToWinModel;

public class CarUpgradeController : MonoBehaviour{
	
	/// <summary>
	/// Of these tokens, only OPEN_COLOUR_PRICES is checked by this class's own message handler.
	/// </summary>
	public static string SHOW_UPGRADE_PANEL = "showUpgradePanel";
	public static string HIDE_UPGRADE_PANEL = "hideUpgradePanel";
	public static string SET_CAR_COLOUR = "setCarColour";
	public static string OPEN_COLOUR_PRICES = "openColourPrices";
	
	public UIGrid coloursGrid;
	public UILabel carNameLabel;
	public UIToggle upgradesButton;
	public GameObject colourPrefab;
	private GameSystem game;
	private UIPanel panel;
	private CarDataModel carData;
	/// <summary>
	/// Stat chosen by the last *BuyOptions call; BuyUpgradeCash and DoUpgrade switch on it.
	/// </summary>
	private Common.UpgradeTypes upgradeType;
	private UIButton selectedUpgrade;
	/// <summary>
	/// Starts as "upgrade", which matches neither "upgrades" nor "colours", so the first
	/// OpenUpgrades or OpenColours call always sends its show message.
	/// </summary>
	private string activeTab = "upgrade";
	
	public UIPanel buyButton;
	private Vector3 pos;
	private GameObject oldCar;
	private GameObject upgradesCurrentChecked;
	/// <summary>
	/// Price last shown for purchase, set by DisplayPrices or BuyColourCash and charged when the
	/// player buys.
	/// </summary>
	private int currentPriceCash = 0;
	/// <summary>
	/// True while an upgrade price is shown and false once a colour is picked; each buy method
	/// returns early in the other mode, so neither charges the other's price.
	/// </summary>
	private bool buyModeIsUpgrades = true;
	/// <summary>
	/// Colour item taken from the last OPEN_COLOUR_PRICES message.
	/// </summary>
	private ColourSelectItem tempColourItem;
	private Transform objTransform;
	private GameObject thisGameObject;
	
	void Start(){
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		// OnDestroy removes this same handler, so the pair must stay matched.
		ms.OnGenericMessage += new BrakeToWinModel.MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
		
		objTransform = transform;
		thisGameObject = objTransform.gameObject;
		game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		panel = gameObject.GetComponent<UIPanel>();
		// carData is set only here, so it stays tied to the car that was current when Start ran.
		carData = CarFactory.GetCarDataModel(game.GetCurrentCar());
		
		UIPanel coloursGridParentPanel = (coloursGrid.transform.parent).GetComponent<UIPanel>();
		
		// The buy button panel takes the horizontal clip offset and softness of the colour grid's
		// parent panel; its clip height also comes from that panel, while the width is fixed at
		// 2000 and the vertical softness at 10.
		buyButton.clipOffset = new Vector2(coloursGridParentPanel.clipOffset.x, 0);
		buyButton.clipping = coloursGridParentPanel.clipping;
		buyButton.clipSoftness = new Vector2(coloursGridParentPanel.clipSoftness.x, 10);
		buyButton.baseClipRegion = new Vector4(0,0,2000,coloursGridParentPanel.baseClipRegion.w);
	}
	
	void OnDestroy(){
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		ms.OnGenericMessage -= new BrakeToWinModel.MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
	}
	
	#region messaging
	void HandleMessagingOnGenericMessage (Message message){
		// Messages with a null payload are dropped before any token is checked.
		if(message.message == null){
			return;
		}
		
		// game is fetched here as well, because a message can arrive before Start has set it.
		if(game == null){
			game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		}
		
		if(message.token == OPEN_COLOUR_PRICES){
			OpenColourPrices(message.message);
		}
	}
	
	void OpenColourPrices(object ob){
		buyModeIsUpgrades = false;
		
		// The payload must be a GameObject carrying a ColourSelectItem; any other payload makes
		// this cast or the lookup below fail.
		GameObject messageObject = (GameObject)ob;
		tempColourItem = messageObject.transform.GetComponent<ColourSelectItem>();
		
		// The colour type's description string is parsed as a Guid and used to look up the
		// colour's data in the game system.
		Guid g = new Guid(Common.DescriptionToString<Common.ColourType>(tempColourItem.colourType));
		ColourDataModel colourData = game.GetColourFromGuid(g);
		
		Vector2 priceData;
		priceData = new Vector2();
		priceData.x = colourData.priceCash;
		// x carries the cash price and y is sent as 2 to BuyPanel.
		priceData.y = 2;
		
		
		PlayerResourceManager prm = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
		// true is sent when the player's cash is below the colour's price.
		if(prm.GetCash() < colourData.priceCash ) {
			Message(BuyPanel.SET_BUYPANEL_BUTTONS, this, true);
		} else{
			Message(BuyPanel.SET_BUYPANEL_BUTTONS, this, false);
		}
		
		Message(BuyPanel.SET_BUYPANEL_PRICES, this, priceData);
		Message(BuyPanel.SHOW_BUYPANEL, this, this);
		Message(BuyPanel.SET_BUYPANEL_POSITION, this, this);
		buyButton.alpha = 1.0f;
	}
	#endregion
	
	#region Show
	void showUpgradePanel(){
		// The object is reactivated before it is shown, since hideUpgradePanel deactivates it.
		if(!thisGameObject.activeSelf){
			thisGameObject.SetActive(true);
		}
		
		panel.alpha = 1;
		// Each show returns to the upgrades tab and upgrade buy mode.
		OpenUpgrades();
	}
	
	void hideUpgradePanel(){
		
		panel.alpha = 0;
		
		thisGameObject.SetActive(false);
		
		// The buy button panel is hidden as well.
		this.buyButton.alpha = 0;
	}
	
	#endregion
	#region upgrades Tabs
	/// <summary>
	/// Hides the buy panel and returns to upgrade buy mode even when the upgrades tab is already
	/// active; only the tab message is skipped in that case.
	/// </summary>
	public void OpenUpgrades(){
		buyModeIsUpgrades = true;
		Message(BuyPanel.HIDE_BUYPANEL, this, this);
		
		if(activeTab == "upgrades"){
			return;
		}
		
		activeTab = "upgrades";
		Message(UpgradeGUI.SHOW_UPGRADES_TAB, this, this);
	}
	
	/// <summary>
	/// This does not change buyModeIsUpgrades; colour mode begins only when OpenColourPrices runs.
	/// </summary>
	public void OpenColours(){
		Message(BuyPanel.HIDE_BUYPANEL, this, this);
		if(activeTab == "colours"){
			return;
		}
		
		activeTab = "colours";
		Message(ColourGUI.SHOW_COLOURS_TAB, this, this);
	}
	#endregion
	#region BuyOptions
	/// <summary>
	/// Each *BuyOptions method records its stat first, so upgradeType changes even when carData is
	/// null or the player level is below xpToUnlock and no price is shown.
	/// </summary>
	public void AccelerationBuyOptions(){
		upgradeType = Common.UpgradeTypes.acceleration;
	
		if(carData == null){
			return;
		}
		
		PlayerResourceManager prm = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
		
		if(prm.GetPlayerLevel() >= carData.salesData.xpToUnlock){
			DisplayPrices(carData.accelerationList.Count, carData.accelerationLevel);
		}
	}
	
	public void TopSpeedBuyOptions(){
		upgradeType = Common.UpgradeTypes.topspeed;
		
		if(carData == null){
			return;
		}
		
		PlayerResourceManager prm = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
		if(prm.GetPlayerLevel() >= carData.salesData.xpToUnlock){
			DisplayPrices(carData.topSpeedList.Count, carData.topSpeedLevel);
		}
		
	}
	
	public void BrakesBuyOptions(){
		upgradeType = Common.UpgradeTypes.brakes;
		
		if(carData == null){
			return;
		}
		
		PlayerResourceManager prm = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
		
		if(prm.GetPlayerLevel() >= carData.salesData.xpToUnlock){
			DisplayPrices(carData.brakeList.Count, carData.brakeLevel);
		}
	}
	
	public void GripBuyOptions(){
		upgradeType = Common.UpgradeTypes.grip;
		
		if(carData == null){
			return;
		}
		
		PlayerResourceManager prm = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
		
		if(prm.GetPlayerLevel() >= carData.salesData.xpToUnlock){
			DisplayPrices(carData.gripList.Count, carData.gripLevel);
		}
	}
	
	public void BoostBuyOptions(){
		upgradeType = Common.UpgradeTypes.boost;
		
		if(carData == null){
			return;
		}
		
		PlayerResourceManager prm = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
		
		if(prm.GetPlayerLevel() >= carData.salesData.xpToUnlock){
			DisplayPrices(carData.boostList.Count, carData.boostLevel);
		}
	}
	
	/// <summary>
	/// limit is the stat's list length and current its level. The price climbs from cashRangeMin at
	/// level 0 to about cashRangeMax at level limit-1. At a maxed level it goes past the max: with
	/// min 100, max 1000 and 4 levels, level 4 gives 100+1200=1300.
	/// </summary>
	void DisplayPrices(int limit, int current){
		if(carData == null){
			return;
		}
		
		Vector2 priceData;
		priceData = new Vector2();
		int startPrice = carData.salesData.cashRangeMin;
		int maxPrice = carData.salesData.cashRangeMax;
		// Integer division runs before the multiply, so the step is truncated: min 100, max 1000,
		// 4 levels gives 900/3=300 per level, and level 2 prices at 100+600=700. A one-entry list
		// has no step and shows the min.
		float rangeX = (limit > 1) ? ((maxPrice - startPrice) / (limit-1) * current) : 0;
		priceData.x = startPrice + rangeX;
		
		PlayerResourceManager prm = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
		
		priceData.y = (prm.GetCash()<(int)priceData.x) ? 1 : 1;
		
		Message(BuyPanel.SET_BUYPANEL_PRICES, this, priceData);
		// BuyUpgradeCash later charges this stored value.
		currentPriceCash = (int)priceData.x;
		
		// true is sent when the player's cash is below the price.
		if(prm.GetCash() < currentPriceCash) {
			Message(BuyPanel.SET_BUYPANEL_BUTTONS, this, true);
		} else{
			Message(BuyPanel.SET_BUYPANEL_BUTTONS, this, false);
		}
		
		buyButton.alpha = 1.0f;
	}
	
	/// <summary>
	/// Refused when cash is short or the chosen stat's level already equals its list length. The
	/// buy or cancel sound plays before the early return.
	/// </summary>
	public void BuyUpgradeCash(){
		
		if(!buyModeIsUpgrades){
			return;
		}
		
		PlayerResourceManager prm = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
		
		bool cannotBuy = false;
		
		if(prm.GetCash() < currentPriceCash)
			cannotBuy = true;
		
		// The default case leaves cannotBuy as the cash check set it.
		switch (upgradeType) {
		case Common.UpgradeTypes.acceleration:
			if (carData.accelerationList.Count == carData.accelerationLevel)
				cannotBuy = true;
			break;
		case Common.UpgradeTypes.boost:
			if (carData.boostList.Count == carData.boostLevel)
				cannotBuy = true;
			break;
		case Common.UpgradeTypes.brakes:
			if (carData.brakeList.Count == carData.brakeLevel)
				cannotBuy = true;
			break;
		case Common.UpgradeTypes.grip:
			if (carData.gripList.Count == carData.gripLevel)
				cannotBuy = true;
			break;
		case Common.UpgradeTypes.topspeed:
			if (carData.topSpeedList.Count == carData.topSpeedLevel)
				cannotBuy = true;
			break;
		default:
			break;
		}
		
		PlayBuySound(cannotBuy);
		if (cannotBuy)
			return;

		
		// Cash is taken before DoUpgrade raises the level.
		prm.RemoveCash(currentPriceCash);
		
		DoUpgrade();
	}
	
	/// <summary>
	/// Raises the chosen stat's level by one while it is below the list length. For acceleration,
	/// brakes, grip and top speed, a maxed level returns early and skips FreezePlayerData and the
	/// repricing. Boost instead sets the level to the list count and carries on.
	/// </summary>
	void DoUpgrade(){
		float currentLevel=0;
		int listCount=0;
		switch (upgradeType) {
		case Common.UpgradeTypes.acceleration:
			currentLevel=carData.accelerationLevel;
			listCount=carData.accelerationList.Count;
			if(currentLevel < listCount){
				carData.accelerationLevel++;
			}else{
				return;
			}
			break;
		case Common.UpgradeTypes.boost:
			currentLevel=carData.boostLevel;
			listCount=carData.boostList.Count;
			
			if(currentLevel < listCount){
				carData.boostLevel++;
			}else{
				carData.boostLevel=listCount;
			}
			break;
		case Common.UpgradeTypes.brakes:
			currentLevel=carData.brakeLevel;
			listCount=carData.brakeList.Count;
			if(currentLevel < listCount){
				carData.brakeLevel++;
			}else{
				return;
			}
			break;
		case Common.UpgradeTypes.grip:
			currentLevel=carData.gripLevel;
			listCount=carData.gripList.Count;
			if(currentLevel < listCount){
				carData.gripLevel++;
			}else{
				return;
			}
			break;
		case Common.UpgradeTypes.topspeed:
			currentLevel=carData.topSpeedLevel;
			listCount=carData.topSpeedList.Count;
			if(currentLevel < listCount){
				carData.topSpeedLevel++;
			}else{
				return;
			}
			break;
		default:
			break;
		}
		// Runs after the cash removal and the level change.
		game.FreezePlayerData();
		Message(Common.ANIMATE_CASH, this, null);
		// currentLevel holds the level from before the increment, so one is added to show the next
		// level's price.
		DisplayPrices(listCount, (int)currentLevel + 1);
	}
	
	/// <summary>
	/// Acts only after OPEN_COLOUR_PRICES has switched to colour mode. The price is read again here
	/// from tempColourItem.guid, while OpenColourPrices found it through colourType.
	/// </summary>
	public void BuyColourCash(){
		
		if(buyModeIsUpgrades){
			return;
		}
		
		PlayerResourceManager prm = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
		
		// The current car's xpToUnlock is compared with the player's level, the same test that
		// gates the upgrade prices.
		if(carData.salesData.xpToUnlock > prm.GetPlayerLevel()){
			print ("Player does not own this car");
			return;
		}
		
		bool cannotBuy = false;
		currentPriceCash = game.GetColourFromGuid(new Guid(tempColourItem.guid)).priceCash;
		if(prm.GetCash() < currentPriceCash)
			cannotBuy = true;
		
		if(tempColourItem == null){
			cannotBuy = true;
		}
		
		PlayBuySound(cannotBuy);
		if (cannotBuy)
			return;
		
		print ("buying colour");
		
		prm.RemoveCash(currentPriceCash);
		
		tempColourItem.SetToUseColour();
		tempColourItem.UseColour();
		
		Message(Common.ANIMATE_CASH, this, null);
		
		// The buy panel closes only after a successful colour purchase.
		Message(BuyPanel.HIDE_BUYPANEL, this, this);
	}
	#endregion
	
	/// <summary>
	/// Plays the cancel sound on a refused purchase and the buy sound otherwise.
	/// </summary>
	void PlayBuySound(bool cannotBuy){
		SoundManager sm = ModelLocator.GetModelInstance<SoundManager>() as SoundManager;
		if (cannotBuy)
			sm.PlaySoundOnce("cancel_01");
		else
			sm.PlaySoundOnce("buy_01");
	}
	
	/// <summary>
	/// Looks up the MessageSystem on every call and dispatches the token, sender and payload to all
	/// its listeners.
	/// </summary>
	void Message(string token, object sender, object message){
		MessageSystem ms = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		ms.DispatchMessage(token, sender, message);
	}
}
