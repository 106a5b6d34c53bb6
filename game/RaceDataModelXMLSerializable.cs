/*
 * XmlSerializer shape for races: a RaceModel root whose Model entries hold GUIDs, a scene name,
 * leaderboard IDs, XP and cash amounts for a win or a loss, a reward GUID, a lock flag and
 * opponent ghost settings. Each public field maps to a child element with the same name.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;




public class RaceDataModelXMLSerializable{

	public Guid modelID;
	public Guid trackGUID;
	public string name;
	public string sceneName;
	public string leaderBoardRaceID;
	public string leaderBoardLapID;
	public string leaderBoardSetID;
	public int winXP;
	public int loseXP;
	public int winCash;
	public int loseCash;
	public Guid reward;
	public bool isLocked;
	public string opponentName;
	public string opponentIcon;
	public float opponentGhostTime;
	public string opponentGhostFile;
	public string opponentGhostPrefab;
}

[XmlRoot("RaceModel")]
public class RaceDataModelXML
{
	[XmlArray("Models")]
	[XmlArrayItem("Model")]
	public RaceDataModelXMLSerializable[] Models;
}
