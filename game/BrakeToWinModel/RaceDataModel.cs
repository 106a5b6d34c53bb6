/*
 * Defines the race data models and a Guid-keyed cache that builds a RaceDataModel on its first
 * request and has the XML parser fill it. RaceDataModel persists only modelID, isLocked,
 * bestRaceMS and bestLapMS through ISerializable, and its other fields come from the parser.
 * CareerRaceDataModel and ChallengeRaceDataModel are plain field holders on the same base class,
 * and the challenge model adds a lap count.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UnityEngine;

namespace BrakeToWinModel
{
	[System.Serializable]
	public class RaceDataModel : AbstractDataDrivenModel, ISerializable
	{
		public string name;

		public int winXP;
		public int loseXP;
		public int winCash;
		public int loseCash;
		public Guid reward;

		public string sceneName;
		public string opponentName;
		public string opponentIcon;

		public float opponentGhostTime;
		public string opponentGhostFile;
		public string opponentGhostPrefab;


		//dynamic data
		public bool isLocked = true;

		public float bestLapMS;
		public float bestRaceMS;

		//leaderboard id strings
		public string leaderBoardRaceID;
		public string leaderBoardLapID;
		public string leaderBoardSetID;

		public RaceDataModel(Guid modelID) : base(modelID) { }

		/// <summary>
		/// Reads modelID first so the Guid constructor can run, then applies only the keys found in
		/// the stream. An absent isLocked keeps its default of true, and absent times stay 0.
		/// </summary>
		public RaceDataModel(SerializationInfo info, StreamingContext ctxt) : this((Guid)(info.GetValue("modelID", typeof(Guid)))) 
		{
			foreach (SerializationEntry entry in info) 
			{
				switch (entry.Name)
				{
					case "isLocked":
						isLocked = (bool)info.GetValue("isLocked", typeof(bool));
						break;
					case "bestRaceMS":
						bestRaceMS = (float)info.GetValue("bestRaceMS", typeof(float));
						break;
					case "bestLapMS":
						bestLapMS = (float)info.GetValue("bestLapMS", typeof(float));
						break;
					default:
						break;
				}
			}
		}
		
		/// REGION - SERIALISATION ////
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// These four key names must match the cases in the deserialization constructor.
			info.AddValue("modelID", modelID);
			info.AddValue("isLocked", isLocked);
			info.AddValue("bestRaceMS", bestRaceMS);
			info.AddValue("bestLapMS", bestLapMS);
		}
	}

	public static class RaceFactory
	{
		private static Dictionary<Guid, RaceDataModel> cache = new Dictionary<Guid, RaceDataModel>();

		public static RaceDataModel GetRaceDataModel(Guid id)
		{
			// On a miss the model is created, populated and stored, and later calls with the same
			// id get that same instance until ResetFactory clears the cache.
			if (!cache.ContainsKey(id))
			{
				var theModel = new RaceDataModel(id);

				IGameXMLParser parser = ModelLocator.GetModelInstance<MelremexXMLParser>() as IGameXMLParser;

				parser.PopulateRaceModel(ref theModel);
	
				cache.Add(id, theModel);
	
				// Returns the new instance directly, which is the same object just added to the
				// cache.
				return theModel;
			}

			return cache[id];
		}

		public static void ResetFactory()
		{
			cache.Clear();
		}
	}

	[System.Serializable]
	public class CareerRaceDataModel : AbstractDataDrivenModel
	{
		public Guid trackGUID;
		public string mode;
		public int difficulty;
		public int winXP;
		public int loseXP;
		public int winCash;
		public int loseCash;
		public Guid reward;
		public string opponentName;
		public string opponentIcon;
		public float opponentGhostTime;
		public string opponentGhostFile;
		public string opponentGhostPrefab;

		public CareerRaceDataModel(Guid modelID) : base(modelID) { }
	}

	[System.Serializable]
	public class ChallengeRaceDataModel : AbstractDataDrivenModel
	{
		public Guid trackGUID;
		public string mode;
		public int laps;
		public int difficulty;
		public int winXP;
		public int loseXP;
		public int winCash;
		public int loseCash;
		public Guid reward;
		public string opponentName;
		public string opponentIcon;
		public float opponentGhostTime;
		public string opponentGhostFile;
		public string opponentGhostPrefab;
		
		public ChallengeRaceDataModel(Guid modelID) : base(modelID) { }
	}
}
