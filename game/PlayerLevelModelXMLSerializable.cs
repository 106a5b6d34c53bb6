/*
 * XmlSerializer shape for player levels: a PlayerLevelModel root whose Model entries give a level
 * number, the XP required and a cash reward.
 */
using System.Xml.Serialization;
using UnityEngine;

public class PlayerLevelModelXMLSerializable{
	
	public int levelNum;
	public int xpRequired;
	public int cashReward;
	
}

[XmlRoot("PlayerLevelModel")]
public class PlayerLevelModelXML{
	[XmlArray("Models")]
	[XmlArrayItem("Model")]
	public PlayerLevelModelXMLSerializable[] Models;
	
}
