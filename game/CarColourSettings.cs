/*
 * Paints every carBody renderer with a colour looked up by Guid string, driven by MessageSystem
 * messages. A set message paints at once. A preview message paints, then after 0.1 s starts tweens
 * that return to the current car's stored colour after a 3 s delay over 0.5 s. Leaving the garage
 * for the main menu restores the stored colour.
 */
using System;
using BrakeToWinModel;
using UnityEngine;

public class CarColourSettings : MonoBehaviour
{
    public Transform[] carBody;
  
	private ColourDataModel currentColour;
	private Color previewColour;
	private GameSystem game;
	private object colourTween;

	public static string SET_CAR_COLOUR = "setCarColourSettings";
	public static string PREVIEW_CAR_COLOUR = "previewCarColourSettings";

	void OnEnable()
	{
		// listen to the model for heartbeat type events
		MessageSystem ms = (ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem);
		ms.OnGenericMessage += HandleMessagingOnGenericMessage;

		game = (ModelLocator.GetModelInstance<GameSystem>() as GameSystem);
	}

	void OnDisable()
	{
		MessageSystem ms = (ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem);
		ms.OnGenericMessage -= HandleMessagingOnGenericMessage;

	}

	private void HandleMessagingOnGenericMessage(Message message)
	{
		if (message.token == SET_CAR_COLOUR)
		{
			SetCarColour(message.message);
		}

		if (message.token == PREVIEW_CAR_COLOUR)
		{
			previewCarColour(message.message);
		}

		if (message.token == Common.MENU_STATE_CHANGE) 
		{
			bool mainmenuState = game.CurrentMenuState == GameSystem.GameMenuState.mainMenu;
			bool garageState = game.OldMenuState == GameSystem.GameMenuState.garage;

			if (garageState && mainmenuState)
			{
				string colourValue = CarFactory.GetCarDataModel(game.GetCurrentCar()).currentColour.ToString();
				SetCarColour(colourValue);
			}
		}   
	}

	private void previewCarColour(object ob)
	{
		string colourGuid = (string)ob;

		SetCarColour(colourGuid);

		// Invoke finds the method by its name string, so renaming ShortPauseBeforeAddingTweens
		// breaks this call without a compile error.
		Invoke("ShortPauseBeforeAddingTweens", 0.1f);
	}

	private void SetCarColour(object ob)
	{
		String colourGuid = (String)ob;
		
		foreach( var carItem in carBody )
		{
			// Stopping any running carColourTween first keeps a pending preview revert from
			// overwriting the colour set below.
			iTween.StopByName(carItem.gameObject, "carColourTween");
		}
		
		// new Guid throws FormatException if the payload is not a valid Guid string.
		ColourDataModel colourDataModel = game.GetColourFromGuid(new Guid(colourGuid));
		Color color = new Color(colourDataModel.r, colourDataModel.g, colourDataModel.b,1);
		
		foreach( var carItem in carBody )
		{
			carItem.renderer.material.color = color;
		}
	}

	private void ShortPauseBeforeAddingTweens(){
		ColourDataModel colourDataModel = game.GetColourFromGuid(CarFactory.GetCarDataModel(game.GetCurrentCar()).currentColour);
		Color color = new Color(colourDataModel.r, colourDataModel.g, colourDataModel.b);

		foreach( var carItem in carBody )
		{
			iTween.ColorTo(carItem.gameObject, iTween.Hash("name", "carColourTween", "color", color, "time", 0.5f, "delay", 3f));
		}
	}

	public Color GetColour()
	{
		// Reads only the first body part, so carBody must have at least one element.
		return carBody[0].renderer.material.color;
	}

}
