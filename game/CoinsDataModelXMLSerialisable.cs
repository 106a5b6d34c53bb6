/*
 * XmlSerializer shape for coin groups: a CoinsGUIDModel root whose Model entries each list coin
 * GUIDs as coinGUID children inside a coinsGUID element.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using BrakeToWinModel;

public class CoinsDataModelXMLSerialisable{
	
	public Guid modelID;
	public string name;
	[XmlArray("coinsGUID")]
	[XmlArrayItem("coinGUID")]
	public Guid[] guidCoins;
	
}

[XmlRoot("CoinsGUIDModel")]
public class CoinsModelXML
{
	[XmlArray("Models")]
	[XmlArrayItem("Model")]
	public CoinsDataModelXMLSerialisable[] Models;
}
