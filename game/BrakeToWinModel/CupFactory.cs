/*
 * Builds and caches one CupDataModel per cup type. The switch sends every type, desert included,
 * to the same creator, which fills the model through the XML parser and then takes each listed
 * race from RaceFactory's own cache. ResetFactory empties the cache, so the next request rebuilds
 * the model.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrakeToWinModel
{
	public static class CupFactory
	{
		private static Dictionary<Common.CupType, CupDataModel> cache = new Dictionary<Common.CupType, CupDataModel>();

		public static CupDataModel GetCupDataModel(Common.CupType forCupType)
		{
			if (!cache.ContainsKey(forCupType))
			{
				CupDataModel dataModel = null;

				switch (forCupType)
				{
				case Common.CupType.desert:
				default:
					dataModel = CreateCupDataModel();
					break;
				}

				cache[forCupType] = dataModel;
			}

			return cache[forCupType];

		}

		public static void ResetFactory()
		{
			cache.Clear();
		}

		/**********      CREATOR METHODS      **********/

		private static CupDataModel CreateCupDataModel()
		{
			CupDataModel dataModel = new CupDataModel(new Guid(Common.CUP_ONE_GUID));

			IGameXMLParser parser = ModelLocator.GetModelInstance<MelremexXMLParser>() as IGameXMLParser;

			parser.PopulateCupModel(ref dataModel);

			// Depends on PopulateCupModel having filled races, and raceInstances keeps the same
			// order as races.
			foreach (Guid guid in dataModel.races)
			{
				dataModel.raceInstances.Add(RaceFactory.GetRaceDataModel(guid));
			}

			return dataModel;
		}
	}
}
