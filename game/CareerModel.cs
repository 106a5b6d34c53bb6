using System;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Each public field is read from an XML element of the same name, so renaming a field stops
/// existing career files from loading that value.
/// </summary>
public class CarrerRaceDataModelSerialisation
{
	public Guid modelID;							//ID of the model, used for debug
	public Guid trackGUID;							//Track to race on
	public String mode;								//The model of race to use
	public int laps;								//Number of laps
	public int difficulty;							//Difficulty of the Opponent (0-10)
	public int winXP;								//XP to win
	public int loseXP;								//XP to lose
	public int winCash;								//Cash to win
	public int loseCash;							//Cash to lose
	public Guid reward;								//Reward for winning this challenge
	public bool unlock;								//Whether this unlocks the next challenge on the Career path
	public String opponentName;						//Name of the opponent
	public String opponentIcon;						//The name of the in game icon for this opponent
	public float opponentGhostTime;					//The fastest time for this challenge
	public String opponentGhostFile;				//The Name of the file containing the ghost data
	public String opponentGhostPrefab;				//The name of the encapsulating prefab that's used for loading the ghost file
}

[XmlRootAttribute("CareerModel")]
public class CareerDataModelXML
{
	/// <summary>
	/// The root CareerModel element wraps a Models element that holds one Model element per career
	/// race.
	/// </summary>
	[XmlArrayAttribute("Models"), XmlArrayItemAttribute("Model")]
	public CarrerRaceDataModelSerialisation[] Models;
}
