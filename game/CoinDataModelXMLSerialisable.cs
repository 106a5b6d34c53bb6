/*
 * XmlSerializer shape for coins: a CoinModel root whose Model entries give an ID, a name, an
 * integer value and a float frequency.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using BrakeToWinModel;

public class CoinDataModelXMLSerialisable{
	
	public Guid modelID;
	public string name;
	public int value;
	public float frequency;
	
}

[XmlRoot("CoinModel")]
public class CoinModelXML
{
	[XmlArray("Models")]
	[XmlArrayItem("Model")]
	public CoinDataModelXMLSerialisable[] Models;
}
