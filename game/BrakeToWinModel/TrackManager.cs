/*
 * Exposes the string names used for track connections and returns a private career race index,
 * which defaults to 0 as an int field.
 */
using UnityEngine;

namespace BrakeToWinModel
{
	public class TrackManager
	{
		private int currentCareerRace;

		//track connection string names
		public static string NEXT_CAREER_RACE = "nextCareerRace";
		public static string CAREER_RACES_COMPLETE = "careerRacesComplete";
		public static string NEXT_CHALLENGE_RACE = "nextChallengeRace";
		public static string CHALLENGE_RACES_COMPLETE = "challengeRacesComplete";

		public TrackManager()
		{
		}

		public int GetCurrentCareerRaceIndex()
		{
			return currentCareerRace;
		}

	}
}
