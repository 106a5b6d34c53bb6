using System; 
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Field names are the XML element names. One reward entry can grant cash, XP, tickets and a car,
/// colour and track together.
/// </summary>
public class RewardDataModelXMLSerializable
{
	public Guid modelID;								//ID of the model, used for debug
	public String name;									//Name of the model
	
	public int winCash;									//Amount of cash to win
	public int loseCash;								//Amount of cash to lose
	
	public int winXP;									//Amount of XP to win
	public int loseXP;									//Amount of XP to lose
	
	public int tickets;									//Amount of tickets to win
	
	public Guid carGuid;								//Car that you will win (Not present if zero)
	public Guid colourGuid;								//Colour that you will win (Not present if zero)
	public Guid trackGuid;								//Track that you will win (Not present if zero)
}

[XmlRootAttribute("RewardModel")]
public class RewardModelXML
{
	[XmlArrayAttribute("Models"), XmlArrayItemAttribute("Model")]
	public RewardDataModelXMLSerializable[] Models;
}
