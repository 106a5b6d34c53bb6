/*
 * Keeps the ghost lap samples for the current race. It loads the opponent's ghost recording from
 * Resources when constructed and on each "gameModeChange" message, but only if the race's file
 * name differs from the one last loaded. UpdateHandleGhostType does the same reload and also
 * dispatches GHOST_UPDATED with the new file name. The constructor subscribes to MessageSystem and
 * the finalizer removes that handler.
 */
#region Using
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

using CaltaNex;
using BrakeToWinModel;

using UnityEngine;
#endregion

namespace BriteNex
{
	public class GhostDataModel
	{
		#region Variables
		private List<GhostModel> m_ghostLapList;
		
		private List<GhostModel> m_lastLapList;
		
		private	bool m_isFirstLap;

		private string m_oldGhostFileName;
		#endregion
		
		public GhostDataModel()
		{
			m_ghostLapList	= new List<GhostModel>();

			m_lastLapList	= new List<GhostModel>();

			m_isFirstLap	= true;

			LapTimeModel lapTimeModel = ModelLocator.GetModelInstance<LapTimeModel>() as LapTimeModel;
			MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			messageSystem.OnGenericMessage += new MessageSystem.MessageHandler (HandleMessagingOnGenericMessage);

			// In lap mode nothing is loaded at construction, so the ghost list stays empty until a
			// mode-change message arrives.
			if(!lapTimeModel.IsLapMode()){
				HandleGhostType ();
			}
			// m_lastLapList gets the samples loaded so far. Later reloads assign a new list to
			// m_ghostLapList and do not touch this copy.
			m_lastLapList.AddRange(m_ghostLapList);
		}

		~GhostDataModel() 
		{
			MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
			messageSystem.OnGenericMessage -= new MessageSystem.MessageHandler (HandleMessagingOnGenericMessage);
		}

		void HandleMessagingOnGenericMessage (Message message)
		{
			if (message.token == "gameModeChange") {
				HandleGhostType();
			}
		}

		public void HandleGhostType(){

			GameSystem game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;

			switch (game.CurrentGameMode) {
				case GameSystem.GameMode.race:
				RaceDataModel race = game.CurrentRace;
				string ghostFileName = race.opponentGhostFile;
				// m_oldGhostFileName starts null, so the first race always loads. Entering the
				// same race again skips reparsing, and modes other than race leave the list
				// unchanged.
				if(m_oldGhostFileName != ghostFileName){
					CarDataUtility.ReadFromFileInResources(ghostFileName, out m_ghostLapList);
					m_oldGhostFileName = ghostFileName;
				}
				break;
			}
		}

		public void UpdateHandleGhostType(){
			GameSystem game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
			
			switch (game.CurrentGameMode) {
			case GameSystem.GameMode.race:
				if(m_oldGhostFileName != game.CurrentRace.opponentGhostFile){
					
					CarDataUtility.ReadFromFileInResources(game.CurrentRace.opponentGhostFile, out m_ghostLapList);
					m_oldGhostFileName = game.CurrentRace.opponentGhostFile;
					
					MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
					// Listeners receive the new file name as the message payload, which
					// GhostMiniMapBehaviour compares against its own last name.
					messageSystem.DispatchMessage(Common.GHOST_UPDATED, this, m_oldGhostFileName);
				}
				break;
			}
		}

		public void Update()
		{
		}

		public string GetGhostFileName () {
			return m_oldGhostFileName;
		}


		public void ResetNewRace()
		{
			m_isFirstLap = true;
		}

		public void CheckList()
		{
			if( m_isFirstLap )
			{
				m_isFirstLap	= false;
			}
		}

		private void ProcessRecordedData()
		{
			m_lastLapList.Clear();
		}
		
		/// <summary>
		/// Returns the live list, not a copy.
		/// </summary>
		public List<GhostModel> GetGhostlapList() { return m_ghostLapList; }
		
	}
}
