/*
 * Holds one leaderboard row: finishing place, name, score and whether the row belongs to the
 * player, marked serializable through ISerializable.
 */
using System;
using System.Runtime.Serialization;

namespace BrakeToWinModel
{
	[System.Serializable]
	public class RankingDataModel : ISerializable
	{
		public int place;
		public string name;
		public float score;
		public bool isPlayer;

		public RankingDataModel(SerializationInfo info, StreamingContext ctxt)
		{

		}


		public RankingDataModel()
		{
		}


		#region Region - Serialisation

		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
		}

		#endregion
	}
}
