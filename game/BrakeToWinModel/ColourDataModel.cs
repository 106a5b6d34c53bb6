using System;
using System.Runtime.Serialization;
using UnityEngine;

namespace BrakeToWinModel 
{
	/// <summary>
	/// This is colour data. Only the ownership flag is saved, and the other fields come from the
	/// model's data source.
	/// </summary>
	[Serializable()]
	public class ColourDataModel : AbstractDataDrivenModel, ISerializable
	{
		
		public string name;
		public int unlockLevel;	// min level a user must be to use this item
		public int priceCash; 	// what the item costs in cash
	    public bool isOwned;
		public float r;		// r value in rgb color scheme
		public float g;		// g value in rgb color scheme
		public float b;		// b value in rgb color scheme
 		
		/// <summary>
		/// The modelID is read first for the base constructor. After that, only isOwned is restored
		/// and any other names are ignored.
		/// </summary>
		public ColourDataModel(SerializationInfo info, StreamingContext ctxt) : this((Guid)info.GetValue("modelID", typeof(Guid))) 
		{
			//get the values from info and assign them to the appropriate properties  
			SerializationEntry entry;
			SerializationInfoEnumerator _enum = info.GetEnumerator();
			while (_enum.MoveNext()) 
			{
				entry = _enum.Current;
				
				switch (entry.Name) 
				{
				case "isOwned":
					isOwned = (bool) info.GetValue ("isOwned", typeof(bool));
					break;
				default:
					break;
				}
			}
		}

		public ColourDataModel(Guid modelID) : base(modelID){}
		
		public Color getRGB() 
		{
			return new Color (r, g, b);
		}
		
		//Implements the manual serialization
		public void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("modelID", modelID);
			info.AddValue ("isOwned", isOwned);
		}
	}
}
