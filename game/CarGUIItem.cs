/*
 * Fills one car's row in an upgrade list from a CarDataModel and lets the player buy stat levels
 * for it with cash. SetItemData must run before any Add method, because it stores the model and
 * builds the ten-step price table that every purchase reads. Each Add method checks the shared
 * model and the player's cash from PlayerResourceManager, raises one level, takes the cash and
 * refreshes that stat's slider and price label. While enabled the item listens on the
 * MessageSystem for the lock-toggle token, and the layout setters size it to a grid cell and point
 * its button messages at a parent object.
 */
using UnityEngine;
using BrakeToWinModel;

public class CarGUIItem : MonoBehaviour {

	/// <summary>
	/// Message token that routes a generic message to ToggleLock, matched by string equality in the
	/// handler.
	/// </summary>
	public static string TOGGLE_LOCK = "carToggleLock";
	
	public UILabel nameLabel;
	
	public UIButton buyButton;
		
	public UISprite icon;
	
	public UISlider accelSlider;
	public UISlider topSpeedSlider;
	public UISlider gripSlider;
	public UISlider brakeSlider;
	
	public UIButton addAccelPoint;
	public UIButton addTopSpeedPoint;
	public UIButton addGripPoint;
	public UIButton addBrakesPoint;
	
	/// <summary>
	/// Price of the next level for each stat, read from cashRange at the stat's current level and
	/// shown on the matching add button.
	/// </summary>
	private int accelPrice;
	private int topSpeedPrice;
	private int gripPrice;
	private int brakesPrice;
	
	[HideInInspector]
	public int index;
	
	/// <summary>
	/// Holds the model ID as a string, set in SetItemData.
	/// </summary>
	public string guid;
	
	/// <summary>
	/// Copied from salesData.xpToUnlock in SetItemData.
	/// </summary>
	public int starsToUnlock;
	
	private CarDataModel model;
	
	/// <summary>
	/// Ten cash prices, one per level index, filled by InflateCashPriceTable from the model's sales
	/// range.
	/// </summary>
	private int[] cashRange = new int[10];
	
	// Use this for initialization
	void OnEnable () {
			
		// Subscribing in OnEnable and removing in OnDisable keeps the handler attached only while
		// the object is active.
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
	}
	
	void OnDisable(){
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}

	// Use this for initialization
	void Start () {

	}

	void HandleMessagingOnGenericMessage (Message message)
	{
		if(message.token == TOGGLE_LOCK){
			ToggleLock(message.message);	
		}
	}
	
	void ToggleLock(object ob){
		// The payload must be a boxed int or this cast throws.
		int stars = (int)ob;
	}
	
	/// <summary>
	/// Stores the model and rebuilds the price table before touching any widget, because every
	/// price lookup below indexes that table.
	/// </summary>
	public void SetItemData(CarDataModel data){
		model = data;
		InflateCashPriceTable();
		
		string cName = data.name;
		// Names shorter than seven characters get two trailing spaces appended to the label text.
		if(cName.Length<7){
			cName = data.name + "  ";
		}
		nameLabel.text = cName;
		
		starsToUnlock = data.salesData.xpToUnlock;
		guid = data.modelID.ToString();
		
		icon.spriteName = data.modelID.ToString();
		
		// Sliders run from 0 to 1, so each level is scaled by a tenth: level 3 shows 0.3.
		accelSlider.value = data.accelerationLevel * .1f;
		topSpeedSlider.value = data.topSpeedLevel * .1f;
		gripSlider.value = data.gripLevel * .1f;
		brakeSlider.value = data.brakeLevel * .1f;
		
		// The shown price is the table entry at the current level, so a car at acceleration level
		// 2 shows cashRange[2].
		accelPrice = cashRange[data.accelerationLevel];
		// Each add button's price text lives on a child object named Label.
		addAccelPoint.transform.FindChild("Label").transform.GetComponent<UILabel>().text = accelPrice.ToString();
		
		topSpeedPrice = cashRange[data.topSpeedLevel];
		addTopSpeedPoint.transform.FindChild("Label").transform.GetComponent<UILabel>().text = topSpeedPrice.ToString();
		
		gripPrice = cashRange[data.gripLevel];
		addGripPoint.transform.FindChild("Label").transform.GetComponent<UILabel>().text = gripPrice.ToString();
		
		brakesPrice = cashRange[data.brakeLevel];
		addBrakesPoint.transform.FindChild("Label").transform.GetComponent<UILabel>().text = brakesPrice.ToString();

		
	}
	
	/// <summary>
	/// Builds an arithmetic series: the first entry is the minimum and each later one adds (max -
	/// min) / 10 with integer division. For min 100 and max 1100 the step is 100, giving 100, 200
	/// up to 1000, so the last entry is one step below the maximum; for min 0 and max 95 the step
	/// is 9 and the table ends at 81.
	/// </summary>
	void InflateCashPriceTable(){
		int min =  model.salesData.cashRangeMin;
		int max =  model.salesData.cashRangeMax;
		int range = (max - min) / cashRange.Length;
		
		for(int i = 0; i < cashRange.Length; i++){
			if(i==0){
				cashRange[i] = min;
			} else {
				cashRange[i] = cashRange[i-1] + range;
			}
		}
	}
	
	public void SetName(string newName){
		transform.name = newName;
	}
	
	public void SetIndex(int newIndex){
		index = newIndex;
	}
	
	public void SetTarget(GameObject go){
	}
	
	/// <summary>
	/// Matches the collider and the panel clip region to the grid cell so the whole cell is
	/// clickable and clipped to its size.
	/// </summary>
	public void SetContainer(Vector2 cell){
		transform.GetComponent<BoxCollider>().size = new Vector3(cell.x, cell.y, 1);
		transform.GetComponent<UIPanel>().baseClipRegion = new Vector4(0, 0, cell.x, cell.y);
	}
	
	public void SetParent(GameObject go){
		// Redirects every UIButtonMessage on this object to the given target.
		UIButtonMessage[] buttons = transform.GetComponents<UIButtonMessage>();
		foreach(UIButtonMessage b in buttons){
			b.target = go;	
		}
	}
	
	/// <summary>
	/// Charges the current price only when the player can afford it and the stat is below its
	/// list's last level, as the upgrade controllers do, then raises the level and shows the price
	/// of the next level.
	/// </summary>
	public void AddAccel(GameObject go){
		PlayerResourceManager pResourceManager = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
		if(model.accelerationLevel < model.accelerationList.Count && pResourceManager.GetCash() >= accelPrice){
			// The level rises before the cash is taken, and the next price is then read at the new
			// level.
			model.accelerationLevel++;
			pResourceManager.RemoveCash(accelPrice);
			accelSlider.value = model.accelerationLevel * .1f;
			accelPrice = cashRange[model.accelerationLevel];
			addAccelPoint.transform.FindChild("Label").transform.GetComponent<UILabel>().text = accelPrice.ToString();
		}
	}
	
	/// <summary>
	/// Same flow as AddAccel for top speed, checked against topSpeedList and charged at
	/// topSpeedPrice.
	/// </summary>
	public void AddTopSpeed(GameObject go){
		PlayerResourceManager pResourceManager = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
		if(model.topSpeedLevel < model.topSpeedList.Count && pResourceManager.GetCash() >= topSpeedPrice){
			model.topSpeedLevel++;
			pResourceManager.RemoveCash(topSpeedPrice);
			topSpeedSlider.value = model.topSpeedLevel * .1f;
			topSpeedPrice = cashRange[model.topSpeedLevel];
			addTopSpeedPoint.transform.FindChild("Label").transform.GetComponent<UILabel>().text = topSpeedPrice.ToString();
		}
	}
	
	/// <summary>
	/// Same flow as AddAccel for grip, checked against gripList and charged at gripPrice.
	/// </summary>
	public void AddGrip(GameObject go){
		PlayerResourceManager pResourceManager = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
		if(model.gripLevel < model.gripList.Count && pResourceManager.GetCash() >= gripPrice){
			model.gripLevel++;
			pResourceManager.RemoveCash(gripPrice);
			gripSlider.value = model.gripLevel * .1f;
			gripPrice = cashRange[model.gripLevel];
			addGripPoint.transform.FindChild("Label").transform.GetComponent<UILabel>().text = gripPrice.ToString();
		}
	}
	
	/// <summary>
	/// Same flow as AddAccel for brakes, checked against brakeList and charged at brakesPrice.
	/// </summary>
	public void AddBrakes(GameObject go){
		PlayerResourceManager pResourceManager = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
		if(model.brakeLevel < model.brakeList.Count && pResourceManager.GetCash() >= brakesPrice){
			model.brakeLevel++;
			pResourceManager.RemoveCash(brakesPrice);
			brakeSlider.value = model.brakeLevel * .1f;
			brakesPrice = cashRange[model.brakeLevel];
			addBrakesPoint.transform.FindChild("Label").transform.GetComponent<UILabel>().text = brakesPrice.ToString();
		}
	}

	/// <summary>
	/// Sends a token, sender and payload through the shared MessageSystem.
	/// </summary>
	void Message (string token, object sender, object message)
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(token, sender, message);
	}
}
