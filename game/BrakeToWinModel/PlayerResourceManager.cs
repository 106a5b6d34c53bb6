/*
* Manages the players resources - xp and cash
*/
namespace BrakeToWinModel
{
    /// <summary>
    /// Changes the loaded player's XP and cash, saving after each successful change; the GameSystem
    /// is looked up lazily.
    /// </summary>
    public class PlayerResourceManager
    {
        
        // Accounting for Messages
        public static string XP_ADDED = "Added XP To Player";
        public static string CASH_ADDED = "Added Cash To Player";
        public static string CASH_REMOVED = "Removed Cash From Player";

        private GameSystem game;
        private PlayerSavedData player;
        private PlayerLevelUtility playerLevelUtility;

        public PlayerResourceManager() { }

        /// <summary>
        /// Sets the player
        /// @param _player is a reference to the player's saved data
        /// </summary> 
        public void SetPlayer(PlayerSavedData _player)
        {
            player = _player;

            if (playerLevelUtility == null)
            {
                playerLevelUtility = new PlayerLevelUtility();
            }

            // Recomputes the level for the loaded data so the level and percentage match the
            // stored XP.
            playerLevelUtility.CheckPlayerLevel(ref player,true);
        }//end function SetPlayer
        
        /// <summary>
        /// Adds xp to the player and checks
        /// whether the player has levelled up
        /// </summary>
        public void AddXP(int _xpQuantity)
        {
            if (!CheckReferences())
            {
                UnityEngine.Debug.LogWarning("GameSystem is null");
                return;
            }

            player.xp += _xpQuantity; 
            // When the level goes up, XP_ADDED is not sent here.
            bool levelJustIncreased = playerLevelUtility.CheckPlayerLevel(ref player,true);

            if (!levelJustIncreased)
            {
                MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
                messageSystem.DispatchMessage(XP_ADDED, this, null);
            }
            // SAVE GAME
            game.FreezePlayerData(); 
        }//end function AddXP

		/// <summary>
        /// Removes XP from the player.
		/// Returns a bool if successful or not.
        /// </summary>
		public bool RemoveXP(int value)
        {
            if (!CheckReferences())
            {
                UnityEngine.Debug.LogWarning("GameSystem is null");
                return false;
            }

			// Refuses to go below zero, e.g. 30 XP minus 50 fails and nothing changes.
			if ((player.xp - value) < 0)
			{
                UnityEngine.Debug.Log("Not enough XP in the player account!!!");
                return false;
			}

			player.xp -= value;
            game.FreezePlayerData();
			return true;
        }//end function RemoveXP

        public int GetXP()
        {
            // -1 means no player has been set yet.
            return (player == null)? -1 : player.xp;
        }//end of GetXP

        public int GetXPPercentage()
        {
            if (!CheckReferences())
            {
                UnityEngine.Debug.LogWarning("GameSystem is null");
                return -1;
            }

            return (player.procentageCompletedThisLevel);
        }//end of GetXPPercentage

        public int GetPlayerLevel()
        {
            return (player == null)? -1 : (player.currentLevel);
        }//end of GetPlayerLevel

        /// <summary>
        /// Adds cash to the player.
        /// </summary>
        public void AddCash(int _cashQuantity)
        {
            if (!CheckReferences())
            {
                UnityEngine.Debug.LogWarning("GameSystem is null");
                return;
            }

            player.ownedGameCurrency += _cashQuantity;
            MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
            messageSystem.DispatchMessage(CASH_ADDED, this, null);
            game.FreezePlayerData(); 

        }//end function AddCash

        /// <summary>
        /// Removes Cash from the player.
		/// Returns a bool if successful or not.
        /// </summary>
        public bool RemoveCash(int _cashQuantity)
        {
            if (!CheckReferences())
            {
                UnityEngine.Debug.LogWarning("GameSystem is null");
                return false;
            }

			// Refuses to go negative; a failed removal dispatches nothing and saves nothing.
			if ( (player.ownedGameCurrency - _cashQuantity) < 0 )
			{
				UnityEngine.Debug.LogWarning("Not enough standard currency in the player account!!!");
				return false;
			}

            player.ownedGameCurrency -= _cashQuantity;
            MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
            messageSystem.DispatchMessage(CASH_REMOVED, this, null);
            game.FreezePlayerData();
			return true;

        }//end function RemoveCash

        public int GetCash()
        {
            if (!CheckReferences())
            {
                return -1;
            }
            return player.ownedGameCurrency;
        }//end of GetCash

        /// <summary>
        /// Fails until GameSystem has finished InitialisePlayerProfile, which blocks changes
        /// against the default player data.
        /// </summary>
        private bool CheckReferences()
        {
            if (game == null)
            {
                game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
            }
            if (!game.playerInitialized)
            {
                return false;
            }
            return true;

        }//end function CheckReferences
    }
}
