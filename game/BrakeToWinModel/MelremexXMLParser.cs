/*
 * Loads nine XML text resources in the constructor into typed container objects held in private
 * fields, then copies entries from those containers into game data models on request. The per-item
 * Populate methods take a model by reference, compare its modelID with every entry in one
 * container, and overwrite its fields from the matching entry. The list Populate methods add one
 * new model per entry. After construction the containers are only read, so repeated calls see the
 * same parsed data. A resource that fails to load makes construction throw; most Populate methods
 * instead log and return when a container has no Models array.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace BrakeToWinModel{

	public class MelremexXMLParser: IGameXMLParser, IDisposable
	{
		/// <summary>
		/// The containers are filled one after another. If any resource fails to load,
		/// ExtractXMLData throws, the containers after it are never read, and no parser instance is
		/// returned.
		/// </summary>
		public MelremexXMLParser()
		{
			
			ExtractXMLData<CarModelXML>(ref m_carModelContainer, Common.XML_CAR_MODEL);
			ExtractXMLData<ColourModelXML>(ref m_colourModelContainer, Common.XML_COLOUR_MODEL);
			ExtractXMLData<CupModelXML>(ref m_cupModelContainer, Common.XML_CUP_MODEL);
			ExtractXMLData<CoinModelXML>(ref m_coinModelContainer, Common.XML_COIN_MODEL);
			ExtractXMLData<CoinsModelXML>(ref m_coinsModelContainer, Common.XML_COINS_MODEL);
			ExtractXMLData<PlayerLevelModelXML>(ref m_playerLevelModelContainer, Common.XML_PLAYER_LEVEL_MODEL);
			ExtractXMLData<RewardModelXML>(ref m_rewardModelContainer, Common.XML_REWARD_MODEL);
			ExtractXMLData<TutorialModelXML>(ref m_tutorialModelContainer, Common.XML_TUTORIAL_MODEL);
			ExtractXMLData<RaceDataModelXML>(ref m_raceModelContainer, Common.XML_RACE_MODEL);
			
		}
		
		public void Dispose()
		{
		}
		
		
		/// <summary>
		/// Loads the named asset from a Resources folder as a TextAsset, deserializes its text as
		/// T, and writes the result into the caller's field through ref. Resources.Load gives null
		/// for a missing path or a non-text asset, and that null is turned into an exception naming
		/// the path.
		/// </summary>
		private void ExtractXMLData<T>(ref T param, string fromFile){
			TextAsset xmlAsset = Resources.Load (fromFile, typeof(TextAsset)) as TextAsset;
			if(xmlAsset == null)
			{
				throw new Exception(fromFile+ "could not be loaded");
			}
			param = ISSXMLUtility.LoadFromText<T>(xmlAsset.text);
		}
		
		
		
		/// <summary>
		/// Scans every entry with no early exit, so if two entries share a modelID the last one
		/// wins. If nothing matches, the model keeps its values. The stat arrays become new lists
		/// through ToList, so changing the model's lists leaves the container arrays alone; ToList
		/// throws if a matching entry's array is absent.
		/// </summary>
		public void PopulateCarModel(ref CarDataModel model)
		{
			
			if(m_carModelContainer.Models == null)
			{
				Debug.Log("CarModelContainer array is null can't populate carDataModel!!!!");
				return;
			}
			
			foreach (CarDataModelXMLSerializable car in m_carModelContainer.Models) {
				if(model.modelID == car.modelID)
				{
					model.salesData = new SellableItemDataModel();
					model.name = car.name;
					model.prefabName = car.prefabName;
					model.currentColour = car.currentColour;
					model.salesData = car.salesData;
					model.topSpeedList = car.topSpeedList.ToList();
					model.accelerationList = car.accelerationList.ToList();
					model.boostList = car.boostList.ToList();
					model.brakeList = car.brakeList.ToList();
					model.gripList = car.gripList.ToList();
				}
			}
		}
		
		/// <summary>
		/// Adds one new ColourDataModel per XML entry and does not clear the list first, so filling
		/// the same list twice duplicates every colour.
		/// </summary>
		public void PopulateListOfColour(ref List<ColourDataModel> model)
		{
			foreach (ColourDataModelXMLSerializable item in m_colourModelContainer.Models) 
			{
				ColourDataModel tmp = new ColourDataModel(item.modelID);
				
				tmp.name = item.name;
				tmp.unlockLevel = item.unlockLevel;
				tmp.priceCash = item.priceCash;
				tmp.r = item.r;
				tmp.g = item.g;
				tmp.b = item.b;
				
				model.Add(tmp);
			}			
		}

		public void PopulatePlayerModel(ref PlayerDataModel model)
		{
		}
		
		/// <summary>
		/// Uses the same last-match-wins scan as PopulateCarModel. The cup's race GUIDs are copied
		/// into a new list.
		/// </summary>
		public void PopulateCupModel(ref CupDataModel model)
		{
			if(m_cupModelContainer.Models == null)
			{
				Debug.Log("CupModelContainer array is null can't populate cupDataModel!!!!");
				return;
			}
			
			foreach (CupDataModelXMLSerializable cup in m_cupModelContainer.Models) {
				if(cup.modelID == model.modelID){
					model.name = cup.name;
					model.races = cup.races.ToList();
				}
			}
		}
		
		/// <summary>
		/// Copies reward values by modelID. A model whose ID is not in the XML keeps its current
		/// values.
		/// </summary>
		public void PopulateRewardModel(ref RewardDataModel model)
		{
			if(m_rewardModelContainer.Models == null)
			{
				Debug.Log("RewardModelContainer array is null can't populate RewardDataModel!!!!");
				return;
			}
			
			foreach (RewardDataModelXMLSerializable reward in m_rewardModelContainer.Models) {
				if(reward.modelID == model.modelID){
					model.name = reward.name;
					model.winCash = reward.winCash;
					model.loseCash = reward.loseCash;
					model.winXP = reward.winXP;
					model.loseXP = reward.loseXP;
					model.tickets = reward.tickets;
					model.carGuid = reward.carGuid;
					model.colourGuid = reward.colourGuid;
				}
			}
			
		}
		
		/// <summary>
		/// Adds a tutorial per entry in XML order. Existing list items are kept.
		/// </summary>
		public void PopulateTutorialModel(ref List<TutorialDataModel> model)
		{
			if(m_tutorialModelContainer.Models == null)
			{
				Debug.Log("TutorialModelContainer array is null can't populate TutorialDataModel!!!!");
				return;
			}
			
			foreach (TutorialModelXMLSerialisable tutorial in m_tutorialModelContainer.Models) {
				TutorialDataModel tempData = new TutorialDataModel(tutorial.modelID);
				tempData.name = tutorial.name;
				tempData.description = tutorial.description;
			
				model.Add(tempData);
			}			
		}
		
		/// <summary>
		/// Adds levels in file order, with no sorting by levelNum, so list position follows the XML
		/// and not the level number.
		/// </summary>
		public void PopulatePlayerLevelModel(ref List<PlayerLevelDataModel> model)
		{
			
			if(m_playerLevelModelContainer.Models == null)
			{
				Debug.Log("CupModelContainer array is null can't populate cupDataModel!!!!");
				return;
			}
			
			foreach (PlayerLevelModelXMLSerializable playerLevelModel in m_playerLevelModelContainer.Models) {
				
				PlayerLevelDataModel tmp = new PlayerLevelDataModel();
		
				tmp.levelNum = playerLevelModel.levelNum;
				tmp.xpRequired = playerLevelModel.xpRequired;
				tmp.cashReward = playerLevelModel.cashReward;
				
				model.Add(tmp);
		
			}
		}
		
		/// <summary>
		/// Adds a fixed set of track titles instead of reading XML. Each call adds all three again.
		/// </summary>
		public void PopulatePlaylistModel(ref PlaylistModel model)
		{
			
			model.Tracks.Add("New Age Hippies - Trance Humanism");
			model.Tracks.Add("Smooth - Unbreakable Circuits of Love");
			model.Tracks.Add("The Grey Guy - Planet Rising");
		}
		
		/// <summary>
		/// Copies the name, value and frequency of the coin whose modelID matches. Last match wins.
		/// </summary>
		public void PopulateCoinModel(ref CoinDataModel model)
		{
		
		
			if(m_coinModelContainer.Models == null)
			{
				Debug.Log("CoinModelContainer array is null can't populate trackDataModel!!!!");
				return;
			}
			
			foreach (CoinDataModelXMLSerialisable coin in m_coinModelContainer.Models) {
				if(coin.modelID == model.modelID)
				{
					model.name = coin.name;
					model.value = coin.value;
					model.frequency = coin.frequency;
				}
			}
					
		}
		
		/// <summary>
		/// The coin GUIDs are copied into a new list, so the model does not share the container's
		/// array.
		/// </summary>
		public void PopulateCoinsModel(ref CoinsDataModel model)
		{
			if(m_coinsModelContainer.Models == null)
			{
				Debug.Log("CoinsModelContainer array is null can't populate cupDataModel!!!!");
				return;
			}
			
			foreach (CoinsDataModelXMLSerialisable coins in m_coinsModelContainer.Models) {
				if(coins.modelID == model.modelID){
					model.name = coins.name;
					model.guidCoins = coins.guidCoins.ToList();
				}
			}
		}
		
		
		/// <summary>
		/// Unlike the other per-item methods, a match builds a new RaceDataModel and replaces the
		/// caller's reference through ref. Fields not set here therefore take the constructor's
		/// defaults, and other holders of the old object see no change. Later iterations compare
		/// against the new object, which has the same ID.
		/// </summary>
		public void PopulateRaceModel(ref RaceDataModel model)
		{
			if(m_raceModelContainer.Models == null)
			{
				Debug.Log("RaceModelContainer array is null can't populate raceDataModel!!!!");
				return;
			}
			
			foreach (RaceDataModelXMLSerializable race in m_raceModelContainer.Models) {
				if(model.modelID == race.modelID)
				{				
					RaceDataModel tmp = new RaceDataModel(race.modelID);
					tmp.name = race.name;
					tmp.isLocked = race.isLocked;
					tmp.winXP = race.winXP;
					tmp.loseXP = race.loseXP;
					tmp.winCash = race.winCash;
					tmp.loseCash = race.loseCash;
					tmp.reward = race.reward;
					tmp.sceneName = race.sceneName;
					tmp.opponentName = race.opponentName;
					tmp.opponentIcon = race.opponentIcon;
					tmp.opponentGhostTime = race.opponentGhostTime;
					tmp.opponentGhostFile = race.opponentGhostFile;
					tmp.opponentGhostPrefab = race.opponentGhostPrefab;
					
					tmp.leaderBoardRaceID = race.leaderBoardRaceID;
					tmp.leaderBoardLapID = race.leaderBoardLapID;
					tmp.leaderBoardSetID = race.leaderBoardSetID;
					
					model = tmp;
				}
				
			}
			
		}
		
		#region XML MODEL CONTAINERS
		/// <summary>
		/// Set once by the constructor and only read by the Populate methods afterwards.
		/// </summary>
		private CarModelXML m_carModelContainer;
		private ColourModelXML m_colourModelContainer;
		private CupModelXML m_cupModelContainer;
		private CoinModelXML m_coinModelContainer;
		private CoinsModelXML m_coinsModelContainer;
		private PlayerLevelModelXML m_playerLevelModelContainer;
		private RewardModelXML m_rewardModelContainer;
		private TutorialModelXML m_tutorialModelContainer;
		private RaceDataModelXML m_raceModelContainer;
		#endregion
	}
	
}
