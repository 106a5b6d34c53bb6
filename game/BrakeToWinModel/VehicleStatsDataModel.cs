using System;
using UnityEngine;
using System.Runtime.Serialization;

namespace BrakeToWinModel
{
    /// <summary>
    /// Tuning values for the vehicle controller. The serialization constructor and GetObjectData
    /// are empty, so saving and loading keep none of these fields and only the defaults come back.
    /// </summary>
    [Serializable()]
	public class VehicleStatsDataModel : ISerializable
	{
        public string prefabName;

		#region VelocityBrake properties

		public enum TractionMode  //place handling.    Likely candidates: fixedAxis, fixedFourByFour, differentialFourByFour
		{
			fixedAxis,
			fixedFourByFour,
			differentialFourByFour
		};
		
		public enum TractionAxle  	//This defines which axis are driven: only front, only rear or both (in this case a suggested 4x4 mode will be used).
		{
			front,
			rear,
			fourByFour
		};
		
		public enum StabilizerMode
		{
			auto,      // Try to read the roadTerrain on the ground and set the mode accordingly
			offroad,
			comfort,
			sport,
			none
		};
		public enum MainTraction
		{
			front,
			rear,
			both
		};

		public enum VehicleType {
			sports,
			city,
			offroad,
			classic,
			misc
		}
		
		#endregion
		// VALUES
		#region VelocityBrake Values
		
		//	============ PUBLIC VARIABLES =========

		//	DETERMINER ----------------------
		public MainTraction mainTractionAxle = MainTraction.both;  //Use this to determine the main traction axle on the other settings
		/// <summary>
		/// Values between 0 and 1 scale the stabilizer's roll resistance down from full strength.
		/// </summary>
		public float stabilizerFactor = 0.8f;       //Use this to reduce or undertune the stabilizer roll resistance.  1-normal. 0-no stabilizer
		
		public VehicleType vehicleType;
		public float forwardWheelFrictionDriftSlope;
		public float sidewaysWheelFrictionDriftSlope;
	
		public string description;

		//	CAPABILITIES --------------------	
		public bool hasABS = false;
		public bool hasTC = false;
		public bool hasESP = false;
		/// <summary>
		/// This is an enum value despite the bool-like name. 0 is fixedAxis.
		/// </summary>
		public TractionMode hasTractionModes = 0;
		public bool hasVariableStabilizer = false;
		/// <summary>
		/// This is a plain int code rather than the StabilizerMode enum. The values are listed at
		/// the end of the line.
		/// </summary>
		public int mainStabilizerMode = 0;  // 0-No stabilizer, 1-PartialStabilizer, 2-FullStabilizer, 3-AutoDirectionStabilizer
		
		//	Traction Control ----------------------
		public bool abs = false;
		// Better use ASR instead of TC.  (TC Can damage the engine)
		public bool tc;        //This is Anti-Slip Regulation (ASR), and is a good way to use a 0% differential, which is extremely agile and nervous		
		public float espLevel = 0.5f;  //ONLY if your vehicle's engine is powerful enough (ESP can destroy your engine).  A moderately powerful engine can build a very agile ESP.
		public bool esp = false;
		
		public TractionAxle tractionAxle;
		
		public StabilizerMode stabilizerMode = StabilizerMode.auto;    //Use the stabilizerFactor to adjust it.
		
		public bool externalInput = false;  //If you set this to true, the script will not read player input.  You have to send converted user input from other script though.
		public bool bypassTC = false;  // Set to true if you don't want TC to modify the input
		public bool bypassABS = false; // Set to true if you don't want ABS to modify the input
		public bool readUserInput = true;  //Mute the script.  Don't read user input.  You can use this if you built an AI and only want to use the suspension and wheels
		public bool serviceMode = false;
		public bool reverseRequiresStop;
		public float steerInput;
		public float motorInput;
		public float brakeInput;
		public float handbrakeInput;
		public int gearInput;
		public float steerMax;                  // Max allowed steering angle at lower speeds
		/// <summary>
		/// Values above 1 strengthen the alignment beyond full.
		/// </summary>
		public float autoSteerLevel = 0f;           //How wheels auto-align to the travelling direction.  0-wheels won't auto align.  1-Fully aligned. >1 Overal tendency to align.
		public float motorMax = 15f;                  // Produces Max veloc/hr (Experimental)
		public bool autoMotorMax = false;            //Not recommended except on very slow vehicles.  Limits the vehicle's power according to the chosen Max Speed (must set some max speed).
		public float brakeMax = 2.7f;                  // Don't go wild with the Brakes.  Physics is physics.
		public bool autoBrakeMax = false;            //Applies increased brakeMax according to speed. This simulates a performance kit and also, simulates mass-to-inertia ratio
		
		public float brakeForceFactor = 0.7f; //Variable of the Bias for more force on the front wheels or rear wheels.. 
		public float brakeBalance = 0.5f;           // Bias for more force on the front wheels or rear wheels..
		
		public float antiRollLevel = 0.8f;               //Anti-Rolling strength (Anti-Roll Bar etc)
		
		public float motorPerformancePeak = 8f;       //This defines the speed at which max motor torque is reached.  It simulates the torque curve in motors
		public float motorBalance = 0.5f;          //Way to share the motor power front and rear. 0.5 is optimal 4x4
		
		//	Resistances
		public float sidewaysDriftFriction = 0.5f;         // How helpful is to drift sideways at high speeds.  This simulates sideways resistance to movement.  Max at 0.5.  Beyond that value, the car can go sideways.
		public float staticFrictionMax = 1500f;           // Reset friction to compensate physics engine on travelling objects. Keep below 2000.

		//	MASS AND INERTIA ON ROTATION
		public float frontSidewaysGrip = 0.55f;               //This adjusts how much the wheels counter terrain side movement.  1-Full counterforce for perfect 4x4 behavior.
		public float rearSidewaysGrip = 1.35f;
		
		//	AIR AND TERRAIN
		public float airDrag = 7f;                        //Keep low in air. Otherwise, it can affect handling
		public float frictionDrag = 8f;                 //Keep low in ground. Otherwise, it will affect handling
		public float rollingFrictionSlip = 0.05f;           // Avoids parking the vehicle in the same position after stopping.

		#endregion

		/// <summary>
		/// Restores nothing, so every field keeps its declared default.
		/// </summary>
		public VehicleStatsDataModel(SerializationInfo info, StreamingContext ctxt) 
		{
		}

		public VehicleStatsDataModel()
		{ 
		}
		
		//Implements the manual serialization
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			
		}
	}
}
