using System;
using System.Xml.Serialization;
using UnityEngine;

//Datamodel for the "Other" challenges
public class ChallengeRaceDataModelSerialisation
{
	/// <summary>
	/// Field names double as XML element names, so renaming one stops existing challenge files from
	/// loading it. Guid fields are read from their string form.
	/// </summary>
	public Guid modelID;							//ID of the model, used for debug
	public Guid trackGUID;							//Track to race on
	public String mode;								//The model of race to use
	public Guid reward;								//Reward for winning this challenge
	
	public int laps;								//The number of laps of the track
	public int difficulty;							//Difficulty of the Opponent (0-10)
	
	public int winXP;								//XP to win
	public int loseXP;								//XP to lose
	
	public int winCash;								//Cash to win
	public int loseCash;							//Cash to lose
	
	public String opponentName;						//Name of the opponent
	public String opponentIcon;						//The name of the in game icon for this opponent
	
	public float opponentGhostTime;					//The fastest time for this challenge
	public String opponentGhostFile;				//The Name of the file containing the ghost data
	public String opponentGhostPrefab;				//The name of the encapsulating prefab that's used for loading the ghost file
}

[XmlRootAttribute("ChallengeModel")]
public class ChallengeDataModelXML
{
	/// <summary>
	/// The root ChallengeModel element holds a Models list with one Model element per challenge.
	/// </summary>
	[XmlArrayAttribute("Models"), XmlArrayItemAttribute("Model")]
	public ChallengeRaceDataModelSerialisation[] Models;
}
