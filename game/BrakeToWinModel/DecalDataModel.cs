/*
 * Declares DecalDataModel as a serializable class with no fields or methods.
 */
using UnityEngine;
using System;

namespace BrakeToWinModel 
{
	[Serializable()]
	public class DecalDataModel 
	{
	}
}
