/*
 * Defines the serialisable profile model and a factory that hands out one cached model per profile
 * slot. On the first request for a slot, the factory builds the model from that slot's fixed GUID
 * and a save path under Application.persistentDataPath. Later requests return the same object, so
 * a change made by one caller is seen by all. The model writes its ID, button label, level and
 * cash through ISerializable. pathToSaveTo is not written, so a loaded model has no save path
 * until one is assigned.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace BrakeToWinModel
{
    [Serializable]
    public class ProfileGameDataModel : AbstractDataDrivenModel, System.Runtime.Serialization.ISerializable
    {
        public ProfileGameDataModel(System.Guid modelID)
            : base(modelID)
        {
        }

        /// <summary>
        /// Deserialisation constructor: the chained constructor takes the ID first, then each known
        /// name found in the stored data is applied. A name that is absent leaves its default, such
        /// as 0 cash or the "New Game" label.
        /// </summary>
        public ProfileGameDataModel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt) : this((System.Guid)info.GetValue("modelID", typeof(System.Guid)))
        {
            System.Runtime.Serialization.SerializationEntry se;
            System.Runtime.Serialization.SerializationInfoEnumerator siEnum = info.GetEnumerator();
            while (siEnum.MoveNext())
            {
                se = siEnum.Current;
                // Unrecognised names are skipped, so extra stored entries do not stop loading.
                switch (se.Name)
                {
                    case "buttonName":
                        buttonName = (string)info.GetValue("buttonName", typeof(string));
                        break;
                    case "playerLevel":
                        playerLevel = (int)info.GetValue("playerLevel", typeof(int));
                        break;
                    case "playerCash":
                        playerCash = (int)info.GetValue("playerCash", typeof(int));
                        break;
                }
            }
        }

        public string buttonName = "New Game";
        public string pathToSaveTo;

        public int playerLevel;
        public int playerCash;



        /// <summary>
        /// Writes exactly the values the deserialisation constructor reads. A field added here also
        /// needs a matching case there, or it is not restored.
        /// </summary>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("modelID", modelID);
            info.AddValue("buttonName", buttonName);
            info.AddValue("playerLevel", playerLevel);
            info.AddValue("playerCash", playerCash);
        }

    }

    public static class ProfileFactory
    {
        /// <summary>
        /// Static cache that lasts for the whole process; nothing here ever empties it.
        /// </summary>
        static Dictionary<Common.Profiles, ProfileGameDataModel > cache = new Dictionary<Common.Profiles, ProfileGameDataModel>();
        public static ProfileGameDataModel GetProfileDataModel(Common.Profiles profileType)
        {
            if (!cache.ContainsKey(profileType))
            {
                System.Guid profileGuid = new System.Guid();
                string savePath;

                switch (profileType)
                {
                    // A value outside the three listed falls back to profile one's GUID and path,
                    // but is cached under its own key as a separate instance.
                    default:
                    case Common.Profiles.profileOne:
                        profileGuid = new System.Guid(Common.GAME_PROFILE_ONE_GUID);
                        savePath = Application.persistentDataPath + Common.GAME_PROFILE_ONE_PATH;
                        break;
                    case Common.Profiles.profileTwo:
                        profileGuid = new System.Guid(Common.GAME_PROFILE_TWO_GUID);
                        savePath = Application.persistentDataPath + Common.GAME_PROFILE_TWO_PATH;
                        break;
                    case Common.Profiles.profileThree:
                        profileGuid = new System.Guid(Common.GAME_PROFILE_THREE_GUID);
                        savePath = Application.persistentDataPath + Common.GAME_PROFILE_THREE_PATH;
                        break;
                }

                ProfileGameDataModel profileInstance = new ProfileGameDataModel(profileGuid);
                profileInstance.pathToSaveTo = savePath;
                cache[profileType] = profileInstance;              
            }
            return cache[profileType];
        }
    }
}
