/*
 * Plain data for a sellable item: its cash price, whether cash can buy it, the XP needed to unlock
 * it, and a min–max cash range.
 */
using System;
using System.Runtime.Serialization;

namespace BrakeToWinModel
{
	[Serializable()]
	public class SellableItemDataModel : ISerializable
	{
		public int cashPrice;
		public bool canBuyCash;
		
		public int xpToUnlock;
		
		public int cashRangeMin;
		public int cashRangeMax;

		public SellableItemDataModel (SerializationInfo info, StreamingContext ctxt)
		{
		}
		
		public SellableItemDataModel ()
		{
		}
		
		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
		}
	}
}
