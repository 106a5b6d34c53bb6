using UnityEngine;

// This is static as we dont need state information for these methods.
namespace BrakeToWinModel 
{
	public static class CarUtilities
	{

		/// <summary>
		/// Copies the car data.
		/// </summary>
		/// <param name="data">Data.</param>
		/// <param name="copyTo">Copy to.</param>
		public static void CopyCarData(CarDataModel data, MonoBehaviour copyTo)
		{

		}

	}
}
