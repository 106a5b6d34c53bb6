/*
 * Works out the outcome and rewards of a finished race and broadcasts them. PLAYER_CONFIGURED
 * fetches the GameSystem and RESTART_RACE starts a fresh result record. The best-time messages set
 * flags on that record. RACE_ENDED compares the player's last race time with the opponent ghost's
 * time, pays out the win or lose reward and dispatches RACE_RESULTS_COMPLETED with the record.
 * CheckResults reads game without a null check, so PLAYER_CONFIGURED must arrive before
 * RACE_ENDED.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using BrakeToWinModel;
using CaltaNex;
using UnityEngine;

public class RaceResultsManager
{
	BrakeToWinModel.GameSystem game;
	public static string RACE_RESULTS_COMPLETED = "the race results have been calculated";
	
	RaceResultsData results;
	List<CarDataModel> allCars;
	int previousPlayerLevel;
	
	public RaceResultsManager ()
	{
		results = new RaceResultsData();
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
	}

	void OnDisable()
	{
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage -= new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
	}

	void HandleMessagingOnGenericMessage (Message message)
	{
		if(message.token == Common.PLAYER_CONFIGURED){
			SetGameSystem();
		}
		if(message.token == Common.RESTART_RACE){
			ResetResults();
		}
		if(message.token == Common.RACE_ENDED){
			CheckResults();
		}
		if(message.token == Common.BEST_RACE_TIME_UPDATED){
			NewBestRaceTime();
		}
		if(message.token == Common.BEST_LAP_TIME_UPDATED){
			NewBestLapTime();
		}
	}
	
	public void SetGameSystem()
	{
		// Stores null when no GameSystem is registered.
		game = (ModelLocator.GetModelInstance<GameSystem>() != null)? ModelLocator.GetModelInstance<GameSystem>() as GameSystem : null;
	}
	
	public void ResetResults()
	{
		results = new RaceResultsData();
	}
	
	void NewBestRaceTime ()
	{
		if(results == null){
			results = new RaceResultsData();
		}
		results.playerNewBestRace = true;
	}

	void NewBestLapTime ()
	{
		if(results == null){
			results = new RaceResultsData();
		}
		results.playerNewBestLap = true;
	}
	
	void CheckResults()
	{
		PlayerResourceManager playerManager = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
		LapTimeModel timeModel = ModelLocator.GetModelInstance<LapTimeModel>() as LapTimeModel;
		RaceDataModel ghostModel = RaceFactory.GetRaceDataModel(game.CurrentRace.modelID);
		// Only race mode uses the race's own reward id.
		Guid guid = (game.CurrentGameMode == GameSystem.GameMode.race)? game.CurrentRace.reward : new Guid();
		// A new reward is parsed at every race end, separately from RewardFactory's cache.
		RewardDataModel reward = new RewardDataModel(guid);
		MelremexXMLParser xmlParser = ModelLocator.GetModelInstance<MelremexXMLParser>() as MelremexXMLParser;
		xmlParser.PopulateRewardModel(ref reward);
		if(results == null){
			results = new RaceResultsData();
		}
		// ToString("d") gives the enum's underlying number as text, which is parsed back to an
		// int.
		results.gameMode = int.Parse(game.CurrentGameMode.ToString("d"));
		results.playerRaceTime = timeModel.GetLastRace();
		results.opponentRaceTime = (game.CurrentGameMode == GameSystem.GameMode.race)? ghostModel.opponentGhostTime : 0;
		// A tie counts as a loss. Outside race mode the opponent time is 0, so any non-negative
		// player time is a loss.
		results.playerHasWon = (results.playerRaceTime < results.opponentRaceTime)? true : false;
		results.playerBestLapTime = timeModel.GetBestLapThisSession();
		results.rewardCash = (results.playerHasWon)? reward.winCash : reward.loseCash;
		results.rewardXP = (results.playerHasWon)? reward.winXP : reward.loseXP;
		results.rewardCars = new List<Guid>();
		// The level is read before AddXP so the car loop below can spot unlock thresholds crossed
		// by this race.
		previousPlayerLevel = game.GetPlayerLevel();

		RaceDataModel nextRace = null;
		// On the cup's last race nextRace stays null.
		if(game.CurrentCup.currentRace + 1 < game.CurrentCup.races.Count ) {
			nextRace = RaceFactory.GetRaceDataModel(game.CurrentCup.races[game.CurrentCup.currentRace+1]);
		}
		// If the next race is already unlocked, rewards drop to a fifth by integer division, e.g.
		// 250 cash becomes 50 and 12 XP becomes 2.
		if(nextRace != null && !nextRace.isLocked) {
			results.rewardCash = results.rewardCash / 5;
			results.rewardXP   = results.rewardXP / 5;
		}
		
		playerManager.AddXP(results.rewardXP);
		playerManager.AddCash(results.rewardCash);
		if(results.playerHasWon){
			allCars = game.GetAllExistingCarsAsAList();
			for(int i = 0; i < allCars.Count; i++){
				// A car is awarded when its xpToUnlock lies above the previous level and at or
				// below the current one, e.g. going from 4 to 6 awards cars needing 5 or 6.
				if(allCars[i].salesData.xpToUnlock <= game.GetPlayerLevel() && previousPlayerLevel < allCars[i].salesData.xpToUnlock){
					results.rewardCars.Add(allCars[i].modelID);
				}
			}
		}
		// Listeners get this manager as sender and the filled results record as the payload.
		Message(RACE_RESULTS_COMPLETED, this, results);
	}

	private void Message(string token, object sender, object message) {
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.DispatchMessage(token, sender, message);
	}
}
