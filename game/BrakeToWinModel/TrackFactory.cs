/*
 * Declares an empty class that holds only a parameterless constructor.
 */
using UnityEngine;

namespace BrakeToWinModel
{
	public class TrackFactory
	{
		public TrackFactory()
		{
		}
	}
}
