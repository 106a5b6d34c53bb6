using System;
using UnityEngine.SocialPlatforms;
using Range = UnityEngine.SocialPlatforms.Range;
using System.Collections.Generic;
using UnityEngine;

namespace BrakeToWinModel
{
	/// <summary>
	///  Native social platforms API.
	///  
	///  Abstracts native Api away from the main game code so that all native knowledge is locale here.
	/// </summary>
	class NativeSocialPlatformsAPI
	{


		//absolute maximum length of leaderboards that will be reteived from native
		public static int MaximumLeaderboardLength = 1000;

		enum InitialisationStatus
		{
			notInitialised,
			initialising,
			initialised
		}




		//Status of Native API
		//Ignore Warning suppressed
		#pragma warning disable 0414
		InitialisationStatus m_status = InitialisationStatus.notInitialised;
		#pragma warning restore 0414

		//Cache for the leaderboards.
		Dictionary<Guid, ILeaderboard> m_LeaderboardCache = new Dictionary<Guid, ILeaderboard>();
		//Cache for the low rank leaderboards, so a top rank load does not reconfigure them.
		Dictionary<Guid, ILeaderboard> m_LowRanksLeaderboardCache = new Dictionary<Guid, ILeaderboard>();





		/// <summary>
		/// Initialise native social API
		/// </summary>
		public void Initialise()
		{
			// Skips while authentication is pending or has succeeded. A failed attempt resets the
			// status to notInitialised, so calling again retries.
			if (m_status != InitialisationStatus.notInitialised)
			{
				return;
			}
			m_status = InitialisationStatus.initialising;
			Social.localUser.Authenticate(ProcessAuthentication);
				
		}

		/// <summary>
		/// Processes authentication success/fail 
		/// </summary>
		/// <param name="success">If set to <c>true</c> success.</param>
		void ProcessAuthentication(bool success)
		{
			if (success)
			{
				m_status = InitialisationStatus.initialised;
			}
			else
			{
				m_status = InitialisationStatus.notInitialised;
			}
		}

		/// <summary>
		/// Gets the top ranks.
		/// </summary>
		/// <param name="forTrack">For track.</param>
		/// <param name="numberToGet">Number to get.</param>
		public void GetTopRanks(ref TrackDataModel forTrack,int numberToGet)
		{

			//Make sure there is an empty leaderboard available
			if (!m_LeaderboardCache.ContainsKey(forTrack.modelID))
			{
				// Leaderboards are cached per track ID and reused; low rank requests keep their
				// own, so each call overwrites only its own id and range.
				m_LeaderboardCache[forTrack.modelID] = Social.CreateLeaderboard();
			}
			ILeaderboard cachedLeaderboard = m_LeaderboardCache[forTrack.modelID];

			//Reset it to default
			cachedLeaderboard.id = forTrack.name;
			// The leaderboard id is the track name, which matches the id ReportPlayerRaceTime
			// reports scores under.
			cachedLeaderboard.range = new Range(0,numberToGet);
			List<RankingDataModel> rankings = new List<RankingDataModel>();

			//Load scores with lambda call back process. Grim syntax!
			cachedLeaderboard.LoadScores((bool result) => 
				{
				foreach(IScore backingScore in cachedLeaderboard.scores)
				{
					RankingDataModel rankingData = new RankingDataModel();
					
					rankingData.name = backingScore.userID;
					rankingData.place = backingScore.rank;
					rankingData.score = Utilities.LongToFloat(backingScore.value);
					
					rankings.Add(rankingData);				
				}
			}); 
			// LoadScores finishes later, so this list may still be empty here. The callback fills
			// this same list, so keep this reference rather than replacing it.
			forTrack.topRanks = rankings;
		}

		/// <summary>
		/// Gets the low ranks.
		/// </summary>
		/// <param name="forTrack">For track.</param>
		/// <param name="numberToGet">Number to get.</param>
		public void GetLowRanks(ref TrackDataModel forTrack,int numberToGet)
		{
			//Make sure there is an empty leaderboard available
			if (!m_LowRanksLeaderboardCache.ContainsKey(forTrack.modelID))
			{
				m_LowRanksLeaderboardCache[forTrack.modelID] = Social.CreateLeaderboard();
			}
			ILeaderboard cachedLeaderboard = m_LowRanksLeaderboardCache[forTrack.modelID];
			
			//Reset it to default
			cachedLeaderboard.id = forTrack.name;
			// Loads the whole leaderboard, up to its maximum length; the callback keeps the last
			// numberToGet entries.
			cachedLeaderboard.range = new Range(0,MaximumLeaderboardLength);
			List<RankingDataModel> rankings = new List<RankingDataModel>();
			
			//Load scores with lambda call back process. Grim syntax!
			cachedLeaderboard.LoadScores((bool result) => 
			                             {
				foreach(IScore backingScore in cachedLeaderboard.scores)
				{
					RankingDataModel rankingData = new RankingDataModel();
					
					rankingData.name = backingScore.userID;
					rankingData.place = backingScore.rank;
					rankingData.score = Utilities.LongToFloat(backingScore.value);
					
					rankings.Add(rankingData);				
				}
				rankings.RemoveRange(0, Math.Max(0, rankings.Count - numberToGet));
			}); 
			// As with topRanks, entries appear only when the load callback runs.
			forTrack.lowRanks = rankings;
		}




		/// <summary>
		/// Reports the player race time to the backend.
		/// </summary>
		/// <param name="forTrack">For track.</param>
		/// <param name="raceTime">Race time.</param>
		public void ReportPlayerRaceTime(TrackDataModel forTrack, float raceTime)
		{
			//Just use track name to make things easy
			String id = forTrack.name;
			// Reported in hundredths of a second, as the game's other leaderboards are, so a time
			// of 83.97 seconds is reported as 8397. The report's success flag is ignored.
			Social.ReportScore(Utilities.FloatToLong(raceTime),id,(bool success) => 
			                   {
									//Do nothing when done reporting
			});
		}
	}
}
