using System;
using System.Collections.Generic;

namespace BrakeToWinModel 
{
	public static class CarFactory
	{
		// cache is used as return values of this function are not changed externally
		// remove items from the dictionary to free up memory
		private static Dictionary<Guid, CarDataModel> cache = new Dictionary<Guid, CarDataModel>();

		/// <summary>
		/// Gets the car data model.
		/// </summary>
		/// <returns>The car data model.</returns>
		/// <param name="carGuid">Car unique id.</param>
		public static CarDataModel GetCarDataModel(Guid carGuid)
		{
			// A car is parsed once for each GUID, and every later call returns the same shared
			// instance, so changes made by a caller are seen by all.
			if (cache.ContainsKey(carGuid) == false)
			{
				CarDataModel cdm = new CarDataModel(carGuid);

				IGameXMLParser igXMLP = ModelLocator.GetModelInstance<MelremexXMLParser>() as IGameXMLParser;

				igXMLP.PopulateCarModel (ref cdm);

				cache[carGuid] = cdm;
			}

			return cache[carGuid];
		}

		/// <summary>
		/// Resets the factory cache.
		/// </summary>
		public static void ResetFactory()
		{
			// After a clear, the next call for each car parses it again, and older references are
			// no longer shared.
			cache.Clear();
		}
	}
}
