/*
 * XmlSerializer shape for colours: a ColourModel root whose Model entries give an ID, a name, an
 * unlock level, a cash price and float r, g and b components.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using BrakeToWinModel;

public class ColourDataModelXMLSerializable{
	
	public Guid modelID;
	public string name;
	public int unlockLevel;
	public int priceCash;
	public float r;
	public float g;
	public float b;
	
}

[XmlRoot("ColourModel")]
public class ColourModelXML
{	
	[XmlArray("Models")]	
	[XmlArrayItem("Model")]	
	public ColourDataModelXMLSerializable[] Models;
}
