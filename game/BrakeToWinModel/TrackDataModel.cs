/*
 * Holds one track's settings, its career and challenge race lists, rankings, best times and ghost
 * recordings, and serializes the player-progress part. Saving writes modelID, isLocked, name, both
 * current race indexes, the best race and lap times, and ghostData. Loading chains to the Guid
 * constructor and copies back only the keys found in the stream.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UnityEngine;

namespace BrakeToWinModel
{
	[System.Serializable]
	public class TrackDataModel : AbstractDataDrivenModel, ISerializable
	{
		public bool isLocked;

		public string name;
		public int totalNumberOfCollectableRaces;
		public TrackStatsDataModel trackData;

		public List<CareerRaceDataModel> careerDataModelList;
		public List<ChallengeRaceDataModel> challengeDataModelList;

		public int currentCareerRace;

		public int currentChallengeRace;

		public float bestRaceMS;
		public float bestLapMS;

		public List<RankingDataModel> topRanks;
		public List<RankingDataModel> lowRanks;

		/// <summary>
		/// Reads through trackData, so the stats model must be assigned before this is used, or a
		/// NullReferenceException is thrown.
		/// </summary>
		public string TrackSceneName { get { return trackData.sceneName; } }

		public List<BriteNex.GhostModel> ghostData;
		private int _currentChallengeRace { get { return currentChallengeRace; } set { if (currentChallengeRace > challengeDataModelList.Count - 1) currentChallengeRace = challengeDataModelList.Count - 1;  } }

		public TrackDataModel(Guid modelID) : base(modelID) { }

		/// <summary>
		/// Keys missing from the stream leave fields at their defaults. For example, isLocked stays
		/// false here, unlike in RaceDataModel, where it defaults to true.
		/// </summary>
		public TrackDataModel(SerializationInfo info, StreamingContext ctxt) : this((Guid)(info.GetValue("modelID", typeof(Guid)))) 
		{
			foreach (SerializationEntry entry in info) 
			{
				switch (entry.Name)
				{
					case "isLocked":
						isLocked = (bool)info.GetValue("isLocked", typeof(bool));
						break;
					case "name":
						name = (string)info.GetValue("name", typeof(string));
						break;
					case "bestRaceMS":
						bestRaceMS = (float)info.GetValue("bestRaceMS", typeof(float));
						break;
					case "bestLapMS":
						bestLapMS = (float)info.GetValue("bestLapMS", typeof(float));
						break;
					case "currentChallengeRace":
						currentChallengeRace = (int)info.GetValue("currentChallengeRace", typeof(int));
						break;
					case "currentCareerRace":
						currentCareerRace = (int)info.GetValue("currentCareerRace", typeof(int));
						break;
					case "totalNumberOfCollectableRaces":
						totalNumberOfCollectableRaces = (int)info.GetValue("totalNumberOfCollectableRaces", typeof(int));
						break;
					case "ghostData":
						// The as cast gives null instead of throwing if the stored value is not a
						// list of GhostModel.
						ghostData = info.GetValue("ghostData", typeof(List<BriteNex.GhostModel>)) as List<BriteNex.GhostModel>;
						break;
					default:
						break;
				}
			}
		}
		
		/// REGION - SERIALISATION ////
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// These key names must match the switch cases in the deserialization constructor.
			info.AddValue("modelID", modelID);
			info.AddValue("isLocked", isLocked);
			info.AddValue("name", name);
			info.AddValue("currentCareerRace", currentCareerRace);
			info.AddValue("currentChallengeRace", currentChallengeRace);
			info.AddValue("bestRaceMS", bestRaceMS);
			info.AddValue("bestLapMS", bestLapMS);
			info.AddValue("ghostData", ghostData);
		}
	}
}
