/*
 * Declares one method per game model, each taking its model by ref, so an implementation can fill
 * the given object or swap in a new one that the caller's variable then points at.
 */
using System.Collections.Generic;

namespace BrakeToWinModel{

	/// <summary>
	/// Fills game models from the data XML, matching entries by modelID.
	/// </summary>
	public interface IGameXMLParser
	{
		void PopulateCarModel(ref CarDataModel model);
		/// <summary>
		/// Colours, tutorials, player levels: whole lists, not single models.
		/// </summary>
		void PopulateListOfColour(ref List<ColourDataModel> model);
		void PopulatePlayerModel(ref PlayerDataModel model);
		void PopulateCupModel(ref CupDataModel model);
		void PopulateRewardModel(ref RewardDataModel model);
		void PopulateTutorialModel(ref List<TutorialDataModel> model);
		void PopulatePlayerLevelModel(ref List<PlayerLevelDataModel> model);
		void PopulatePlaylistModel(ref PlaylistModel model);
		void PopulateCoinModel(ref CoinDataModel model);
		void PopulateCoinsModel(ref CoinsDataModel model);
		void PopulateRaceModel(ref RaceDataModel model);
	}
}
