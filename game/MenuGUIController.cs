/*
 * Drives the main menu from the shared message bus. The handler maps each token to a private
 * action that changes GameSystem's mode, cup, car or race, replies to a query with another
 * message, or applies a dev-console change. The Start coroutine announces the current menu state
 * and holds a first-time player on the profile screen until profileSet is true. It then selects
 * the next race and freezes player data. The handlers use the GameSystem stored in Start.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using BrakeToWinModel;

public class MenuGUIController : MonoBehaviour {
	
	public static string RACE_NOW 				= "race now";
	public static string GET_NEXT_RACE			= "get next race";
	public static string SELECT_RACE			= "select race"; 
	public static string SELECT_CUP				= "selectCup";
	public static string SELECT_CAR				= "selectCar";
	public static string GET_NEXT_CUP			= "getNextCup";
	
	public static int NEXT_CUP					= 0;
	public static int NEXT_RACE					= 0;
	
	public static string GET_CAR				= "getCar";
	public static string MENU_GUI_FLAG			= "menuGUIFlag";
	public static string ADD_CASH				= "addCash";
	public static string ADD_XP					= "addXP";
	public static string RESET_ALL				= "resetAll";
	
	//DEV messages from dev menu
	private enum DEV_CONSOLE { addCash, addXP, resetAll }
	
	private GameSystem game;
	private ProfileController profilePanel;
	
	public static bool profileSet;
		
	private void OnEnable()
	{
	    MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;
	}
			
	private void OnDisable()
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
	}
		
	IEnumerator Start () {
		game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);
		
		// A player still at preProfile sees that state for three seconds and is then moved to
		// profile; the coroutine then waits one frame at a time until profileSet turns true.
		if (game.CurrentMenuState == GameSystem.GameMenuState.preProfile)
		{
			yield return new WaitForSeconds(3.0f);
			game.CurrentMenuState = GameSystem.GameMenuState.profile;
			
			Message(Common.MENU_STATE_CHANGE, this, game.CurrentMenuState);

			while(!profileSet) yield return null;
		}
		
		// Prefrom operations.
		yield return new WaitForSeconds(0.1f);
		GetNextRace();
		
		// Freezing runs a quarter second later, after the race selection above.
		this.Invoke("FreezeData", 0.25f);
    }
	
	void HandleMessagingOnGenericMessage(Message message)
	{
		if(message.token == RACE_NOW)
		{
			RaceNow();
		}
		
		if(message.token == SELECT_CUP)
		{
			SelectCup(message.message);
		}
		
		if(message.token == SELECT_CAR)
		{
			SelectCar(message.message);
		}
		
		if(message.token == GET_NEXT_CUP)
		{
			GetNextCup();
		}
		
		if(message.token == GET_NEXT_RACE)
		{
			GetNextRace();
		}
		
		if(message.token == GET_CAR)
		{
			GetCar();
		}
		
		
		if(message.token == ADD_CASH)
		{
			DevConsoleChange(DEV_CONSOLE.addCash);
		}
		
		if(message.token == ADD_XP)
		{
			DevConsoleChange(DEV_CONSOLE.addXP);
		}
			
		if(message.token == RESET_ALL)
		{
			DevConsoleChange(DEV_CONSOLE.resetAll);
		}
		
		if (message.token == Common.NEW_LEVEL_FOR_PLAYER)
		{
			// Marks as owned the colour of each car whose threshold is below the new level while
			// the next car's threshold is not. Example with thresholds 0, 100 and 300 and level
			// 150: car 0 is skipped because car 1 is also below 150, car 1 qualifies because 300
			// is not below 150, and car 2 is not below 150, so only car 1's colour is set.
			List<CarDataModel> allCars = game.GetAllExistingCarsAsAList();
			
			for (int i = 0; i < allCars.Count; i++)
			{
								
				if (allCars[i].salesData.xpToUnlock < (int)message.message)
				{
					if ((i + 1) < allCars.Count && allCars[i + 1].salesData.xpToUnlock < (int)message.message) continue;
					
					//we are dealing with the max level
					Guid colourID = allCars[i].currentColour;
					game.SetColourToOwned(colourID);
				}
			}
		}
	}
	
	private void RaceNow()
	{
		game.CurrentGameMode = GameSystem.GameMode.race;
	}
	
	private void RaceCollectible()
	{
		game.CurrentGameMode = GameSystem.GameMode.collectible;
	}
	
	private void SelectCup(object ob)
	{
		// The payload is parsed as an index into the CupType values in declared order. A
		// non-numeric payload makes int.Parse throw, and an index past the last value makes
		// GetValue throw.
		int next = int.Parse(ob.ToString());
		Common.CupType cup = (Common.CupType) System.Enum.GetValues(typeof(Common.CupType)).GetValue(next);
		game.SelectCup(cup);
	}
	
	private void SelectCar(object ob)
	{
		// The payload must be a boxed Guid, or the cast throws.
		Guid id = (Guid) ob;
		game.SelectCar(id);
	}
	
	private void GetCar()
	{
		Message(HomePanelController.GET_CURRENT_CAR, this, game.CurrentCar);
	}

	
	private void GetNextCup()
	{
		Common.CupType cup = (Common.CupType) System.Enum.GetValues(typeof(Common.CupType)).GetValue(NEXT_CUP);
		CupGUIData guiData = game.GetCupGUIDetails(cup);
		Message(HomePanelController.SET_NEXT_CUP, this, guiData);
	}
	
	private void GetNextRace()
	{
		// Leaves nextRace at the highest-index unlocked race of the current cup, or at 0 when none
		// is unlocked. The cup needs at least one race for the lookup below.
		int nextRace = 0;
		
		for(int i = 0; i < game.CurrentCup.races.Count; i++)
		{
			RaceDataModel raceData = RaceFactory.GetRaceDataModel(game.CurrentCup.races[i]);
			
			if(!raceData.isLocked) nextRace = i;
		}
		
		RaceDataModel nextRaceData = RaceFactory.GetRaceDataModel(game.CurrentCup.races[nextRace]);
		
		RaceGUIData r = new RaceGUIData();
		r.title = nextRaceData.name;
		r.bestLapMS = nextRaceData.bestLapMS;
		r.bestRaceMS = nextRaceData.bestRaceMS;
		
		game.SelectRace(nextRaceData.modelID);
	}
	
	private void DevConsoleChange(DEV_CONSOLE _devChange)
	{
		PlayerResourceManager PRM = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
		
		switch (_devChange) {
			case DEV_CONSOLE.addCash:
				PRM.AddCash(10000);
				Message(Common.ANIMATE_CASH, this, null);
				break;
			case DEV_CONSOLE.addXP:
				PRM.AddXP(500);
				Message(Common.ANIMATE_XP, this, null);
				break;
			
			default:
				break;
		}
		
		// Every path, including resetAll, which matches no case, ends by freezing player data.
		FreezeData();	
	}
	
	private void FreezeData()
	{
		game.FreezePlayerData();
	}
	
	private void Message(string token, object sender, object message) 
	{
	    MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
	    messageSystem.DispatchMessage(token, sender, message);
	}
}
