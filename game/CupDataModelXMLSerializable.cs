/*
 * XmlSerializer shape for cups: a CupModel root whose Model entries name a cup and list its race
 * GUIDs as race children of a races element.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using BrakeToWinModel;

public class CupDataModelXMLSerializable{
	
	public Guid modelID;
	public string name;
	[XmlArray("races")]
	[XmlArrayItem("race")]
	public Guid[] races;
	
}

[XmlRoot("CupModel")]
public class CupModelXML
{
	[XmlArray("Models")]
	[XmlArrayItem("Model")]
	public CupDataModelXMLSerializable[] Models;
}
