/*
 * Runs a garage screen where the player browses cars on a two-sided rotating platform, buys stat
 * upgrades and paint colours with cash, and picks a car to drive. Most coordination with other UI
 * pieces goes through string tokens dispatched on the shared MessageSystem, and the controller
 * listens for menu-state, player-configured, colour-set and colour-price messages in return. Start
 * waits for the player to be initialised and then builds the first car. Browsing flips the
 * platform half a turn with iTween, spawns the next car at whichever anchor will face the viewer,
 * and destroys the old car after the flip. carData, selectedCar, carPos and currentPriceCash are
 * the shared state that the buy, colour and display methods all read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using BrakeToWinModel;

public class GarageController : MonoBehaviour
{
	public UIGrid coloursGrid;
	public Transform carPlatform;
	public AnimationClip carPlatformFlip;
	public AnimationClip carPlatformFlipReverse;
	public UILabel carNameLabel;
	public GameObject colourPrefab;
	public UIButton downButton;
	public UIButton upButton;
	/// <summary>
	/// Two anchor objects on the platform. Only indexes 0 and 1 are used, and each flip alternates
	/// between them so the new car sits on the side that turns into view.
	/// </summary>
	public GameObject[] carPositions;
	public UIPanel buttonPanel;
	 
	/// <summary>
	/// Seconds a platform flip takes. It is also the delay before the old car is destroyed and
	/// before isRotating is cleared.
	/// </summary>
	public float carRotateTime = 0.75f;
	 
	private GameObject panel;
	private Transform panelTransform;
	private GameSystem game;
	private MessageSystem messaging;
	/// <summary>
	/// Position in the list of existing cars. MoveSelection wraps it, so browsing past either end
	/// loops round.
	/// </summary>
	private int selectedCarIndex;
	public Guid selectedCar;
 
	private GameObject carPos;
	private GameObject carPrefab;
	private UIButton selectedUpgrade;
	private CarDataModel carData;
	private Common.UpgradeTypes upgradeType;
	private GameObject carGUIPrefab;
	private GameObject tempGameObject;
	private GameObject xpRequired;
	private ColourSelectItem tempColourItem;
	private GameObject oldCar;
	/// <summary>
	/// True while a platform flip is running. Spinning, browsing and ShowCurrentCar's flip are all
	/// skipped while it is set.
	/// </summary>
	private bool isRotating;
	private GameObject upgradesCurrentChecked;
	/// <summary>
	/// Last price shown or charged. DisplayPrices and BuyColourCash set it, and BuyUpgradeCash
	/// checks the player's cash against it, so a purchase relies on a price having been displayed
	/// first for the same item.
	/// </summary>
	private int currentPriceCash;
	private UICamera uiCamera;
	Color backgroundColour = new Color (200f, 62f, 62f, 1f);

	/// <summary>
	/// iTween argument table reused for every flip. Start adds the keys, and the browse methods
	/// overwrite only "x" before each rotation. ShowCurrentCar treats a non-null "x" as proof that
	/// Start has run.
	/// </summary>
	Hashtable moveCarPlatform = new Hashtable ();
	/// <summary>
	/// Decides which buy method may spend cash. BuyUpgradeCash needs it true and BuyColourCash
	/// needs it false. OpenColours clears it, while OpenUpgrades, ShowCarSelect and
	/// InitialiseGarage set it.
	/// </summary>
	private bool buyModeIsUpgrades = true;
	
	/// <summary>
	/// Message tokens. This class handles SET_CAR_COLOUR and OPEN_COLOUR_PRICES itself and sends
	/// CAR_SELECTED.
	/// </summary>
	public static string SHOW_CARSELECT = "showCarSelect";
	public static string HIDE_CARSELECT = "hideCarSelect";
	public static string CAR_SELECTED = "carSelected";
	public static string ADD_CAR = "addCar";
	public static string SET_CAR_COLOUR = "setCarColour";
	public static string OPEN_COLOUR_PRICES = "openColourPrices";
	 		
	/// <summary>
	/// Subscribes here and unsubscribes in OnDisable, so a disabled garage stops reacting to
	/// messages. It also caches the UICamera found by tag, whose touch input ToggleInput switches
	/// on and off.
	/// </summary>
	void OnEnable ()
	{
		MessageSystem messageSystem = (MessageSystem)ModelLocator.GetModelInstance<MessageSystem> ();
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
		game = (GameSystem)ModelLocator.GetModelInstance<GameSystem> ();
		panelTransform = transform;
		panel = panelTransform.gameObject;
		xpRequired = transform.Find ("XP Required").gameObject;

		uiCamera = GameObject.FindWithTag ("UICamera").GetComponent<UICamera> ();
	}
 
	void OnDisable ()
	{
		MessageSystem messageSystem = (MessageSystem)ModelLocator.GetModelInstance<MessageSystem> ();
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
 
	/// <summary>
	/// Runs as a coroutine that polls once a frame until playerInitialized is set, because
	/// InitialiseGarage reads the current car and colour from player data.
	/// </summary>
	private IEnumerator Start ()
	{
		while (!game.playerInitialized) {
			yield return null;
		}
		HideCarSelect ();
		InitialiseGarage ();
		// Target pitch is half a turn back from the current angle. MoveUp, MoveDown and
		// ShowCurrentCar overwrite this before each flip.
		moveCarPlatform.Add ("x", carPlatform.transform.eulerAngles.x - 180f);
		moveCarPlatform.Add ("time", carRotateTime);
		moveCarPlatform.Add ("easetype", iTween.EaseType.easeOutQuad);

		//Set buttonPanel settings due to mobile resolution
		UIPanel panel = coloursGrid.transform.parent.GetComponent<UIPanel>();
		// Copies clipping from the colours grid's panel but fixes the horizontal region at width
		// 600 centred on x = -300, so it spans -600 to 0. The vertical centre and height follow
		// the grid's panel.
		buttonPanel.clipOffset = new Vector2 (panel.clipOffset.x, -20);
		buttonPanel.clipping = panel.clipping;
		buttonPanel.clipSoftness = new Vector2 (panel.clipSoftness.x, 10);
		buttonPanel.baseClipRegion = new Vector4 (-300, panel.baseClipRegion.y, 600, panel.baseClipRegion.w);
	}
 
	/// <summary>
	/// Drops every message whose payload is null, whatever its token. It re-fetches game in case a
	/// message arrives before OnEnable has set it.
	/// </summary>
	void HandleMessagingOnGenericMessage (Message message)
	{
		if (message.message == null) {
			return;
		}
		if (game == null) {
			game = (GameSystem)ModelLocator.GetModelInstance<GameSystem> ();
		}
		// Entering the garage state shows the selector. Any other state snaps the platform back to
		// the car in use and hides the garage UI.
		if (message.token == Common.MENU_STATE_CHANGE) {
			switch (game.CurrentMenuState) {
			case GameSystem.GameMenuState.garage:
				ShowCarSelect ();
				break;
			default:
				ShowCurrentCar ();
				HideCarSelect ();
				break;
			}
		}
 
		if (message.token == Common.PLAYER_CONFIGURED) {
			InitialiseGarage ();
		}
 
		if (message.token == SET_CAR_COLOUR) {
			SetCarColour (message.message);
		}
		if (message.token == OPEN_COLOUR_PRICES) {
			OpenColourPrices (message.message);
		}
	}
 
	/////////////////////////////////////////////////      Garage methods      
 
	private void ShowCarSelect ()
	{
		buyModeIsUpgrades = true;
		selectedCarIndex = game.GetCurrentCarIndex (); 
		Message (ScreenBackgroundColour.SET_COLOUR, this, backgroundColour);
		Message (UpgradeGUI.SHOW_UPGRADES_TAB, this, this);
		Message (BuyPanel.HIDE_BUYPANEL, this, this);
		carNameLabel.text = carData.name;
		CheckCarIsUnlocked (); 
		Message (BrakeToWinModel.Common.CAR_MENU_OPENED, this, null);

		ShowPanel ();
	}
	private void HideCarSelect ()
	{
		// The level-requirement label is both faded out and deactivated, matching how CreateNewCar
		// shows and hides it.
		xpRequired.gameObject.GetComponent<UILabel>().alpha = 0f;
		xpRequired.SetActive(false);

		Message (BuyPanel.HIDE_BUYPANEL, this, this);
		Message (UpgradeGUI.HIDE_UPGRADES_TAB, this, this);
		Message (ColourGUI.HIDE_COLOURS_TAB, this, this);
		Message (BrakeToWinModel.Common.CAR_MENU_CLOSED, this, null);
		HidePanel ();
	}
 
	/// <summary>
	/// Acts only when the shown car's unlock level has been reached. It sends the chosen car, then
	/// returns to the main menu, and the broadcast state change also reaches this class's handler,
	/// which hides the garage.
	/// </summary>
	public void GetIn ()
	{
		if (carData != null && game.GetPlayerLevel () >= carData.salesData.xpToUnlock) {
			Message (MenuGUIController.SELECT_CAR, this, selectedCar);
			game.CurrentMenuState = GameSystem.GameMenuState.mainMenu;
			Message (Common.MENU_STATE_CHANGE, this, GameSystem.GameMenuState.mainMenu);
		} 
	}

	public void ItemPressed(GameObject go) {
		Message (GetInCarButton.DISABLE_BUTTON, this, this);
	}

	/// <summary>
	/// Pressing and releasing start and stop the car's spin. Both are ignored during a platform
	/// flip so a spin cannot begin mid-rotation.
	/// </summary>
	public void ButtonDown ()
	{
		if (isRotating == false) {
			Message (BuyPanel.HIDE_BUYPANEL, this, this);
			Message (SprayShopCarBehaviours.ROTATE_CAR_BEGIN, this, this);
		}
	}
 
	public void ButtonUp ()
	{
		if (isRotating == false) {
			Message (SprayShopCarBehaviours.ROTATE_CAR_END, this, this);
		}
	}
 
	/// <summary>
	/// Blocks touch for a fixed 0.75 s, which matches the default carRotateTime. It steps the index
	/// back and aims the platform half a turn back. MoveDown mirrors this going forward.
	/// </summary>
	public void MoveUp ()
	{
		if (isRotating == false) {
			DisableInput ();
			Invoke("EnableInput", .75f);
			selectedCarIndex--;
			moveCarPlatform ["x"] = carPlatform.transform.eulerAngles.x - 180f;
			MoveSelection ();
		}
	}
 
	public void MoveDown ()
	{	
		if (isRotating == false) {
			DisableInput ();
			Invoke("EnableInput", .75f);
			selectedCarIndex++;
			moveCarPlatform ["x"] = carPlatform.transform.eulerAngles.x + 180f;
			MoveSelection ();
		}
	}
 
	/// <summary>
	/// Hides the tabs and stops any spin before the flip starts. The index must be wrapped before
	/// it is used to look up the car. Example: with 4 cars, index -1 becomes 3 and index 4 becomes
	/// 0.
	/// </summary>
	private void MoveSelection ()
	{
		Message (BuyPanel.HIDE_BUYPANEL, this, this);
		Message (UpgradeGUI.HIDE_UPGRADES_TAB, this, this);
		Message (ColourGUI.HIDE_COLOURS_TAB, this, this);

		Message (SprayShopCarBehaviours.ROTATE_CAR_END, this, this);
		// Switches to the other anchor, the one that faces the viewer once the half-turn ends.
		carPos = carPos == carPositions[0] ? carPositions[1] : carPositions[0];

		isRotating = true;
		Invoke ("OnPlatformRotateComplete", carRotateTime);
		iTween.RotateTo (carPlatform.gameObject, moveCarPlatform);
		if (selectedCarIndex < 0) {
			selectedCarIndex = game.GetNumberOfExistingCars () - 1;
		} else if (selectedCarIndex > game.GetNumberOfExistingCars () - 1) {
			selectedCarIndex = 0;
		}
 
		selectedCar = game.GetAllExistingCarsAsAList () [selectedCarIndex].modelID;
		carData = CarFactory.GetCarDataModel (selectedCar);
		Message (CAR_SELECTED, this, selectedCar);
		CreateNewCar ();
	}
 
	/// <summary>
	/// Invoked carRotateTime after the flip starts. It allows browsing again and brings back the
	/// upgrades tab.
	/// </summary>
	private void OnPlatformRotateComplete ()
	{
		isRotating = false;
		Message (UpgradeGUI.SHOW_UPGRADES_TAB, this, this);
	}
 
	private void CreateNewCar ()
	{
		// Disables the outgoing car's colour settings component before the new car is spawned and
		// its colour message is sent 0.1 s later.
		if (carPrefab != null) {
			carPrefab.transform.GetComponent<CarColourSettings> ().enabled = false;
		}
 
		// The outgoing car is kept in oldCar and destroyed only after carRotateTime, so it stays
		// visible while it rotates away.
		oldCar = carPrefab;
		Invoke ("DestroyPreviousCar", carRotateTime);
		Invoke ("DefaultCarColour", .1f);
		
		// Loads the Resources prefab named by the car's prefabName plus "_SprayShop". Parenting it
		// to the platform makes it turn with later flips.
		carPrefab = Instantiate (Resources.Load (carData.prefabName + "_SprayShop", typeof(GameObject)), carPos.transform.position, carPos.transform.rotation) as GameObject;
		carPrefab.transform.parent = carPlatform;
		carNameLabel.text = carData.name;
		// A locked car shows the level it needs and is sent CreateSilouette. An unlocked car hides
		// the label.
		if (!CheckCarIsUnlocked ()) {
			xpRequired.SetActive (true);
			xpRequired.gameObject.GetComponent<UILabel> ().alpha = 1f;
			xpRequired.gameObject.GetComponent<UILabel> ().text = "Unlocked at level " + carData.salesData.xpToUnlock.ToString ();
			carPrefab.SendMessage ("CreateSilouette");
		} else {
			xpRequired.gameObject.GetComponent<UILabel> ().alpha = 0f;
			xpRequired.SetActive (false);
		}
	}
 
	void DefaultCarColour ()
	{
		ColourDataModel c = game.GetColourFromGuid (carData.currentColour);
		Message (CarColourSettings.SET_CAR_COLOUR, this, c.modelID.ToString ());
	}
 
	/// <summary>
	/// Returns the display to the car actually in use. If carPos is unset, it defaults to the
	/// higher of the two anchors. When the shown car differs, the platform flips only if no flip is
	/// running and Start has filled moveCarPlatform. The car is then replaced at once, the old one
	/// is destroyed after 0.25 s, and its colour is applied directly instead of after a delay.
	/// </summary>
	private void ShowCurrentCar ()
	{
		if (!game.playerInitialized) {
			return;
		}
		if (carPos == null) {
			if (carPositions [0].transform.position.y > carPositions [1].transform.position.y) {
				carPos = carPositions [0];
			} else {
				carPos = carPositions [1];
			}
		}
		// Compares the car in use with the car at the current index, which has not been wrapped
		// yet at this point.
		if (game.GetCurrentCar () != game.GetAllExistingCarsAsAList () [selectedCarIndex].modelID) {			
			if (!isRotating && moveCarPlatform ["x"] != null) {
				selectedCarIndex--;
				moveCarPlatform ["x"] = carPlatform.transform.eulerAngles.x - 180f;
				Message (BuyPanel.HIDE_BUYPANEL, this, this);
				Message (UpgradeGUI.HIDE_UPGRADES_TAB, this, this);
				Message (ColourGUI.HIDE_COLOURS_TAB, this, this);
				Message (SprayShopCarBehaviours.ROTATE_CAR_END, this, this);
				carPos = carPos == carPositions [0] ? carPositions [1] : carPositions [0];

				isRotating = true;
				Invoke ("OnPlatformRotateComplete", carRotateTime);
				iTween.RotateTo (carPlatform.gameObject, moveCarPlatform);
				if (selectedCarIndex < 0) {
					selectedCarIndex = game.GetNumberOfExistingCars () - 1;
				} else if (selectedCarIndex > game.GetNumberOfExistingCars () - 1) {
					selectedCarIndex = 0;
				}
			}

			selectedCar = game.GetCurrentCar ();
			carData = CarFactory.GetCarDataModel (game.GetCurrentCar ());
			oldCar = carPrefab;
			Invoke ("DelayedDestroy", 0.25f);
			carPrefab = Instantiate (Resources.Load (carData.prefabName + "_SprayShop", typeof(GameObject)), carPos.transform.position, carPos.transform.rotation) as GameObject;
			carPrefab.transform.parent = carPlatform;
			carNameLabel.text = carData.name;
			ColourDataModel c = game.GetColourFromGuid (carData.currentColour);
			Message (CarColourSettings.SET_CAR_COLOUR, this, c.modelID.ToString ());
		}
	}

	/// <summary>
	/// Invoke target used by ShowCurrentCar's shorter destroy delay.
	/// </summary>
	void DelayedDestroy(){
		DestroyPreviousCar();
	}
 
	void DestroyPreviousCar ()
	{
		UnityEngine.Object.Destroy (oldCar);
	}
 
	/// <summary>
	/// Returns true only when carData exists, its unlock value is 0 or more, and the player's level
	/// has reached it. It also enables or disables the get-in button to match. Example: level 5
	/// against xpToUnlock 5 counts as unlocked. A null carData or a negative unlock value returns
	/// false and sends no button message.
	/// </summary>
	bool CheckCarIsUnlocked ()
	{
		bool isUnlocked = false;
 
		if (carData != null && carData.salesData.xpToUnlock > -1) {
			if (game.GetPlayerLevel () >= carData.salesData.xpToUnlock) {
				isUnlocked = true;
				Message (GetInCarButton.ENABLE_BUTTON, this, this);
			} else {
				isUnlocked = false;
				Message (GetInCarButton.DISABLE_BUTTON, this, this);
			}
		}
 
		return isUnlocked;
	}
 
	/// <summary>
	/// Sends the price to the buy panel and keeps it in currentPriceCash for BuyUpgradeCash.
	/// SET_BUYPANEL_BUTTONS receives true when the player's cash is below the price.
	/// </summary>
	private void DisplayPrices (int limit, int current)
	{
		if (carData != null) {
			Vector2 prices = new Vector2 ();
			int min = carData.salesData.cashRangeMin;
			int max = carData.salesData.cashRangeMax;
			prices.x = min;
			// Integer maths: the step is (max - min) / (limit - 1), truncated, then times the
			// current level. With min 1000, max 5000 and 5 upgrade levels, level 2 costs 1000 +
			// (4000 / 4) * 2 = 3000. A list with a single entry has no step and shows the min.
			var priceIncrease = (limit > 1) ? (max - min) / (limit - 1) * current : 0;
			prices.x += priceIncrease;
			PlayerResourceManager playerResources = ModelLocator.GetModelInstance<PlayerResourceManager> () as PlayerResourceManager;
			prices.y = (playerResources.GetCash () < (int)prices.x) ? 1f : 1f;
			Message (BuyPanel.SET_BUYPANEL_PRICES, this, prices);
			currentPriceCash = (int)prices.x;
				
			if (playerResources.GetCash () < currentPriceCash) {	
				Message (BuyPanel.SET_BUYPANEL_BUTTONS, this, true);
			} else {
				Message (BuyPanel.SET_BUYPANEL_BUTTONS, this, false);
			}
		}
	}
 
	/// <summary>
	/// Records which stat a later BuyUpgradeCash will buy, then shows the price for the next level.
	/// Price display is skipped for a locked car. The four methods below do the same for their own
	/// stat.
	/// </summary>
	public void AccelerationBuyOptions ()
	{
		upgradeType = Common.UpgradeTypes.acceleration;
		if (carData != null) {
			PlayerResourceManager playerResources = ModelLocator.GetModelInstance<PlayerResourceManager> () as PlayerResourceManager;
			if (playerResources.GetPlayerLevel () >= carData.salesData.xpToUnlock) {
				DisplayPrices (carData.accelerationList.Count, carData.accelerationLevel);
			}
		}
	}
 
	public void TopSpeedBuyOptions ()
	{
		upgradeType = Common.UpgradeTypes.topspeed;
		if (carData != null) {
			PlayerResourceManager playerResources = ModelLocator.GetModelInstance<PlayerResourceManager> () as PlayerResourceManager;
			if (playerResources.GetPlayerLevel () >= carData.salesData.xpToUnlock) {
				DisplayPrices (carData.topSpeedList.Count, carData.topSpeedLevel);
			}
		}
	}
 
	public void BrakesBuyOptions ()
	{
		upgradeType = Common.UpgradeTypes.brakes;
		if (carData != null) {
			PlayerResourceManager playerResources = ModelLocator.GetModelInstance<PlayerResourceManager> () as PlayerResourceManager;
			if (playerResources.GetPlayerLevel () >= carData.salesData.xpToUnlock) {
				DisplayPrices (carData.brakeList.Count, carData.brakeLevel);
			}
		}
	}
 
	public void GripBuyOptions ()
	{
		upgradeType = Common.UpgradeTypes.grip;
		if (carData != null) {
			PlayerResourceManager playerResources = ModelLocator.GetModelInstance<PlayerResourceManager> () as PlayerResourceManager;
			if (playerResources.GetPlayerLevel () >= carData.salesData.xpToUnlock) {
				DisplayPrices (carData.gripList.Count, carData.gripLevel);
			}
		}
	}
	
	public void BoostBuyOptions ()
	{
		upgradeType = Common.UpgradeTypes.boost;
		if (carData != null) {
			PlayerResourceManager playerResources = ModelLocator.GetModelInstance<PlayerResourceManager> () as PlayerResourceManager;
			if (playerResources.GetPlayerLevel () >= carData.salesData.xpToUnlock) {
				DisplayPrices (carData.boostList.Count, carData.boostLevel);
			}
		}
	}
	 
	/// <summary>
	/// Checks, in order, the buy mode, the unlock level, the cash against the displayed price, and
	/// whether the stat is already full. A stat is full when its level equals its list count. Cash
	/// is removed only after every check passes. carData is reloaded from CarFactory for
	/// selectedCar before the stat check.
	/// </summary>
	public void BuyUpgradeCash ()
	{
		if (buyModeIsUpgrades == false) {
			return;
		}
		PlayerResourceManager playerResources = ModelLocator.GetModelInstance<PlayerResourceManager> () as PlayerResourceManager;
 
		if (carData.salesData.xpToUnlock > playerResources.GetPlayerLevel ()) {
			return;
		}
		carData = CarFactory.GetCarDataModel (selectedCar); 
		if (playerResources.GetCash () < currentPriceCash) {					
			return;
		}
		switch (upgradeType) {
		case Common.UpgradeTypes.acceleration:
			if (carData.accelerationList.Count == carData.accelerationLevel) {
				return;
			}
			
			break;
		case Common.UpgradeTypes.boost:
			if (carData.boostLevel == carData.boostList.Count) {
				return;
			}
			break;
		case Common.UpgradeTypes.brakes:
			if (carData.brakeList.Count == carData.brakeLevel) {
				return;
			}			
			break;
		case Common.UpgradeTypes.grip:
			if (carData.gripList.Count == carData.gripLevel) {
				return;
			}			
			break;
		case Common.UpgradeTypes.topspeed:
			if (carData.topSpeedList.Count == carData.topSpeedLevel) {
				return;
			}
			break;
		default:
			return;
		}
		playerResources.RemoveCash (currentPriceCash);
		Message (Common.ANIMATE_CASH, this, null);
		DoUpgrade ();
	}
 
	/// <summary>
	/// Raises the chosen stat's level by one while it is below its list count. It then calls
	/// game.FreezePlayerData, refreshes the pips and reports success. Finally it shows the price of
	/// the next level. Example: acceleration at level 2 of 5 becomes 3, then DisplayPrices(5, 3)
	/// runs.
	/// </summary>
	private void DoUpgrade ()
	{
		float count = 0;
		int limit = 0;
		switch (upgradeType) {
		case Common.UpgradeTypes.acceleration:
 
			count = carData.accelerationLevel;
			limit = carData.accelerationList.Count;
			if (count < limit) {
				carData.accelerationLevel++;
				count = carData.accelerationLevel;
			} else {			
				return;
			}
			break;
		case Common.UpgradeTypes.boost:
			count = carData.boostLevel;
			limit = carData.boostList.Count;
			if (count < limit) {
 
				carData.boostLevel++;
				count = carData.boostLevel;
			} else {
				return;
			}
			break;
		case Common.UpgradeTypes.brakes:
			count = carData.brakeLevel;
			limit = carData.brakeList.Count;
			if (count < limit) {
 
				carData.brakeLevel++;
				count = carData.brakeLevel;
			} else {
				return;
			}
			break;
		case Common.UpgradeTypes.grip:
			count = carData.gripLevel;
			limit = carData.gripList.Count;
			if (count < limit) {
 
				carData.gripLevel++;
				count = carData.gripLevel;
			} else {
				return;
			}
			break;
		case Common.UpgradeTypes.topspeed:
			count = carData.topSpeedLevel;
			limit = carData.topSpeedList.Count;
			if (count < limit) {
 
				carData.topSpeedLevel++;
				count = carData.topSpeedLevel;
			} else {
				return;
			}
			break;
		default:
			return;
		}
		game.FreezePlayerData ();
		Message (UpgradePipManager.UPDATE_PIPS, this, upgradeType);
		Message (BuyPanel.BUY_SUCCESSFUL, this, null);
		DisplayPrices (limit, (int)count);
	}
 
	/// <summary>
	/// Switches to colour mode. On the first open, when the grid is empty, it builds one item per
	/// existing colour and marks the car's current colour as owned. Later opens only refresh the
	/// items: a locked car has all item buttons disabled, and otherwise each item shows apply or
	/// buy depending on ownership. The grid layout is deferred by 0.01 s through Reposition.
	/// </summary>
	public void OpenColours ()
	{
		buyModeIsUpgrades = false;
		Message (BuyPanel.HIDE_BUYPANEL, this, this);
		Message (ColourGUI.SHOW_COLOURS_TAB, this, this);
		PlayerResourceManager playerResources = ModelLocator.GetModelInstance<PlayerResourceManager> () as PlayerResourceManager;
		bool lockGroup = false;
		if (carData.salesData.xpToUnlock > playerResources.GetPlayerLevel ()) {
			lockGroup = true;
		}
		if (coloursGrid.transform.childCount <= 0) {
			List<ColourDataModel> colours = game.GetAllExistingColoursAsAList ();
			for (int i=0; i<colours.Count; i++) {
				// ColourType values are taken by position, so the i-th colour model is paired with
				// the i-th enum value.
				Common.ColourType ctype = (Common.ColourType)Enum.GetValues (typeof(Common.ColourType)).GetValue (i);
				GameObject go = Instantiate (colourPrefab) as GameObject;
				go.transform.GetComponent<ColourSelectItem> ().colourType = ctype;
				go.transform.parent = coloursGrid.transform;
				go.transform.localScale = new Vector3 (1, 1, 1);
				go.transform.GetComponent<ColourSelectItem> ().guid = colours [i].modelID.ToString ();
 
				if (carData.currentColour.ToString () == go.transform.GetComponent<ColourSelectItem> ().guid) {
					game.SetColourToOwned (carData.currentColour);
				}
				if(lockGroup)
						go.transform.GetComponent<ColourSelectItem> ().DisableAllButtons ();
			}
		} else {		
				// set up each colour item here depending on ownership etc
			for (int i = 0; i < coloursGrid.transform.childCount; i++) {
				if(lockGroup)
						coloursGrid.transform.GetChild(i).transform.GetComponent<ColourSelectItem> ().DisableAllButtons ();
						else{
				Guid c = new Guid (coloursGrid.transform.GetChild (i).transform.GetComponent<ColourSelectItem> ().guid);
				ColourDataModel model = game.GetColourFromGuid (c);
				if (model.isOwned) {
					coloursGrid.transform.GetChild (i).transform.GetComponent<ColourSelectItem> ().ShowApplyButton ();
				} else {
					coloursGrid.transform.GetChild (i).transform.GetComponent<ColourSelectItem> ().ShowBuyButton ();
				}
						}
			}
		}
		Invoke ("Reposition", .01f);
	}
 
	void Reposition ()
	{
		coloursGrid.Reposition ();
	}
 
	/// <summary>
	/// Works only in colour mode, for an unlocked car, and after OpenColourPrices has chosen an
	/// item. The price is looked up again from the item's guid before cash is checked and removed,
	/// then the item is switched to its use state and applied.
	/// </summary>
	public void BuyColourCash ()
	{
		if (buyModeIsUpgrades == true) {
			return;
		}
		PlayerResourceManager playerResources = ModelLocator.GetModelInstance<PlayerResourceManager> () as PlayerResourceManager;
 
		if (carData.salesData.xpToUnlock > playerResources.GetPlayerLevel ()) {
			return;
		}
		if (tempColourItem == null) {
			return;
		}
		currentPriceCash = game.GetColourFromGuid (new Guid (tempColourItem.guid)).priceCash;
		if (playerResources.GetCash () < currentPriceCash) {					
			return;
		}
		playerResources.RemoveCash (currentPriceCash);
		tempColourItem.SetToUseColour ();
		tempColourItem.UseColour ();
		Message (Common.ANIMATE_CASH, this, null);

		Message (BuyPanel.HIDE_BUYPANEL, this, this);
		Message (BuyPanel.BUY_SUCCESSFUL, this, null);
	}
	 

	/// <summary>
	/// The payload must be a Guid string, because new Guid throws on anything else. It becomes
	/// carData's current colour, and game.FreezePlayerData is called.
	/// </summary>
	private void SetCarColour (object ob)
	{
		Guid g = new Guid ((string)ob);
 
		carData.currentColour = g;
 
		game.FreezePlayerData ();
	}
 
	/// <summary>
	/// The payload is the pressed colour item's GameObject, which is kept for BuyColourCash. The
	/// price shown here comes from the item's colourType description parsed as a Guid, not from its
	/// guid field.
	/// </summary>
	private void OpenColourPrices (object ob)
	{
		
		tempGameObject = (GameObject)ob;
 
		tempColourItem = tempGameObject.transform.GetComponent<ColourSelectItem> ();
 
		Guid c = new Guid (Common.DescriptionToString <Common.ColourType> (tempColourItem.colourType));
		ColourDataModel model = game.GetColourFromGuid (c);
		Vector2 prices = new Vector2 ();
		prices.x = model.priceCash;
		prices.y = 2f;
		PlayerResourceManager playerResources = ModelLocator.GetModelInstance<PlayerResourceManager> () as PlayerResourceManager;
		if (playerResources.GetCash () < model.priceCash) {	
			Message (BuyPanel.SET_BUYPANEL_BUTTONS, this, true);
		} else {
			Message (BuyPanel.SET_BUYPANEL_BUTTONS, this, false);
		}
		Message (BuyPanel.SET_BUYPANEL_PRICES, this, prices);
		Message (BuyPanel.SHOW_BUYPANEL, this, this);
		Message (BuyPanel.SET_BUYPANEL_POSITION, this, this);
	}
 
	public void OpenUpgrades ()
	{
		buyModeIsUpgrades = true;
		Message (BuyPanel.HIDE_BUYPANEL, this, this);
		Message (UpgradeGUI.SHOW_UPGRADES_TAB, this, this);
		Message (ColourGUI.HIDE_COLOURS_TAB, this, this);
	}
	
	/// <summary>
	/// Slides the right panel from x = 400 to 0 over 0.2 s, setting the panel alpha to 1 when the
	/// slide starts. It re-enables and fades in the three buttons and blocks touch for 0.4 s.
	/// </summary>
	private void ShowPanel(){
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 400f, "to", 0f, "onupdatetarget", base.gameObject, "onupdate", "OnAnimateRightPanel","onstart","SetAlpha","onstarttarget",base.gameObject,"onstartparams",1f, "easetype", iTween.EaseType.linear, "time", 0.2f));

		UISprite getInButton = transform.FindChild("Get In Button").GetComponent<UISprite>();
		getInButton.GetComponent<UIButton>().isEnabled = true;
		TweenAlpha.Begin(getInButton.gameObject,.2f,1f);

		UISprite downButton = transform.FindChild("Down Button").GetComponent<UISprite>();
		downButton.GetComponent<UIButton>().isEnabled = true;
		TweenAlpha.Begin(downButton.gameObject,.2f,1f);

		UISprite upButton = transform.FindChild("Up Button").GetComponent<UISprite>();
		upButton.GetComponent<UIButton>().isEnabled = true;
		TweenAlpha.Begin(upButton.gameObject,.2f,1f);
			
		Message(UpgradePipManager.UPDATE_PIPS, this, upgradeType);
		DisableInput();
		Invoke("EnableInput", .4f);
	}
	/// <summary>
	/// Used as Invoke targets, so touch can be re-enabled on a timer after a flip or slide.
	/// </summary>
	void DisableInput(){
		ToggleInput (false);
	}
	void EnableInput(){
		ToggleInput (true);
	}
	void ToggleInput(bool enabled){
		uiCamera.useTouch = enabled;
	}
	/// <summary>
	/// Reverses ShowPanel. The alpha drops to 0 only when the slide completes, so the panel stays
	/// visible while it moves out.
	/// </summary>
	private void HidePanel(){
		iTween.ValueTo(base.gameObject, iTween.Hash("from", 0f, "to", 400f, "onupdatetarget", base.gameObject, "onupdate", "OnAnimateRightPanel","oncomplete","SetAlpha","oncompletetarget",base.gameObject,"oncompleteparams",0f,"easetype", iTween.EaseType.linear, "time", 0.2f));

		UISprite getInButton = transform.FindChild("Get In Button").GetComponent<UISprite>();
		getInButton.GetComponent<UIButton>().isEnabled = false;
		TweenAlpha.Begin(getInButton.gameObject,.2f,0f);
		
		
		UISprite downButton = transform.FindChild("Down Button").GetComponent<UISprite>();
		downButton.GetComponent<UIButton>().isEnabled = false;
		TweenAlpha.Begin(downButton.gameObject,.2f,0f);

		UISprite upButton = transform.FindChild("Up Button").GetComponent<UISprite>();
		upButton.GetComponent<UIButton>().isEnabled = false;
		TweenAlpha.Begin(upButton.gameObject,.2f,0f);
	}
	private void SetAlpha(float alpha){
		panel.GetComponent<UIPanel>().alpha = alpha;
	}
	/// <summary>
	/// Called by iTween on each update with the interpolated value. It looks up the nested panel
	/// every call and changes only its local x.
	/// </summary>
	private void OnAnimateRightPanel(float _val){
		Transform target = transform.FindChild("Right Side Anchor/Right Side Panel");
		Vector3 position = target.localPosition;
		position.x = _val;
		target.localPosition = position;
		
	}
	
	/// <summary>
	/// Plays the cancel sound when the purchase cannot go ahead, otherwise the click sound.
	/// </summary>
	private void PlayBuySound (bool cannotBuy)
	{
		SoundManager sound = ModelLocator.GetModelInstance<SoundManager>() as SoundManager;
		if (cannotBuy) {
			sound.PlaySoundOnce("cancel_01");
		} else {
			sound.PlaySoundOnce("click_01");
		}
	}
	 
 
	////////////////////////////////////////////////
	// HELPERS 
	//  
	private void InitialiseGarage ()
	{ 
		// Runs from Start and again on PLAYER_CONFIGURED. It resets to upgrade mode and the higher
		// anchor, loads the player's current car and colour, and spawns that car.
		buyModeIsUpgrades = true;
		if (carPositions [0].transform.position.y > carPositions [1].transform.position.y) {
			carPos = carPositions [0];
		} else {
			carPos = carPositions [1];
		}
		selectedCarIndex = game.GetCurrentCarIndex (); 
		selectedCar = game.GetCurrentCar ();
		carData = CarFactory.GetCarDataModel (selectedCar);
		ColourDataModel c = game.GetColourFromGuid (carData.currentColour);
		Message (CarColourSettings.SET_CAR_COLOUR, this, c.modelID.ToString ());
		CreateNewCar ();
	}
	/// <summary>
	/// Looks up the MessageSystem on every call and dispatches the token, sender and payload.
	/// </summary>
	private void Message (string token, object sender, object message)
	{
		MessageSystem messaging = (MessageSystem)ModelLocator.GetModelInstance<MessageSystem> ();
		messaging.DispatchMessage (token, sender, message);
	}
}
