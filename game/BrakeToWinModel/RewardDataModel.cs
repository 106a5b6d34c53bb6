/*
 * Holds a reward's name, win and lose cash and XP, tickets and three linked Guids. RewardFactory
 * builds each reward only once per Guid: it fills a new model through the parser from ModelLocator
 * and stores it in a static cache. Later calls with the same Guid return that same instance.
 */
using System;

namespace BrakeToWinModel
{
	public class RewardDataModel : AbstractDataDrivenModel
	{
		public string name;
		public int winCash;
		public int loseCash;
		public int winXP;
		public int loseXP;
		public int tickets;
		public Guid carGuid;
		public Guid colourGuid;
		public Guid raceGuid;

		public RewardDataModel( Guid modelID ) : base( modelID )
		{

		}
	}

	public static class RewardFactory
	{
		private static System.Collections.Generic.Dictionary<Guid, RewardDataModel> cache = new System.Collections.Generic.Dictionary<Guid, RewardDataModel>();
		public static RewardDataModel GetRewardDataModel( Guid forGuid ) 
		{
			if( !cache.ContainsKey( forGuid ) )
			{
				RewardDataModel newReward = new RewardDataModel( forGuid );
				IGameXMLParser parser = ModelLocator.GetModelInstance<MelremexXMLParser>() as IGameXMLParser;
				parser.PopulateRewardModel( ref newReward );
				cache[forGuid] = newReward;
			}
			return cache[forGuid];
		}
	}
}
