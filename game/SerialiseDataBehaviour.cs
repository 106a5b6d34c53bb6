/*
 * Restores saved progress into an already built player model, then announces a profile state
 * change. It looks up the current profile's save path and deserialises that file through
 * Serialiser. If the result is a PlayerDataModel, it copies currency, xp, settings, tutorial, cup,
 * race, car and colour values onto the live model. List entries are matched by index and copied
 * only where both lists have an entry there with the same modelID, so the live lists keep their
 * own length and order. The message is sent whether or not any data was copied.
 */
using UnityEngine;

using BrakeToWinModel;

public static class SerialiseDataBehaviour{
	/// <summary>
	/// Only members of player are written; the reference itself is never reassigned, so the ref has
	/// no effect on the caller's variable.
	/// </summary>
	public static void GrabThawingData(ref PlayerDataModel player)
	{
		ProfileGameModel profileGameModel = ModelLocator.GetModelInstance<ProfileGameModel>() as ProfileGameModel;

		string path = ProfileFactory.GetProfileDataModel(profileGameModel.currentProfile).pathToSaveTo;

		// The 'as' cast gives null when the stored object is not a PlayerDataModel, and that skips
		// every copy below; a missing file makes File.Open in DeserialiseFromFile throw before
		// this point.
		PlayerDataModel playerModelDM = Serialiser.DeserialiseFromFile(path) as PlayerDataModel;

		if ( playerModelDM != null )
		{
			player.playerSavedData.ownedGameCurrency = playerModelDM.playerSavedData.ownedGameCurrency;
			player.playerSavedData.ownedPremiumCurrency = playerModelDM.playerSavedData.ownedPremiumCurrency;
			player.playerSavedData.xp = playerModelDM.playerSavedData.xp;
			
			player.gameSettingsData.tutorialPlayed = playerModelDM.gameSettingsData.tutorialPlayed;
			player.gameSettingsData.recordVideo = playerModelDM.gameSettingsData.recordVideo;

			player.gameSettingsData.volumeMusic = playerModelDM.gameSettingsData.volumeMusic;
			player.gameSettingsData.volumeSoundFX = playerModelDM.gameSettingsData.volumeSoundFX;
			player.gameSettingsData.volumeMusicMute = playerModelDM.gameSettingsData.volumeMusicMute;
			player.gameSettingsData.volumeSoundFXMute = playerModelDM.gameSettingsData.volumeSoundFXMute;

			//tutorials
			for ( int i = 0; i < player.gameSettingsData.totalTutorialsList.Count; i++ )
			{
				
				// This guards against a shorter saved list. For example, with 5 live tutorials and
				// 3 saved ones, only indices 0 to 2 are updated, and entries 3 and 4 keep their
				// built values.
				if ( playerModelDM.gameSettingsData.totalTutorialsList.Count > i )
				{
					// An index match alone is not enough: a reordered or changed saved list leaves
					// the mismatched slots untouched.
					if ( player.gameSettingsData.totalTutorialsList[i].modelID == playerModelDM.gameSettingsData.totalTutorialsList[i].modelID )
					{
						player.gameSettingsData.totalTutorialsList[i].viewed = playerModelDM.gameSettingsData.totalTutorialsList[i].viewed;
					}
				}
			}

			//Cups
			
			for ( int i = 0; i < player.totalCupsList.Count; i++ )
			{
				if ( playerModelDM.totalCupsList.Count > i )
				{
					if ( player.totalCupsList[i].modelID == playerModelDM.totalCupsList[i].modelID )
					{	
						//find race inside cup
						for ( int j = 0; j < player.totalCupsList[i].raceInstances.Count; j++ )
						{
							if ( playerModelDM.totalCupsList[i].raceInstances.Count > j )
							{
								if ( player.totalCupsList[i].raceInstances[j].modelID == playerModelDM.totalCupsList[i].raceInstances[j].modelID )
								{
									// This is reassigned once for each matching race, always with
									// the same saved value.
									player.totalCupsList[i].currentRace = playerModelDM.totalCupsList[i].currentRace;

									//view cup race data
									player.totalCupsList[i].raceInstances[j].isLocked = playerModelDM.totalCupsList[i].raceInstances[j].isLocked;
									player.totalCupsList[i].raceInstances[j].bestLapMS = playerModelDM.totalCupsList[i].raceInstances[j].bestLapMS;
									player.totalCupsList[i].raceInstances[j].bestRaceMS = playerModelDM.totalCupsList[i].raceInstances[j].bestRaceMS;
								}
							}
						}
					}
				}
			}

			//Cars
			for ( int i = 0; i < player.totalCarList.Count; i++ )
			{
				if ( playerModelDM.totalCarList.Count > i )
				{
					if ( player.totalCarList[i].modelID == playerModelDM.totalCarList[i].modelID )
					{
						//customise save data
						player.totalCarList[i].currentColour = playerModelDM.totalCarList[i].currentColour;
						
						player.totalCarList[i].topSpeedLevel = playerModelDM.totalCarList[i].topSpeedLevel;
						player.totalCarList[i].accelerationLevel = playerModelDM.totalCarList[i].accelerationLevel;
						player.totalCarList[i].boostLevel = playerModelDM.totalCarList[i].boostLevel;
						player.totalCarList[i].brakeLevel = playerModelDM.totalCarList[i].brakeLevel;
						player.totalCarList[i].gripLevel = playerModelDM.totalCarList[i].gripLevel;
					}
				}
			}

			//find car that was set as current
			player.currentCar = playerModelDM.currentCar;

			//previous and current colours
			for ( int i = 0; i < player.totalColoursList.Count; i++ )
			{
				if ( playerModelDM.totalColoursList.Count > i )
				{
					if ( player.totalColoursList[i].modelID == playerModelDM.totalColoursList[i].modelID )
					{
						//save ownership
						player.totalColoursList[i].isOwned = playerModelDM.totalColoursList[i].isOwned;
					}
				}
			}

			//find cup that was set as current
			for ( int i = 0; i < player.totalCupsList.Count; i++ )
			{
				// Cups are matched by modelID here, not by index, so currentCup ends up pointing
				// at the live instance inside totalCupsList rather than at the deserialised copy.
				if ( playerModelDM.currentCup.modelID == player.totalCupsList[i].modelID)
				{
					player.currentCup = player.totalCupsList[i];
				}
			}

			//set active race
			for ( int i = 0; i < player.currentCup.raceInstances.Count; i++ )
			{
				// This must run after the cup lookup, because it searches the races of whichever
				// cup is current; if no cup matched, it searches the cup the live model already
				// had.
				if ( playerModelDM.currentRace.modelID == player.currentCup.raceInstances[i].modelID )
				{
					player.currentRace = player.currentCup.raceInstances[i];
				}
			}
		}

		// This is dispatched even when nothing was loaded, so listeners are told of the profile
		// change in both cases.
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(Common.PROFILE_STATE_CHANGE, null, null);
	}
}
