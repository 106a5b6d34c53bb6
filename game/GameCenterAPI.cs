using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using BrakeToWinModel;



/// <summary>
/// Singleton that keeps the local best race and lap times in step with the platform leaderboards.
/// Times are in milliseconds, a lower time is better, and 0 means no time is set.
/// </summary>
public sealed class GameCenterAPI
{	
	
	/// <summary>
	/// Creating it subscribes to MessageSystem, so ModelLocator must already provide one before
	/// this type is first used.
	/// </summary>
	private static readonly GameCenterAPI instance = new GameCenterAPI();
	/// <summary>
	/// A leaderboard callback sets this flag so the sync coroutine can move on to the next request.
	/// It is shared, so only one request may be in flight at a time.
	/// </summary>
	private bool moveOn = false;
	private bool syncronizedLap = false;
    private static Action<bool> authenticationCallback;
	


	// Explicit static constructor to tell C# compiler
    // not to mark type as beforefieldinit
    static GameCenterAPI()
    {
		
    }

    // Private constructor don't allow instance creation
    private GameCenterAPI()
    {
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		messageSystem.OnGenericMessage += new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
		
    }
	
	~GameCenterAPI(){
		MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
		// A new delegate for the same instance and method compares equal, so this removes the one
		// added in the constructor.
		messageSystem.OnGenericMessage -= new MessageSystem.MessageHandler(HandleMessagingOnGenericMessage);
	}
	
	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <value>
	/// The instance.
	/// </value>
	public static GameCenterAPI Instance
	{
		get
		{
			return instance;
		}
	}
	

	/// <summary>
	/// Handles only best-time updates, and only on iOS. message.message must hold the new best time
	/// as a float.
	/// </summary>
	private void HandleMessagingOnGenericMessage(BrakeToWinModel.Message message)
	{
		
		if(Application.platform != RuntimePlatform.IPhonePlayer)
		{
			return;
		}
		
		if(message.token == BrakeToWinModel.Common.BEST_RACE_TIME_UPDATED)
		{   
			// When not signed in, the sync is started instead. Once sign-in succeeds it pushes any
			// local best that beats the stored one, this new time included.
			if(!IsUserAuthenticated()) 
			{
				CoroutineController coroutineController = BrakeToWinModel.ModelLocator.GetModelInstance<CoroutineController>() as CoroutineController;
				coroutineController.coroutineController.StartCoroutine(SyncronizeScoreForAllTracks());
			}
			
			// Checked again rather than with else, so a sign-in that has already completed still
			// reports the time directly.
			if(IsUserAuthenticated()){
				
				GameSystem game = BrakeToWinModel.ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
				float scoreToReport = (float) message.message;
				
				// A zero time means no result and is never reported.
				if(scoreToReport > 0)
				{
					ReportScore(scoreToReport, game.CurrentRace.leaderBoardRaceID);
				}
			}
		}
		
		if(message.token == BrakeToWinModel.Common.BEST_LAP_TIME_UPDATED)
		{
			if(!IsUserAuthenticated()) 
			{
				CoroutineController coroutineController = BrakeToWinModel.ModelLocator.GetModelInstance<CoroutineController>() as CoroutineController;
				coroutineController.coroutineController.StartCoroutine(SyncronizeScoreForAllTracks());
			}
			
			if(IsUserAuthenticated()){
				
				GameSystem game = BrakeToWinModel.ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
				float scoreToReport = (float) message.message;
				if(scoreToReport > 0)
				{
					ReportScore(scoreToReport, game.CurrentRace.leaderBoardLapID);
				}
			}
		}
			
	}
		
	
	/// <summary>
	/// Syncronizes the score for race track.
	/// </summary>
	void GrabRaceLeaderboardGameCentre( RaceDataModel track )
	{
		ILeaderboard leaderBoard = Social.CreateLeaderboard();
		leaderBoard.id = track.leaderBoardRaceID;
		
		
		leaderBoard.LoadScores(delegate (bool result){
			
			float gameCentreScore = Utilities.LongToFloat(leaderBoard.localUserScore.value);
			float localScore = track.bestRaceMS;
			
			// The lower time wins. Local 61000 with stored 59000 takes 59000, and local 0 takes
			// the stored value. Local 58000 with stored 59000, or any local time with stored 0, is
			// reported instead.
			if((localScore >= gameCentreScore && gameCentreScore != 0) || localScore == 0){
				track.bestRaceMS = gameCentreScore;
			}
			else if(( localScore != 0 && localScore < gameCentreScore ) || (gameCentreScore == 0 && localScore != 0 )){
				ReportScore(localScore, track.leaderBoardRaceID);
			}
			
			// Releases the sync coroutine that is waiting on this request.
			moveOn = true;
			return;
		});
		
	}
		
	/// <summary>
	/// Syncronizes the score for lap track.
	/// </summary>
	void GrabLapLeaderboardGameCentre( RaceDataModel track )
	{
		ILeaderboard leaderBoard = Social.CreateLeaderboard();
		leaderBoard.id = track.leaderBoardLapID;
		
		
		leaderBoard.LoadScores(delegate (bool result){
			
			float gameCentreScore = Utilities.LongToFloat(leaderBoard.localUserScore.value);
			float localScore = track.bestLapMS;
			
			// Same rule as the race leaderboard, applied to the best lap.
			if((localScore >= gameCentreScore && gameCentreScore != 0) || localScore == 0){
				track.bestLapMS = gameCentreScore;
			}
			else if(( localScore != 0 && localScore < gameCentreScore ) || (gameCentreScore == 0 && localScore != 0 )){
				ReportScore(localScore, track.leaderBoardLapID);
			}
			
			moveOn = true;
			return;
		});
	}
	
	/// <summary>
	/// Syncronizes the score for all tracks.
	/// </summary>
	public IEnumerator SyncronizeScoreForAllTracks() 
	{
		
		//make sure we authenticate
		if(!IsUserAuthenticated()) {
			AuthenticateUser();
		}
		
		if(!IsUserAuthenticated()) {
			yield break;	
		}
		
		GameSystem game = BrakeToWinModel.ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
		
		//loop through cups
		for (int _cup = 0; _cup < game.GetNumberOfExistingCups(); _cup++) 
		{	
			//loop through cup
			for (int _raceIndex = 0; _raceIndex < game.GetAllExistingCupsAsAList()[_cup].raceInstances.Count; _raceIndex++) 
			{
				
				// Cleared before each request so the loop below waits for this request's callback,
				// not an earlier one.
				moveOn = false;
				GrabLapLeaderboardGameCentre(game.GetAllExistingCupsAsAList()[_cup].raceInstances[_raceIndex]);
				while(!moveOn)
				{
					yield return null;
				}
				
				moveOn = false;
				GrabRaceLeaderboardGameCentre(game.GetAllExistingCupsAsAList()[_cup].raceInstances[_raceIndex]);
				while(!moveOn)
				{
					yield return null;
				}
				
			}
				
		}
		
		yield return null;
		
	}
	
	
	
	/// <summary>
	/// Determines whether this instance is user authenticated.
	/// </summary>
	/// <returns>
	/// <c>true</c> if this instance is user authenticated; otherwise, <c>false</c>.
	/// </returns>
	public bool IsUserAuthenticated(){
		
		if(Social.localUser.authenticated){
			
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Authenticates the user.
	/// </summary>
	public void AuthenticateUser(){
		
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			if(!IsUserAuthenticated()){
			
				Social.localUser.Authenticate(ProcessAuthentification);//ProcessAuthentification will only be called on first time authentication since on other game launches it automatically authenticates
				return;
			}
		}
			
	}
	
	/// <summary>
	/// Runs a full sync once sign-in succeeds; a failed sign-in does nothing.
	/// </summary>
	private void ProcessAuthentification(bool success){
		
		if(success){
			
			CoroutineController coroutineController = BrakeToWinModel.ModelLocator.GetModelInstance<CoroutineController>() as CoroutineController;
			coroutineController.coroutineController.StartCoroutine(SyncronizeScoreForAllTracks());
		}
		
	}
	
	/// <summary>
	/// Shows the leaderboard GUI.
	/// </summary>
	public void ShowLeaderboardUI() {
		
		// When not signed in, this starts sign-in and sync and returns. The screen opens on a
		// later call, once signed in.
		if(Application.platform == RuntimePlatform.IPhonePlayer){
			if (!IsUserAuthenticated()) 
			{
				CoroutineController coroutineController = BrakeToWinModel.ModelLocator.GetModelInstance<CoroutineController>() as CoroutineController;
				coroutineController.coroutineController.StartCoroutine(SyncronizeScoreForAllTracks());
			}
			
			if(!IsUserAuthenticated()){
				return;
			}
			else{
				Social.ShowLeaderboardUI();
			}
		}
	}

	/// <summary>
	/// Shows the leaderboard with I.
	/// </summary>
	/// <param name="leadID">
	/// Lead I.
	/// </param>
	public void ShowLeaderboardWithID(string leadID) {
		
		// Does nothing when not signed in; otherwise shows all-time scores for the given board.
		if(IsUserAuthenticated())
		{
			GameCenterPlatform.ShowLeaderboardUI(
				leadID, 
				UnityEngine.SocialPlatforms.TimeScope.AllTime
			);
		
		}
	}
	
	
	
	
	/// <summary>
	/// Reports the score.
	/// </summary>
	/// <param name='scoreToReport'>
	/// Score to report.
	/// </param>
	/// <param name='leaderBoardID'>
	/// Leader board I.
	/// </param>
	private void ReportScore (float scoreToReport, string leaderBoardID)
	{
		Debug.Log("Reporting Score!");
		
		// Leaderboards store integers, so the time goes through Utilities.FloatToLong. The result
		// is not checked; a failed report is sent again by a later sync while the local time still
		// beats the stored one.
		Social.ReportScore(Utilities.FloatToLong(scoreToReport), leaderBoardID, delegate (bool success){});
		
	}
}
