/*
 * Groups a track's id, title, best race and lap times, and two ranking lists for display.
 */
using System;
using System.Collections.Generic;

namespace BrakeToWinModel
{
	public class TrackGUIData
	{
		public Guid modelID;
		public string title;
		public float bestRaceMS;
		public float bestLapMS;
		public List<RankingDataModel> topRanks;
		public List<RankingDataModel> lowRanks;
	}
}
