using System;
using System.Xml.Serialization;
using BrakeToWinModel;
using UnityEngine;

//This class serialises to a model loadable by unity. It should have a direct XML equivalent
public class TrackDataModelSerialisation
{
	public Guid modelID;							//ID of the model, used for debug
	public String name;								//Name of the model
	public Boolean isLocked;						//Is this track locked or unlocked?
	  
	/// <summary>
	/// This is read as a nested element, so TrackStatsDataModel must itself be XML serialisable
	/// with a public parameterless constructor.
	/// </summary>
	public TrackStatsDataModel trackData;			//Stats over all the laps

}

[XmlRootAttribute("TrackModel")]
public class TrackModelXML
{
	[XmlArrayAttribute("Models"), XmlArrayItemAttribute("Model")]
	public TrackDataModelSerialisation[] Models;
}
