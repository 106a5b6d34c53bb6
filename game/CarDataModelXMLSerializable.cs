/*
 * XmlSerializer shapes for car data: a CarModel root holding a Models element, with one
 * CarDataModelXMLSerializable per Model child. Each stat array is written as a named wrapper
 * element with one child per value; for example, topSpeedList contains topSpeed elements.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

using BrakeToWinModel;

public class CarDataModelXMLSerializable
{
	public Guid modelID;
	public string prefabName;
	public string name;
	public Guid currentColour;
	public SellableItemDataModel salesData;
	[XmlArrayItem("topSpeed")]
	[XmlArray("topSpeedList")]
	public TopSpeedModel[] topSpeedList;
	[XmlArrayItem("acceleration")]
	[XmlArray("accelerationList")]
	public AccelerationModel[] accelerationList;
	[XmlArrayItem("boost")]
	[XmlArray("boostList")]
	public BoostModel[] boostList;
	[XmlArray("brakeList")]
	[XmlArrayItem("brake")]
	public BrakeModel[] brakeList;
	[XmlArrayItem("grip")]	
	[XmlArray("gripList")]
	public GripModel[] gripList;
}

[XmlRoot("CarModel")]
public class CarModelXML
{
	[XmlArray("Models")]
	[XmlArrayItem("Model")]
	public CarDataModelXMLSerializable[] Models;
}
