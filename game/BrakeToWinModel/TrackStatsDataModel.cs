/*
 * Holds per-track settings: lap count, racing-line tuning, targets for each finishing place, the
 * XP needed to unlock the track, the scene name and leaderboard ids.
 */
using System;
using System.Runtime.Serialization;

namespace BrakeToWinModel
{
	[System.Serializable]
	public class TrackStatsDataModel : ISerializable
	{
		public int totalNumberOfLaps;
		public float bufferZoneToRacingLine;
		public float sensitivityToRacingLine;
		public int trackDivisions;

		/// <summary>
		/// There is one threshold per finishing place, first to fourth. The collectable and
		/// destructable groups follow the same pattern, and each has its own time limit.
		/// </summary>
		public float firstPlaceTime;
		public float secondPlaceTime;
		public float thirdPlaceTime;
		public float fourthPlaceTime;

		public int xpToUnlock;

		public int firstPlaceCollectable;
		public int secondPlaceCollectable;
		public int thirdPlaceCollectable;
		public int fourthPlaceCollectable;

		public float collectableTimeLimit;

		public int firstPlaceDestructable;
		public int secondPlaceDestructable;
		public int thirdPlaceDestructable;
		public int fourthPlaceDestructable;

		public float destructableTimeLimit;

		//track scene
		public string sceneName;

		//LeaderBoard track data
		public string leaderBoardRaceID;
		public string leaderBoardLapID;

		public TrackStatsDataModel(SerializationInfo info, StreamingContext ctxt)
		{

		}


		public TrackStatsDataModel()
		{
		}


		#region Region - Serialisation

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		}

		#endregion
	}
}
