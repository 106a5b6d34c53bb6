using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace BrakeToWinModel
{
    /// <summary>
    /// Display data only. It is not serialized.
    /// </summary>
    public class CupGUIData
    {
        public String name;				// string the gui displays for car name
        public int starsRequiredToOpen; // amount of stars the user needs to open the cup
    }

    /// <summary>
    /// Cup progress. The modelID is saved so loading can rebuild the base model with the same id.
    /// </summary>
    [Serializable()]
    public class CupDataModel : AbstractDataDrivenModel, ISerializable 
    {
        public string name;
        public bool isLocked = true;		// can the user access this cup?
        public List<Guid> races;				// races belonging to this cup
        
        /// <summary>
        /// The races list is not saved, so after loading it must be filled again from the data
        /// source.
        /// </summary>
        public List<RaceDataModel> raceInstances = new List<RaceDataModel>();		// instance of the cup
        
        public int currentRace;	// current race in cup

        //	Constructor used when deserializing
        public CupDataModel(SerializationInfo info, StreamingContext ctxt) : this((Guid)info.GetValue("modelID", typeof(Guid)))
        {
            //get the values from info and assign them to the appropriate properties  
            SerializationEntry entry;
            SerializationInfoEnumerator _enum = info.GetEnumerator();
            while (_enum.MoveNext()) 
            {
                entry = _enum.Current;
                
                switch (entry.Name) 
                {
                    case "raceInstances":
                        // An entry of the wrong type comes back as null because of the as cast.
                        raceInstances = info.GetValue("raceInstances", typeof(List<RaceDataModel>)) as List<RaceDataModel>;
                        break;
     
                    case "isLocked":
					    isLocked = (bool)info.GetValue("isLocked", typeof(bool));
					    break;

                    case "currentRace":
                        currentRace = (int)info.GetValue("currentRace", typeof(int));
                        break;

                    default:
                        break;
                }
            }
            
        }
        //	Constructor used when building.
        public CupDataModel(Guid modelID) : base(modelID)
        {

        }

        //	Implements the manual serialize to save the state of a model
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("modelID", modelID);
            info.AddValue("raceInstances", raceInstances);
			info.AddValue("currentRace", currentRace);
			info.AddValue("isLocked", isLocked);
        }
    }
}
