/*
 * Draws one row of pips for one upgrade stat of the car selected in the garage. There is one pip
 * per upgrade level, and owned levels get the stat's sprite. The row is rebuilt when a car is
 * selected or UPDATE_PIPS is broadcast. The sibling Button is then shown only while levels remain,
 * and enabled only when the player's level meets the car's unlock requirement.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using BrakeToWinModel;
using Common = BrakeToWinModel.Common;

public class UpgradePipManager : MonoBehaviour {
	
	public static string UPDATE_PIPS = "updatePips";
	
	public Common.UpgradeTypes upgradeType;
	public GameObject pipPrefab;
	public UIGrid grid;
	/// <summary>
	/// Keys are matched against upgradeType.ToString(), for example brakes gives stat-pip-braking.
	/// An enum name with no key here throws when an owned pip is created.
	/// </summary>
	private Dictionary<string,string> SPRITE_NAMES = new Dictionary<string, string>();
	
	private GameSystem game;
	private MessageSystem messaging;
	
	
	public GarageController garageController;
	private int pipsTotal;
	private int pipsOwned;
	
	void OnEnable(){
		messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messaging.OnGenericMessage += HandleMessagingOnGenericMessage;
		game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		
		// Assigning by indexer overwrites existing entries, so enabling the object again does not
		// fail on duplicate keys.
		SPRITE_NAMES["acceleration"] = "stat-pip-acceleration";
		SPRITE_NAMES["topspeed"] = "stat-pip-topspeed";
		SPRITE_NAMES["brakes"] = "stat-pip-braking";
		SPRITE_NAMES["grip"] = "stat-pip-grip";
		SPRITE_NAMES["boost"] = "stat-pip-boost";
	}
	
	void OnDisable() {
		MessageSystem msg = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		msg.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
	
	private void HandleMessagingOnGenericMessage( Message message ) {
	    if (message.token == GarageController.CAR_SELECTED) {
			UpdatePips();
		}
		if (message.token == UPDATE_PIPS) {
			UpdatePips();
		}
	}
	
	private void UpdatePips(){
		// Any upgradeType not named in a case uses the top-speed list and level.
		switch(upgradeType){
			case Common.UpgradeTypes.acceleration:
				pipsTotal = CarFactory.GetCarDataModel(garageController.selectedCar).accelerationList.Count;
				pipsOwned = (CarFactory.GetCarDataModel(garageController.selectedCar).accelerationLevel);
			break;
			case Common.UpgradeTypes.boost:
				pipsTotal = CarFactory.GetCarDataModel(garageController.selectedCar).boostList.Count;
				pipsOwned = CarFactory.GetCarDataModel(garageController.selectedCar).boostLevel;
			break;
			case Common.UpgradeTypes.brakes:
				pipsTotal = CarFactory.GetCarDataModel(garageController.selectedCar).brakeList.Count;
				pipsOwned = CarFactory.GetCarDataModel(garageController.selectedCar).brakeLevel;
			break;
			case Common.UpgradeTypes.grip:
				pipsTotal = CarFactory.GetCarDataModel(garageController.selectedCar).gripList.Count;
				pipsOwned = CarFactory.GetCarDataModel(garageController.selectedCar).gripLevel;
			break;
			default:
				pipsTotal = CarFactory.GetCarDataModel(garageController.selectedCar).topSpeedList.Count;
				pipsOwned = CarFactory.GetCarDataModel(garageController.selectedCar).topSpeedLevel;
			break;
		}
		// destroy the old grids
		foreach(Transform child in grid.transform){
			UnityEngine.Object.Destroy(child.gameObject);
		}
		
		// With 5 levels and 2 owned, pips 0 and 1 get the stat sprite and pips 2 to 4 keep the
		// prefab's sprite.
		for(int i=0; i<pipsTotal; i++){
			CreateEmptyPip(""+i, i<pipsOwned?true:false);
		}
		
		// Equal counts mean the stat is fully upgraded, so the upgrade button is hidden.
		if(pipsOwned == pipsTotal){
			transform.parent.FindChild("Button").gameObject.SetActive(false);
		}else{
			transform.parent.FindChild("Button").gameObject.SetActive(true);
			// Player level 3 against xpToUnlock 5 disables the button. An xpToUnlock of -1 always
			// leaves it enabled.
			if(CarFactory.GetCarDataModel(garageController.selectedCar) != null &&
				game.GetPlayerLevel() < CarFactory.GetCarDataModel(garageController.selectedCar).salesData.xpToUnlock
			){
				transform.parent.FindChild("Button").gameObject.GetComponent<UIButton>().isEnabled = false;
			}else{
				transform.parent.FindChild("Button").gameObject.GetComponent<UIButton>().isEnabled = true;
			}
		}
		
		// The layout is delayed so it runs after the destroyed pips are gone, and only the new
		// pips are arranged.
		Invoke("Reposition", 0.01f);
	
	}
	
	private UISprite CreateEmptyPip( string _name, bool owned){
		GameObject piece = UnityEngine.Object.Instantiate( pipPrefab ) as GameObject;
		// Pips are made children of grid, which clears and lays them out.
		piece.transform.parent = grid.transform;
		
		// Each pip is named by its index, starting at "0".
		piece.name = _name;
		UISprite sprite = piece.transform.GetComponent<UISprite>();
		if(owned){
			sprite.spriteName = SPRITE_NAMES[upgradeType.ToString()];
		}

		// Resizes the pip to match its sprite, whether that is the stat sprite or the prefab's
		// sprite.
		sprite.MakePixelPerfect();
		
		return sprite;
	}
	
	private void Reposition(){
		grid.Reposition();
	}
}
