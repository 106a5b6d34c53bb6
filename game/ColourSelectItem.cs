/*
 * Drives one colour swatch in the colour selection list: it looks up its colour by guid in the
 * GameSystem, labels itself and shows the apply button when the colour is owned. Selecting,
 * previewing and applying send tokens through the MessageSystem to the car colour settings, the
 * garage and the buy panel, with garage messages sent only when the menu state is garage. Button
 * visibility is driven through AnimatedAlpha components rather than by activating objects.
 */
using UnityEngine;
using BrakeToWinModel;
using System;

public class ColourSelectItem : MonoBehaviour {
	
	public UIButton applyButton;
	public UIButton buyButton;
	public UILabel colorName;
	public UISprite selected;
	
	/// <summary>
	/// String form of a Guid; CheckOwned and SetToUseColour parse it with new Guid, which throws on
	/// a malformed value.
	/// </summary>
	public string guid;
	public Common.ColourType colourType;
	
	/// <summary>
	/// Assigned in CheckOwned at Start; BuyColour, UseColour and SetToUseColour read it, so they
	/// depend on Start having run.
	/// </summary>
	private GameSystem game;

	// Use this for initialization
	void Start () {
		CheckOwned();
	}
	
	void CheckOwned (){	
	 	game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		ColourDataModel thisColour = game.GetColourFromGuid(new Guid(guid));	
		colorName.text = thisColour.name;
		if(thisColour.isOwned){ 
			ShowApplyButton();
		}
	}
	
	/// <summary>
	/// Only in the garage menu state does buying open the colour price list, passing this item's
	/// game object; the other states do nothing.
	/// </summary>
	public void BuyColour(){
		GameSystem.GameMenuState gPhase = game.CurrentMenuState;
		switch(gPhase){
		case GameSystem.GameMenuState.preGarage:
			break;
		case GameSystem.GameMenuState.garage:
			Message(GarageController.OPEN_COLOUR_PRICES, this, gameObject);
			break;
		case GameSystem.GameMenuState.postGarage:
			break;
		}
	}
	
	/// <summary>
	/// Highlights this swatch, sets the car colour, tells the garage when in garage state, then
	/// hides the buy panel.
	/// </summary>
	public void UseColour(){
		
		Select();		
		Message(CarColourSettings.SET_CAR_COLOUR, this, guid);
		GameSystem.GameMenuState gPhase = game.CurrentMenuState;
		switch(gPhase){
		case GameSystem.GameMenuState.preGarage:
			break;
		case GameSystem.GameMenuState.garage:
			Message(GarageController.SET_CAR_COLOUR, this, guid);
			break;
		case GameSystem.GameMenuState.postGarage:
			break;
		}	
		Message(BuyPanel.HIDE_BUYPANEL, this ,this);
	}
	
	public void CloseBuyPanel(){
		Message(BuyPanel.HIDE_BUYPANEL, this ,this);
	}
	
	public void PreviewColour(){
		Message(CarColourSettings.PREVIEW_CAR_COLOUR, this, guid);
		Select();
	}
	
	/// <summary>
	/// Marks the colour owned in the GameSystem and swaps the buy button for the apply button.
	/// </summary>
	public void SetToUseColour(){
		Debug.Log("Setting color to owned: " + guid);
		game.SetColourToOwned(new Guid(guid));
		ShowApplyButton();
	}
	
	/// <summary>
	/// Clears the highlight on every active ColourSelectItem in the scene, then shows this one's,
	/// so only this swatch stays highlighted.
	/// </summary>
	public void Select(){			
		ColourSelectItem[] allOfThem = FindObjectsOfType(typeof(ColourSelectItem)) as ColourSelectItem[];
		foreach(ColourSelectItem item in allOfThem){
			item.selected.GetComponent<AnimatedAlpha>().alpha = 0;
		}
			
		if(this.selected.GetComponent<AnimatedAlpha>().alpha != 1){
			this.selected.GetComponent<AnimatedAlpha>().alpha = 1;
		}
	}
	
	public void ShowApplyButton(){
		if(applyButton.GetComponent<AnimatedAlpha>().alpha != 1){
			applyButton.GetComponent<AnimatedAlpha>().alpha = 1;
			applyButton.isEnabled = true;
		}
		if(buyButton.GetComponent<AnimatedAlpha>().alpha != 0){
			buyButton.GetComponent<AnimatedAlpha>().alpha = 0;
		}
	}
	
	/// <summary>
	/// Disables both buttons at once; if either is visible, the grey-out runs a hundredth of a
	/// second later through Invoke.
	/// </summary>
	public void DisableAllButtons(){
		applyButton.isEnabled = false;
		buyButton.isEnabled = false;
		
		if(buyButton.GetComponent<AnimatedAlpha>().alpha > 0){
			Invoke("ApplyDisabledColours", 0.01f);
		}
		if(applyButton.GetComponent<AnimatedAlpha>().alpha > 0){
			Invoke("ApplyDisabledColours", 0.01f);
		}
	}
	
	/// <summary>
	/// Tints both button sprites mid grey, hides the apply button and leaves the buy button half
	/// visible.
	/// </summary>
	void ApplyDisabledColours(){
		Color colour = new Color(0.5f, 0.5f, 0.5f);
		applyButton.GetComponent<UISprite>().color = colour;
		buyButton.GetComponent<UISprite>().color = colour;
		applyButton.GetComponent<AnimatedAlpha>().alpha = 0;
		buyButton.GetComponent<AnimatedAlpha>().alpha = 0.5f;
	}
	
	public void ShowBuyButton(){
		if(applyButton.GetComponent<AnimatedAlpha>().alpha != 0){
			applyButton.GetComponent<AnimatedAlpha>().alpha = 0;
		}
		if(buyButton.GetComponent<AnimatedAlpha>().alpha != 1){
			buyButton.GetComponent<AnimatedAlpha>().alpha = 1;
			buyButton.isEnabled = true;
		}
	}

	void Message (string token, object sender, object message)
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(token, sender, message);
	}
}
