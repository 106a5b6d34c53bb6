/*
 * A tutorial entry with a name, description and viewed flag, serialized by hand. GetObjectData
 * stores only modelID and viewed. The deserializing constructor rebuilds the base from modelID and
 * then reads viewed, so name and description are not restored.
 */
using System;
using BrakeToWinModel;
using System.Runtime.Serialization;

namespace BrakeToWinModel
{
	[Serializable()]
	public class TutorialDataModel : AbstractDataDrivenModel, ISerializable
	{
		public string name;
		public string description;
		public bool viewed;
		
		public TutorialDataModel (SerializationInfo info, StreamingContext ctxt) : this((System.Guid)info.GetValue("modelID",typeof(System.Guid)))
		{
			//Get the values from info and assign them to the appropriate properties
			foreach (SerializationEntry entry in info)
        	{
            	// Scanning the entries calls GetValue only when "viewed" is actually stored, so
            	// data without that key leaves the flag false instead of throwing.
            	switch (entry.Name)
				{
					case "viewed":
						viewed = (bool)info.GetValue("viewed",typeof(bool));
						break;
				}
			}
		}
		
		public TutorialDataModel (Guid modelID) : base( modelID )
		{
		
		}
		
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
			info.AddValue("modelID", modelID);
			info.AddValue("viewed",viewed);
		}
		
	}


}
