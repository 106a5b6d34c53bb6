using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UnityEngine;

namespace BrakeToWinModel 
{
    public class CarGUIData
    {
        public String title;				// string the gui displays for car name
        public float topSpeed;				// relative value for graphic bar
        public float acceleration;
        public float grip;
    }

	// We are using a single controller for all player cars. Therefore we use a single data model for all player cars.
	// CARDATAMODEL is basically all controller values
	[Serializable()]
	public class CarDataModel : AbstractDataDrivenModel, ISerializable 
	{
		public string name;
		public string prefabName;		// loaded at runtime
		public System.Guid currentColour;
		
		// car purchase statistics
		public SellableItemDataModel salesData;

		/// <summary>
		/// Levels are indexes starting at 1 into the matching lists. ConfigureCar subtracts 1 from
		/// each.
		/// </summary>
		public int topSpeedLevel = 1;
		public int accelerationLevel = 1;
		public int boostLevel = 1;
		public int brakeLevel = 1;
		public int gripLevel = 1;

		public List<TopSpeedModel> topSpeedList;
		public List<AccelerationModel> accelerationList;
		public List<BoostModel> boostList;
		public List<BrakeModel> brakeList;
		public List<GripModel> gripList;

		//	Constructor used when deserializing
		public CarDataModel(SerializationInfo info, StreamingContext ctxt) : this((Guid)info.GetValue("modelID", typeof(Guid))) 
		{
			//get the values from info and assign them to the appropriate properties  
			SerializationEntry entry;
			SerializationInfoEnumerator _enum = info.GetEnumerator();
			while (_enum.MoveNext()) 
			{
				entry = _enum.Current;
				
				switch (entry.Name) 
				{
					case "currentColour":
						currentColour = (System.Guid)info.GetValue ("currentColour", typeof(System.Guid));
						break;
					case "topSpeedLevel":
						topSpeedLevel = (int) info.GetValue ("topSpeedLevel", typeof(int));
						break;
					case "accelerationLevel":
						accelerationLevel = (int) info.GetValue ("accelerationLevel", typeof(int));
						break;
					case "boostLevel":
						boostLevel = (int) info.GetValue ("boostLevel", typeof(int));
						break;
					case "brakeLevel":
						brakeLevel = (int) info.GetValue ("brakeLevel", typeof(int));
						break;
					case "gripLevel":
						gripLevel = (int) info.GetValue ("gripLevel", typeof(int));
						break;
					default:
						break;
				}
			}
		}
		
		public CarDataModel(Guid modelID) : base(modelID){}
		
		//Implements the manual serialization
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("modelID", modelID);
			info.AddValue("currentColour", currentColour);
			info.AddValue("topSpeedLevel", topSpeedLevel);
			info.AddValue("accelerationLevel", accelerationLevel);
			info.AddValue("boostLevel", boostLevel);
			info.AddValue("brakeLevel", brakeLevel);
			info.AddValue("gripLevel", gripLevel);
			
		}
	}
}
