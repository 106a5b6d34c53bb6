/*
 * Holds the list of player profiles and the current profile, and saves both to a file under
 * Unity's persistent data path through custom ISerializable data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace BrakeToWinModel
{
	[Serializable]
	public class ProfileGameModel : ISerializable
	{
		public ProfileGameModel (SerializationInfo info, StreamingContext ctxt) : this () {
			// Walks the stored entries by name, so a field missing from the saved data keeps its
			// default and unknown names are skipped.
			SerializationInfoEnumerator e = info.GetEnumerator();
			while (e.MoveNext()){
				SerializationEntry currentSerializationEntry = e.Current;
				switch (currentSerializationEntry.Name) {
					case "gameProfileList" : gameProfileList = info.GetValue ("gameProfileList", typeof(List<ProfileGameDataModel>)) as List<ProfileGameDataModel>; break;
					// The boxed enum is unboxed as its int value and then cast back to
					// Common.Profiles.
					case "currentProfile" : currentProfile = (Common.Profiles)(int)info.GetValue ("currentProfile", typeof(Common.Profiles)); break;
				}
			}	
		}

		public ProfileGameModel () {
		}

		public void SaveThePlayerProfile(){
			//save local profile to text file
			string profilePath = UnityEngine.Application.persistentDataPath + Common.GAME_PROFILE_ALL_PATH;
			Serialiser.SerialiseToFile(this, profilePath);
		}

		public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context){
			info.AddValue ("gameProfileList", gameProfileList);
			info.AddValue ("currentProfile", currentProfile);

		}

		public List<ProfileGameDataModel> gameProfileList;
		public Common.Profiles currentProfile;
	}
}
