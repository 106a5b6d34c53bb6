/*
 * Holds the player's save state: name, progress data, settings, current car, cup and race, and the
 * cup, colour and car lists. GetObjectData writes ten named values. The deserialising constructor
 * first runs the normal constructor with the stored modelID, which creates default saved data and
 * settings. It then walks the stored entries and overwrites each field it recognises, so a missing
 * entry keeps its default and an unknown name is ignored.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace BrakeToWinModel
{
    [Serializable]
    public class PlayerDataModel : AbstractDataDrivenModel, ISerializable
    {
        /// <summary>
        /// Serialisation Constructors!!
        /// </summary>
        /// <param name="info">Info.</param>
        /// <param name="ctxt">Context.</param>
        #region Serialisation

        public PlayerDataModel(SerializationInfo info, StreamingContext ctxt)
            : this((Guid)info.GetValue("modelID", typeof(Guid)))
        {
            // Stored entries are read in whatever order the enumerator yields them; modelID has
            // already been used by the chained constructor and is skipped by the switch.
            SerializationEntry entry;
            SerializationInfoEnumerator sit = info.GetEnumerator();
    
            while (sit.MoveNext())
            {
                entry = sit.Current;
                switch (entry.Name)
                {
                    case "currentCar":
                        currentCar = (Guid)info.GetValue("currentCar", typeof(Guid)); 
                        break;

                    case "currentCup":
                        // "as" casts give null rather than throwing if a stored value has a
                        // different type.
                        currentCup = info.GetValue("currentCup", typeof(CupDataModel)) as CupDataModel;
                        break;

                    case "playerName":
                        playerName = (string)info.GetValue("playerName", typeof(string));
                        break;

                    case "playerSavedData":
                        playerSavedData = info.GetValue("playerSavedData", typeof(PlayerSavedData)) as PlayerSavedData;
                        break;

                    case "gameSettingsData":
                        gameSettingsData = info.GetValue("gameSettingsData", typeof(GameSettingsData)) as GameSettingsData;
                        break;

                    case "totalCupsList":
                        totalCupsList = info.GetValue("totalCupsList", typeof(List<CupDataModel>)) as List<CupDataModel>;
                        break;

                    case "totalColoursList":
                        totalColoursList = info.GetValue("totalColoursList", typeof(List<ColourDataModel>)) as List<ColourDataModel>;
                        break;

                    case "totalCarList":
                        totalCarList = info.GetValue("totalCarList", typeof(List<CarDataModel>)) as List<CarDataModel>;
                        break;

                    case "currentRace":
                        currentRace = info.GetValue("currentRace", typeof(RaceDataModel)) as RaceDataModel;
                        break;
                }//end of switch
            }//end of while
        }//end of overided constructor

        #endregion

        public string playerName = string.Empty;
        public PlayerSavedData playerSavedData;
        public GameSettingsData gameSettingsData;
        public Guid currentCar;
        public CupDataModel currentCup;
        public List<CupDataModel> totalCupsList;
        public List<ColourDataModel> totalColoursList;
        public List<CarDataModel> totalCarList;
        public RaceDataModel currentRace;

        /// <summary>
        /// Creates saved data and settings up front, so a deserialised player whose stream lacks
        /// those entries still has non-null objects.
        /// </summary>
        public PlayerDataModel(Guid modelID) : base(modelID)
        {
            playerSavedData = new PlayerSavedData();
            gameSettingsData = new GameSettingsData(new Guid(Common.GAME_SETTINGS_GUID));
        }//end of: PlayerDataModel()

        //add iserialiseable custom class
        /// <summary>
        /// Gets the object data.
        /// </summary>
        /// <param name="info">Info.</param>
        /// <param name="context">Context.</param>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // These key names must match the switch cases in the deserialising constructor, or
            // values are written but never read back.
            info.AddValue("modelID", this.modelID);
            info.AddValue("currentCar", this.currentCar);
            info.AddValue("currentCup", this.currentCup);
            info.AddValue("playerName", this.playerName);
            info.AddValue("playerSavedData", this.playerSavedData);
            info.AddValue("gameSettingsData", this.gameSettingsData);
            info.AddValue("totalCupsList", this.totalCupsList);
            info.AddValue("totalColoursList", this.totalColoursList);
            info.AddValue("totalCarList", this.totalCarList);
            info.AddValue("currentRace", this.currentRace);
        }//end of GetObjectData

    }//end of class
}
