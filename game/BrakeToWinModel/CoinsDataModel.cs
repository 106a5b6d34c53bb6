/*
 * Defines serializable coin models and a factory that creates at most one model per coin ID. A
 * first request makes a new model, has the XML parser fill it, and caches it; later requests
 * return that same object. The deserialising constructors rebuild a model from its stored modelID
 * alone.
 */
using System.Collections.Generic;
using System;
using System.Runtime.Serialization;

namespace BrakeToWinModel
{
	[Serializable()]
	public class CoinDataModel : AbstractDataDrivenModel, ISerializable
	{
		public int value = 0;
		public float frequency = 0;
		public string name = string.Empty;

		public CoinDataModel (SerializationInfo info, StreamingContext ctxt) : this ((Guid)info.GetValue ("modelID", typeof(Guid)))
		{
		}

		public CoinDataModel (Guid modelID) : base (modelID)
		{
		}

		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
		}
	}

	public class CoinFactory
	{
		/// <summary>
		/// A static cache shared by all callers. A model stays cached until ResetFactory, and
		/// changes made to it are seen by everyone.
		/// </summary>
		static Dictionary<Guid, CoinDataModel> cache = new Dictionary<Guid, CoinDataModel> ();

		public static CoinDataModel GetCoinDataModel (Guid id)
		{
			if (!cache.ContainsKey (id)) {
				CoinDataModel model = new CoinDataModel (id);
				// The parser is fetched from the ModelLocator only on a cache miss.
				IGameXMLParser parser = ModelLocator.GetModelInstance<MelremexXMLParser> () as IGameXMLParser;

				// The model is passed by ref, so the cache stores whatever reference the parser
				// leaves in model.
				parser.PopulateCoinModel (ref model);
				cache [id] = model;
			}
			return cache [id];
		}

		/// <summary>
		/// Empties the cache, so the next lookup for any ID builds a fresh model and runs the
		/// parser again.
		/// </summary>
		public static void ResetFactory ()
		{
			cache.Clear ();
		}
	}

	[Serializable()]
	public class CoinsDataModel : AbstractDataDrivenModel, ISerializable
	{
		public string name;
		public List<Guid> guidCoins;
		public List<CoinDataModel> coinInstances = new List<CoinDataModel> ();

		public CoinsDataModel (SerializationInfo info, StreamingContext ctxt) : this ((Guid)info.GetValue ("modelID", typeof(Guid)))
		{
		}

		public CoinsDataModel (Guid modelID) : base (modelID)
		{
		}

		public void GetObjectData (SerializationInfo info, StreamingContext context)
		{
		}
	}
}
