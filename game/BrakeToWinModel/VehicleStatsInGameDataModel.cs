/*
 * Holds per-car in-game stat values, upgrade stage, colour and pack, and persists part of them
 * through ISerializable. GetObjectData writes only acceleration, boost, brake, grip, topspeed and
 * currentColour, and the deserializing constructor reads back only those, so every other field
 * comes back at its default. Unlike the other models it stores no modelID and does not derive from
 * AbstractDataDrivenModel.
 */
using System;
using System.Linq;
using System.Runtime.Serialization;
using UnityEngine;

namespace BrakeToWinModel
{
	[Serializable()]
	public class VehicleStatsInGameDataModel : ISerializable
	{
		public string prefabName;

		public enum VehiclePack
		{
			test, 
			standard,
		}


		public float acceleration;
		public float motorPeakMax;
		public float motorMaxMax;
		public float boost;
		public float coolDownMax;
		public float toleranceMax;
		public float performanceMax;
		public float capacityMax;
		public float efficiencyMax;
		public float refillMax;
		public float brake;
		public float brakeForceMax;
		public float grip;
		public float forwardMax;
		public float sideMax;
		public float topspeed;
		public float airDragMax;
		public float frictionDragMax;

		public VehicleStatsDataModel.VehicleType vehicleType;

		public VehiclePack vehiclePack;

		/// <summary>
		/// Value type: assigning upgradeStage to another variable copies the index and the five
		/// counts rather than sharing them.
		/// </summary>
		public struct UpgradeStage
		{
			public int index;
			public int acceleration;
			public int boost;
			public int brake;
			public int grip;
			public int topspeed;
		}
		public UpgradeStage upgradeStage;

		public float r;		// r value in rgb color scheme
		public float g;		// g value in rgb color scheme
		public float b;		// b value in rgb color scheme
		
		public System.Guid currentColour;

		
		public VehicleStatsInGameDataModel(SerializationInfo info, StreamingContext ctxt) 
		{
			//get the values from info and assign them to the appropriate properties  
			SerializationEntry entry;
			SerializationInfoEnumerator _enum = info.GetEnumerator();
			// Entries are matched by name, so a stream missing a key leaves that field at zero or
			// Guid.Empty instead of throwing.
			while (_enum.MoveNext())
			{
				entry = _enum.Current;
				
				switch (entry.Name)
				{
					case "acceleration":
						acceleration = (float)info.GetValue("acceleration", typeof(float));
						break;
					case "boost":
						boost = (float)info.GetValue("boost", typeof(float));
						break;
					case "brake":
						brake = (float)info.GetValue("brake", typeof(float));
						break;
					case "grip":
						grip = (float)info.GetValue("grip", typeof(float));
						break;
					case "topspeed":
						topspeed = (float)info.GetValue("topspeed", typeof(float));
						break;
					case "currentColour":
						currentColour = (Guid)info.GetValue ("currentColour", typeof(Guid));
						break;
					default:
						break;
				}
			}
		}
		public VehicleStatsInGameDataModel(){}
		
		/// <summary>
		/// Reads and writes the same field as the public currentColour, so either can be used
		/// interchangeably.
		/// </summary>
		public Guid CurrentColour
		{
			get
			{
				return this.currentColour;
			}
			set
			{
				currentColour = value;
			}
		}

		/// <summary>
		/// Assigns a fixed colour id; nothing here checks that id against a colour list.
		/// </summary>
		public void SetDefaultColour()
		{
			currentColour = new System.Guid("0706a57d-7221-4d2b-9c59-5b82b8343eef");
		}
		
		//Implements the manual serialization
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("acceleration", acceleration);
			info.AddValue("boost", boost);
			info.AddValue("brake", brake);
			info.AddValue("grip", grip);
			info.AddValue("topspeed", topspeed);

			info.AddValue("currentColour", currentColour);
		}
	}
}
