/*
 * Holds the core game state (current mode, scene-level state and menu screen) together with the
 * player's data model, and connects game code to the models fetched from ModelLocator. The
 * constructor builds a default player from XML data, resets the factories, fills the player's cup,
 * colour, car, tutorial and coin lists, and selects the first race of the desert cup. Changes to
 * the mode and to the system state are broadcast through MessageSystem. Scene transitions
 * subscribe a handler that sets CurrentState once the streaming system reports that the level has
 * loaded. Career progress runs through NextRace, SelectCup and SelectRace, which move the current
 * cup's race index and the player's current race; FreezePlayerData writes the player model to the
 * profile's save path and ThawPlayerData reads it back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrakeToWinModel
{
    /// <summary>
    /// This class is a go between for the game code and the ModelLocator code. The Game contains the core game state 
    /// and is where the code where we configure/register models.
    /// </summary>
    internal class GameSystem : IDisposable
    {
        public static int tipIndex = 0;
        /// <summary>
        /// Sized for exactly the seventeen tips assigned in InitialiseDefaultPlayer (indices 0 to
        /// 16); GetRandomTip draws over the full length, so any slot left unassigned would be
        /// returned as null.
        /// </summary>
        public string[] tips = new string[17];
        public int currentLevel = 0;
        public string currentTip = string.Empty;
        /// <summary>
        /// Set in NextRace's last-race branch and cleared if a later race is found in the same cup;
        /// if it is still true, NextRace goes on to search for the next cup.
        /// </summary>
        private bool checkNextCup = false;
        /// <summary>
        /// The scene-level state. It is not set by the Goto methods themselves but by
        /// HandleMessagingOnGenericMessage once the requested scene reports it has loaded.
        /// </summary>
        public enum GameSystemState
        {
            gameState,
            menuState,
            endGameState
        }

        /// <summary>
        /// Menu screens tracked through CurrentMenuState; nothing in this class dispatches a
        /// message when this value changes.
        /// </summary>
        public enum GameMenuState
        {
            splashMenu,
            preProfile,
            tutorial,
            profile,
            mainMenu,
            garage,
            trackSelect,
            settings,
            loadingForward,
            loadingBackward,
            modeSelect,
            preRace,
            countdown,
            race,
            pauseMenu,
            postRace,
            raceSelect,
            preGarage,
            postGarage
        }

        public enum GameMode
        {
            career,
            collectible,
            challenge,
            practice,
            race
        }

        private GameMode m_currentGameMode = GameMode.race;
        /// <summary>
        /// Starts in menuState, so calling GotoMenuState before any other scene has loaded logs a
        /// message and returns without loading anything.
        /// </summary>
        private GameSystemState m_currentState = GameSystemState.menuState;

        /// <summary>
        /// Never assigned in the constructor, so it starts at the first enum value, splashMenu.
        /// </summary>
        private GameMenuState m_menuState;
        private GameMenuState m_oldMenuState;
        /// <summary>
        /// Cleared when entering game state, and when entering end game state from the menu, so
        /// that no car instance from an earlier scene remains.
        /// </summary>
        private LevelRegistry m_levelRegistry;

        private PlayerDataModel m_player;
        private CoinsDataModel m_coins;

        public bool playerInitialized = false;

        /// <summary>
        /// Order matters: InitialiseDefaultPlayer needs the XML parser and the GameSettingsManager
        /// from ModelLocator. playerInitialized stays false until InitialisePlayerProfile has
        /// loaded a saved profile.
        /// </summary>
        public GameSystem()
        {
            playerInitialized = false;
            m_levelRegistry = new LevelRegistry();
            InitialiseServices();
            InitialiseDefaultPlayer();

            // Switches to fullscreen at the main display's native width and height.
            Screen.SetResolution(Display.main.systemWidth, Display.main.systemHeight, true);

            GameCenterAPI.Instance.AuthenticateUser();
        }

        public GameMode CurrentGameMode
        {
            get { return m_currentGameMode; }
            set
            {
                // Returning early on an equal value means listeners receive "gameModeChange", with
                // the new mode as payload, only when the mode actually changes.
                if (m_currentGameMode == value)
                {
                    return;
                }

                m_currentGameMode = value;
                MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
                messageSystem.DispatchMessage("gameModeChange", this, m_currentGameMode);
            }
        }

        public GameSystemState CurrentState
        {
            get { return m_currentState; }
            set
            {
                // Same early return as CurrentGameMode; "gameSystemStateChange" carries the new
                // state as its payload.
                if (m_currentState == value)
                {
                    return;
                }

                m_currentState = value;
                MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
                messageSystem.DispatchMessage("gameSystemStateChange", this, m_currentState);
            }
        }

        public GameMenuState CurrentMenuState
        {
            get { return m_menuState; }
            set
            {
                // Assigning the same screen twice does not overwrite m_oldMenuState, so
                // OldMenuState keeps the last different screen.
                if (m_menuState == value)
                {
                    return;
                }
                // No message is dispatched for menu changes; the previous screen is kept only so
                // that callers can read it through OldMenuState.
                m_oldMenuState = m_menuState;
                m_menuState = value;
            }
        }

        public GameMenuState OldMenuState
        {
            get { return m_oldMenuState; }
        }

        public LevelRegistry Registry
        {
            get { return m_levelRegistry; }
        }

        /// <summary>
        /// Tokens dispatched by NextRace when it advances within a cup.
        /// </summary>
        public static string NEXT_RACE = "nextRace";
        public static string RACES_COMPLETE = "racesComplete";
        public System.Guid CurrentCar
        {
            get
            {
                return m_player.currentCar;
            }
        }

        public RaceDataModel CurrentRace
        {
            get
            {
                // Looks the race up in RaceFactory by the modelID of the player's current race,
                // rather than returning m_player.currentRace itself.
                return RaceFactory.GetRaceDataModel(m_player.currentRace.modelID);
            }
        }

        public int GetCurrentRaceIndex()
        {
            // Index into CurrentCup.races, kept in step by SelectRace and NextRace.
            return CurrentCup.currentRace;
        }

        public void UnlockNextRace()
        {
            // Checks whether another race follows in this cup. For example, with 5 races and
            // currentRace 3, the test 4 <= 4 holds and race index 4 is unlocked; with currentRace
            // 4, 5 <= 4 fails.
            if ((CurrentCup.currentRace + 1) <= (CurrentCup.races.Count - 1))
            {
                //this bit allows you any race that is not done to be unlocked, so you choose what the next race is!
                RaceDataModel race = RaceFactory.GetRaceDataModel(CurrentCup.raceInstances[CurrentCup.currentRace + 1].modelID);

                race.isLocked = false;
            }
            else
            {
                // With no race after this one, the player's current race is reset to the factory
                // model at the cup's current index.
                m_player.currentRace = RaceFactory.GetRaceDataModel(CurrentCup.raceInstances[CurrentCup.currentRace].modelID);
            }
        }

        public void NextRace()
        {
			// Same bound test as UnlockNextRace. If the next race exists but is still locked,
			// nothing changes and nothing is saved.
			if ((CurrentCup.currentRace + 1) <= (CurrentCup.races.Count - 1))
            {
                //this bit allows you any race that is not done to be unlocked, so you choose what the next race is!
                RaceDataModel race = RaceFactory.GetRaceDataModel(CurrentCup.raceInstances[CurrentCup.currentRace + 1].modelID);
                //if unlocked
                if (!race.isLocked)
                {
                    // Advances the index before the lookup, so the fetched race, both dispatched
                    // messages and the saved data all refer to the new race.
                    CurrentCup.currentRace++;
                    race = RaceFactory.GetRaceDataModel(CurrentCup.raceInstances[CurrentCup.currentRace].modelID);
                    m_player.currentRace = race;
                    MessageSystem msg = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
                    // NEXT_RACE carries the new race index; RACES_COMPLETE carries this
                    // GameSystem.
                    msg.DispatchMessage(NEXT_RACE, this, CurrentCup.currentRace);
                    msg.DispatchMessage(RACES_COMPLETE, this, this);

                    //update works out for race
                    SelectRace(m_player.currentRace.modelID);

                    //save game
                    FreezePlayerData();
                }
            }
			else
			{
                // This branch runs when the cup index is already at its last race, so a following
                // race can be found here only if m_player.currentRace sits earlier in the cup than
                // CurrentCup.currentRace.
                checkNextCup = true;

                //find current race
                for(int i = 0; i < CurrentCup.races.Count; i++)
                { 
                    // Both sides are compared as GUID strings.
                    if(m_player.currentRace.modelID.ToString() == CurrentCup.races[i].ToString())
                    {
                        if((i + 1) < CurrentCup.races.Count)
                        {
                            // Unlocks the cup's own race instance directly, whereas the first
                            // branch unlocks the race through RaceFactory.
                            CurrentCup.raceInstances[i+1].isLocked = false;
                            SelectRace(CurrentCup.raceInstances[i+1].modelID);
                            checkNextCup = false;
                            break;
                        }
                    }
                }

                // No following race in this cup, so the current cup is located in totalCupsList
                // and play moves to the cup after it.
                if(checkNextCup)
                {
                    for(int i = 0; i < m_player.totalCupsList.Count; i++)
                    {
                        if(m_player.totalCupsList[i].modelID == CurrentCup.modelID)
                        {
                            if((i + 1) < m_player.totalCupsList.Count)
                            {
                                //instantiate the next race for the player
                                Common.CupType nextCup = (Common.CupType)System.Enum.GetValues(typeof(Common.CupType)).GetValue(i + 1);

                                // After the cup switch, CurrentCup refers to the new cup, so its
                                // first race is unlocked and made current.
                                SelectCup(nextCup);
                                CurrentCup.raceInstances[0].isLocked = false;
                                SelectRace(CurrentCup.raceInstances[0].modelID);
                                break;
                            }
                            else
                            {
                                // The current cup is the last one in the list, so the career ends
                                // and the end game scene is loaded.
                                Debug.Log("Finished Career!");

                                GotoEndGameState();
                            }
                        }
                    }
                }
                //save game
                FreezePlayerData();
            }
						
        }

        /// <summary>
        /// Returns the player's own list rather than a copy, so any change a caller makes to it
        /// changes the saved data.
        /// </summary>
        public List<CupDataModel> GetAllExistingCupsAsAList()
        {
            return m_player.totalCupsList;
        }

		/// <summary>
		/// Returns true only when the current race is one specific hard-coded race whose recorded
		/// best time beats the opponent ghost time.
		/// </summary>
		public bool HasFinishedCareer()
		{
            // nasty hard coding to support release.
		    if(CurrentRace.modelID == new Guid("a1f264f3-55b8-46e7-86e8-83f548ccf2bd"))
            {
                // A best time of zero counts as no time set. For example, a best of 61000 against
                // a ghost of 62000 returns true, while 0 returns false.
                if (CurrentRace.bestRaceMS > 0 && CurrentRace.bestRaceMS < CurrentRace.opponentGhostTime)
					return true;
            }
			   
			return false;
		}
		
		/// <summary>
        /// Returns the number of cups that actually exist in the game.
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfExistingCups()
        {
            return m_player.totalCupsList.Count;
        }

        /// <summary>
        /// Returns the cup object that exist in the saved file.
        /// </summary>
        /// <returns></returns>
        public CupDataModel GetCupWithGuid(System.Guid guidNumber)
        {
            // Linear search over the player's cups; returns null when no cup has this GUID.
            CupDataModel currentCupDataModel = null;
            for (int i = 0; i < m_player.totalCupsList.Count; i++)
            {
                if (m_player.totalCupsList[i].modelID == guidNumber)
                {
                    currentCupDataModel = m_player.totalCupsList[i];
                    return currentCupDataModel;
                }
            }

            return currentCupDataModel;
        }

        /// <summary>
        /// Returns the race object
        /// </summary>
        /// <returns></returns>
        public RaceDataModel GetRaceWithGuid(System.Guid guidNumber)
        {
            // Searches the race instances of every cup, but returns the RaceFactory model rather
            // than the instance it matched; returns null when no cup contains the race.
            RaceDataModel raceModel = null;
            for (int i = 0; i < m_player.totalCupsList.Count; i++)
            {
                for (int c = 0; c < m_player.totalCupsList[i].raceInstances.Count; c++)
                {
                    if (m_player.totalCupsList[i].raceInstances[c].modelID == guidNumber)
                    {
                        raceModel = RaceFactory.GetRaceDataModel(m_player.totalCupsList[i].raceInstances[c].modelID);
                        return raceModel;
                    }
                }
            }

            return raceModel;
        }

        //car
        /// <summary>
        /// Returns the list of cars that actually exist in the game.
        /// </summary>
        /// <returns></returns>
        public List<CarDataModel> GetAllExistingCarsAsAList()
        {
            return m_player.totalCarList;
        }//end of GetAllExistingCarsAsAList

        /// <summary>
        /// Returns the number of cars that actually exist in the game.
        /// </summary>
        /// <returns></returns>
        public int GetNumberOfExistingCars()
        {
            return m_player.totalCarList.Count;
        }//end of GetNumberOfExistingCars

        public int GetCurrentCarIndex()
        {
            // Stays -1 when the current car is not in totalCarList.
            int index = -1;
            for (int i = 0; i < m_player.totalCarList.Count; i++)
            {
                if (m_player.totalCarList[i].modelID == m_player.currentCar)
                {
                    index = i;
                    return index;
                }
            }

            return index;
        }

        public System.Guid GetCurrentCar()
        {
            return m_player.currentCar;
        }

        public int GetPlayerLevel()
        {
            // Reads the level stored in the player's saved data; PlayerResourceManager reads the
            // same value from the same object.
            return m_player.playerSavedData.currentLevel;
        }//end of GetPlayerLevel

        /// <summary>
        /// Returns the cup that the player has chosen.
        /// </summary>
        public CupDataModel CurrentCup
        {
            // Returns the player's cup object itself, so SelectRace and NextRace change its
            // currentRace index in place.
            get { return m_player.currentCup; }
        }

        /// <summary>
        /// Returns the list of game colours.
        /// </summary>
        /// <returns></returns>
        public List<ColourDataModel> GetAllExistingColoursAsAList()
        {
            return m_player.totalColoursList;
        }

        public ColourDataModel GetColourFromGuid(System.Guid guid)
        {
            for (int i = 0; i < m_player.totalColoursList.Count; i++)
            {
                // GUIDs are compared as strings; returns null when no colour matches.
                if (m_player.totalColoursList[i].modelID.ToString() == guid.ToString())
                {
                    return m_player.totalColoursList[i];
                }
            }
            return null;
        }

        public void SetColourToOwned(System.Guid guid)
        {
            for (int i = 0; i < m_player.totalColoursList.Count; i++)
            {
                // Marks only the first match as owned. The data is saved even when no colour
                // matched.
                if (m_player.totalColoursList[i].modelID.ToString() == guid.ToString())
                {
                    m_player.totalColoursList[i].isOwned = true;
                    break;
                }
            }
            FreezePlayerData();
        }
        /// <summary>
        /// Initialises the Profile for the player.
        /// </summary>
        public void InitialisePlayerProfile()
        {
            //clear down resource manager
            ThawPlayerData();
            // Runs after ThawPlayerData has replaced m_player. Both managers are deleted from
            // ModelLocator and then requested again, and the instances returned are bound to the
            // loaded saved data and game settings.
            ModelLocator.DeleteObject<PlayerResourceManager>();
            ModelLocator.DeleteObject<GameSettingsManager>();
            PlayerResourceManager playerResourceManager = ModelLocator.GetModelInstance<PlayerResourceManager>() as PlayerResourceManager;
            playerResourceManager.SetPlayer(m_player.playerSavedData);
			GameSettingsManager gsm = ModelLocator.GetModelInstance<GameSettingsManager>() as GameSettingsManager;
            gsm.InitialiseManager(m_player.gameSettingsData);

            ProfileGameModel profileGame = ModelLocator.GetModelInstance<ProfileGameModel>() as ProfileGameModel;
            MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
            // The PLAYER_CONFIGURED payload is the current profile's identifier as a string; the
            // sender is null.
            messageSystem.DispatchMessage(Common.PLAYER_CONFIGURED, null, profileGame.currentProfile.ToString());

            // PlayerResourceManager.CheckReferences returns false until this flag is set, so its
            // XP and cash calls do nothing before a profile has been configured.
            playerInitialized = true;
        }//end of InitialisePlayerProfile

        /// <summary>
        /// Loads the next game scene.
        /// </summary>
        public void LoadNextScene()
        {
            // Unlike the Goto methods, this does not subscribe the load handler, so CurrentState
            // is not updated when the scene finishes loading.
            StreamingSystem streamer = ModelLocator.GetModelInstance<StreamingSystem>() as StreamingSystem;
            streamer.LoadSceneIntoMemory(m_player.currentRace.sceneName);
        }

        /// <summary>
        /// Puts the game level into the game state.
        /// </summary>
        public void GotoGameState()
        {
            // Already in game: logs a warning and returns without reloading.
            if (m_currentState == GameSystemState.gameState)
            {
                Debug.LogWarning("Already in game state");
                return;
            }
            m_levelRegistry.ClearRegistry();

            // Takes the scene name from the factory model, not from the player's stored race
            // object.
            RaceDataModel race = RaceFactory.GetRaceDataModel(m_player.currentRace.modelID);

            MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
            // The handler removes itself when the load completes, so each Goto call adds it again
            // and it does not pile up.
            messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;

            StreamingSystem streamer = ModelLocator.GetModelInstance<StreamingSystem>() as StreamingSystem;
            streamer.LoadSceneIntoMemory(race.sceneName);
        }

        /// <summary>
        /// Puts the game level into the end game state.
        /// </summary>
        public void GotoEndGameState()
        {

            if (m_currentState == GameSystemState.endGameState)
            {
                Debug.Log("Already in end game state");
                return;
            }

            // Coming from the menu only clears the registry; coming from a race stops the engine
            // sound and saves before the end game scene loads.
            if (m_currentState == GameSystemState.menuState)
            {
                m_levelRegistry.ClearRegistry();
            }
            else
            {
                SoundManager soundMgr = ModelLocator.GetModelInstance<SoundManager>() as SoundManager;
                soundMgr.StopEngineSound();
                FreezePlayerData();
            }

            MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
            messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;

            StreamingSystem streamer = ModelLocator.GetModelInstance<StreamingSystem>() as StreamingSystem;
            streamer.LoadSceneIntoMemory(Common.END_GAME_SCENE_NAME);
        }

        /// <summary>
        /// Puts the game level into the menu state.
        /// </summary>
        public void GotoMenuState()
        {

            if (m_currentState == GameSystemState.menuState)
            {
                Debug.Log("Already in menu state");
                return;
            }
            // Stops the engine sound before the menu scene starts loading; the save happens after
            // the load has been requested.
            SoundManager soundMgr = ModelLocator.GetModelInstance<SoundManager>() as SoundManager;
            soundMgr.StopEngineSound();

            MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
            messageSystem.OnGenericMessage += HandleMessagingOnGenericMessage;

            StreamingSystem streamer = ModelLocator.GetModelInstance<StreamingSystem>() as StreamingSystem;
            streamer.LoadSceneIntoMemory(Common.MENU_SCENE_NAME);
            FreezePlayerData();
        }//end of GotoMenuState()

        //cups
        /// <summary>
        /// Sets the Cup the player will participate in!
        /// </summary>
        /// <param name="cup">Cup.</param>
        public void SelectCup(Common.CupType cup)
        {
            // Resolves the cup's GUID through CupFactory and then points currentCup at the
            // matching entry in totalCupsList. If nothing matches, currentCup is left unchanged.
            System.Guid cupGuid = CupFactory.GetCupDataModel(cup).modelID;
            for (int i = 0; i < m_player.totalCupsList.Count; i++)
            {
                if (m_player.totalCupsList[i].modelID == cupGuid)
                {
                    m_player.currentCup = m_player.totalCupsList[i];
                }
            }
        }//end of SelectCup

        /// <summary>
        /// Sets the level which the player is current on,
        /// essentially changing which race they will play.
        /// </summary>
        /// <param name="raceGuid">Race guid.</param>
        public void SelectRace(System.Guid raceGuid)
        {
            // raceGuid must belong to some cup's race instances; otherwise this returns null and
            // the modelID dereference at the end of the method throws.
            m_player.currentRace = GetRaceWithGuid(raceGuid);

            // Sets the index only if the race is in the current cup; otherwise the cup's
            // currentRace keeps its old value.
            for (int i = 0; i < CurrentCup.races.Count; i++)
            {
                if (CurrentCup.races[i] == raceGuid)
                {
                    CurrentCup.currentRace = i;
                    break;
                }
            }

            // Replaces the found model with the RaceFactory model for the same GUID, the same
            // source that CurrentRace reads from.
            m_player.currentRace = RaceFactory.GetRaceDataModel(m_player.currentRace.modelID);
        }

        /// <summary>
        /// Sets the car the player will use in the race.
        /// </summary>
        /// <param name="carGuid">Car.</param>
        public void SelectCar(System.Guid carGuid)
        {
            // Saves immediately, so the car choice persists even without a race.
            m_player.currentCar = carGuid;
            FreezePlayerData();
        }

        /// <summary>
        /// Returns the details for a cup for Passing to the menu GUI.
        /// </summary>
        /// <returns>The cup GUI details.</returns>
        /// <param name="cup">Cup.</param>
        public CupGUIData GetCupGUIDetails(Common.CupType cup)
        {
            CupGUIData data = new CupGUIData();

            // Only the name is filled in; the other fields of CupGUIData keep their defaults.
            data.name = CupFactory.GetCupDataModel(cup).name;

            return data;
        }//end of GetCupGUIDetails

        /// <summary>
        /// Freeze Player Data in serialised format.
        /// </summary>
        public void FreezePlayerData()
        {
            //save profile
            ProfileGameModel profileGame = ModelLocator.GetModelInstance<ProfileGameModel>() as ProfileGameModel;
            //update the profile meta
            ProfileFactory.GetProfileDataModel(profileGame.currentProfile).playerCash = m_player.playerSavedData.ownedGameCurrency;
            // Copies cash and level into the profile metadata before SaveThePlayerProfile. The
            // whole player model is then serialised to the profile's own save path.
            ProfileFactory.GetProfileDataModel(profileGame.currentProfile).playerLevel = m_player.playerSavedData.currentLevel;
            //save it
            profileGame.SaveThePlayerProfile();


            //save the game data
            Serialiser.SerialiseToFile(m_player, ProfileFactory.GetProfileDataModel(profileGame.currentProfile).pathToSaveTo);

        }//end of FreezePlayerData

        /// <summary>
        /// Read Player Data in serialised format.
        /// </summary>
        public void ThawPlayerData()
        {
            MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
            //load the mem data
            try
            {
                // Replaces m_player through the ref argument. Any exception is caught, reported as
                // PLAYER_PREFS_NOT_FOUND and logged, so callers carry on with m_player as it
                // stands.
                SerialiseDataBehaviour.GrabThawingData(ref m_player);
            }
            catch (System.Exception e)
            {
                messageSystem.DispatchMessage(Common.PLAYER_PREFS_NOT_FOUND, this, null);
                Debug.Log("Can't find the original playerDataModel" + e.Message.ToString());
            }
        }//end of ThawPlayerData

        /// <summary>
        /// Handles messaging for this class.
        /// </summary>
        /// <param name="message">Message.</param>
        private void HandleMessagingOnGenericMessage(Message message)
        {
            MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
            // Only a level-load completion changes CurrentState and unsubscribes; the best-time
            // tokens are handled independently of it.
            if (message.token == StreamingSystem.LEVEL_LOAD_COMPLETE)
            {
                // The end game scene sets endGameState; any other level but the menu scene sets
                // gameState.
                string level = (message.sender as BackgroundLevelLoader).levelName;
                // Assumes the sender is a BackgroundLevelLoader; with any other sender, the cast
                // yields null and reading levelName throws.
                if (level == Common.MENU_SCENE_NAME)
                {
                    CurrentState = GameSystemState.menuState;
                    // Setting CurrentState goes through its setter, so "gameSystemStateChange" is
                    // dispatched before the handler detaches.
                    messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
                }
                else
                {
                    CurrentState = (level == Common.END_GAME_SCENE_NAME) ? GameSystemState.endGameState : GameSystemState.gameState;
                    messageSystem.OnGenericMessage -= HandleMessagingOnGenericMessage;
                }
            }
            if(message.token == Common.BEST_LAP_TIME_UPDATED)
            {
                // The payload must be a boxed float, because the cast unboxes it and would throw
                // for any other type.
                m_player.currentRace.bestLapMS = (float)message.message;
            }
            if (message.token == Common.BEST_RACE_TIME_UPDATED)
            {
                m_player.currentRace.bestRaceMS = (float)message.message;
            }
        }

        /// <summary>
        /// Initialises the services.
        /// </summary>
        private void InitialiseServices()
        {
        }//end of InitialiseServices

        /// <summary>
        /// Initialises the default player.
        /// </summary>
        public void InitialiseDefaultPlayer()
        {
            this.playerInitialized = false;

            m_player = null;
            // Builds the player from a fixed GUID, so every default player gets the same modelID.
            Guid guid = new Guid(Common.PLAYERGUID);

            //set these up! the base models!
            IGameXMLParser xmlParser = ModelLocator.GetModelInstance<MelremexXMLParser>() as IGameXMLParser;

            m_player = new PlayerDataModel(guid);
            // The XML parser fills the new model in place through the ref argument.
            xmlParser.PopulatePlayerModel(ref m_player);

            //clear factories
            ResetAllFactories();

            // These caches run after ResetAllFactories. Cups must be cached before currentCup and
            // the first race are taken from the factories below.
            CacheAllExistingCups(m_player);

            CacheAllColours(m_player);

            CacheAllCars(m_player);

            //tutorial: cache tutorials here!
            CacheAllTutorials();

            //coins
            m_coins = new CoinsDataModel(new Guid(Common.COINS_GUID));
            // Coins are kept in m_coins, apart from the player model, so they are not part of the
            // data that FreezePlayerData serialises.
            xmlParser.PopulateCoinsModel(ref m_coins);
            CacheAllCoins(m_coins);

            //set up the current default race for the player
            m_player.currentCup = CupFactory.GetCupDataModel(Common.CupType.desert);

            //set up a current car
            m_player.currentCar = new Guid(Common.CAR_ONE_GUID);

            //set up the race
            Guid raceGuid = m_player.currentCup.raceInstances[0].modelID;
            // The default race is the first race instance of the default cup.
            m_player.currentRace = RaceFactory.GetRaceDataModel(raceGuid);

            GameSettingsManager gsm = ModelLocator.GetModelInstance<GameSettingsManager>() as GameSettingsManager;
            // Starts the settings manager on the default settings; InitialisePlayerProfile
            // re-initialises it after loading saved data.
            gsm.InitialiseManager(m_player.gameSettingsData);

            //tips!
            tips[0] = "hold the brake button to slow down";
            tips[1] = "Use boost by holding down the boost button";
            tips[2] = "earn boost by skidding";
            tips[3] = "reset the car back on the track by pressing the reset button";
            tips[4] = "Remember to use your brakes more when you upgrade your car into a powerhouse!";
            tips[5] = "Speed without control will result in many crashes";
            tips[6] = "Use the banks to increase the arc of your drift";
            tips[7] = "Dont forget to upgrade! ";
            tips[8] = "Stuck on a race? Choose an easier one to gather some cash and upgrade your car!";
            tips[9] = "If you want a boss car, you will need to beat them first...";
            tips[10] = "It is not all about boost, this is Brake to Win!";
            tips[11] = "Each car is a different drive.";
            tips[12] = "Level up to unlock more cars";
            tips[13] = "A slower car may still beat a faster one on certain tracks";
            tips[14] = "Red cars are as fast as blue cars";
            tips[15] = "If you get stuck, you can always hit the reset button to take back to the last checkpoint";
            tips[16] = "Try not to hit walls too hard, you may blow up!";
            currentTip = "Tip text";
        }//end of InitialiseDefaultPlayer

        /// <summary>
        /// Picks a random tip for the GUI.
        /// </summary>
        public void GetRandomTip()
        {
            // Unity's integer Random.Range excludes the maximum, so the index runs from 0 to 16.
            currentTip = tips[UnityEngine.Random.Range(0, tips.Length)];
        }//end of GetRandomTip

        /// <summary>
        /// Returns the current tip
        /// </summary>
        /// <returns>The current tip.</returns>
        public string GetCurrentTip()
        {
            return this.currentTip;
        }//end of GetCurrentTip

        /// <summary>
        /// Caches the all existing cups.
        /// </summary>
        private void CacheAllExistingCups(PlayerDataModel player)
        {
            // Appends one CupDataModel per CupType in declaration order without clearing the list
            // first. NextRace and UnlockAllRaces both index the list by enum position and depend
            // on that order.
            if (m_player.totalCupsList == null)
            {
                m_player.totalCupsList = new List<CupDataModel>();
            }
            for (int i = 0; i < System.Enum.GetNames(typeof(Common.CupType)).Length; i++)
            {
                Common.CupType cup = (Common.CupType)System.Enum.GetValues(typeof(Common.CupType)).GetValue(i);
                m_player.totalCupsList.Add(CupFactory.GetCupDataModel(cup));
            }//end of for loop
        }//end of CacheAllExistingCups

        /// <summary>
        /// Caches the all cars.
        /// </summary>
        private void CacheAllCars(PlayerDataModel player)
        {
            if (m_player.totalCarList == null)
            {
                m_player.totalCarList = new List<CarDataModel>();
            }
            for (int i = 0; i < System.Enum.GetNames(typeof(Common.CarType)).Length; i++)
            {
                Common.CarType car = (Common.CarType)System.Enum.GetValues(typeof(Common.CarType)).GetValue(i);
                // Each CarType's description string must parse as a Guid, or the Guid constructor
                // throws FormatException.
                Guid newCarGuid = new Guid(Common.DescriptionToString<Common.CarType>(car));
                m_player.totalCarList.Add(CarFactory.GetCarDataModel(newCarGuid));
            }//end of for loop
        }//end of CacheAllCars

        private void CacheAllCoins(CoinsDataModel coin)
        {
            // Rebuilds the coin list from scratch, with one factory model per GUID in guidCoins,
            // in the same order.
            coin.coinInstances = new List<CoinDataModel>();
            foreach (Guid instance in coin.guidCoins)
            {
                coin.coinInstances.Add(CoinFactory.GetCoinDataModel(instance));
            }
        }

        /// <summary>
        /// Caches the all colours.
        /// </summary>
        private void CacheAllColours(PlayerDataModel player)
        {
            if (m_player.totalColoursList == null)
            {
                m_player.totalColoursList = new List<ColourDataModel>();
            }

            IGameXMLParser xmlParser = ModelLocator.GetModelInstance<MelremexXMLParser>() as IGameXMLParser;
            // The parser fills the colour list in place through the ref argument.
            xmlParser.PopulateListOfColour(ref m_player.totalColoursList);
        }//end of CacheAllColours

        /// <summary>
        /// Tutorial: Cache all the tutorials.
        /// </summary>
        private void CacheAllTutorials()
        {
            //nullcheck
            if (m_player.gameSettingsData.totalTutorialsList == null)
            {
                // Tutorials are stored in the game settings data, not on the player itself.
                m_player.gameSettingsData.totalTutorialsList = new List<TutorialDataModel>();
            }

            IGameXMLParser xmlParser = ModelLocator.GetModelInstance<MelremexXMLParser>() as IGameXMLParser;
            xmlParser.PopulateTutorialModel(ref m_player.gameSettingsData.totalTutorialsList);
        }//end of CacheAllTutorials

        public void UnlockAllRaces()
        {
            // Uses the number of CupType values as the bound for totalCupsList, so the list must
            // hold at least that many cups.
            for (int c = 0; c < System.Enum.GetNames(typeof(Common.CupType)).Length; c++)
            {
                for (int i = 0; i < m_player.totalCupsList[c].races.Count; i++)
                {
                    RaceDataModel race = RaceFactory.GetRaceDataModel(m_player.totalCupsList[c].races[i]);
                    // Unlocks through RaceFactory and looks races up by their GUIDs in races
                    // rather than by their instances.
                    race.isLocked = false;
                }
            }

            MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
            messageSystem.DispatchMessage(Common.RACES_UNLOCKED, this, this);
        }

        private void ResetAllFactories()
        {
            // Called before the caches are filled, so the factories start empty for the new
            // default player.
            CupFactory.ResetFactory();
            CarFactory.ResetFactory();
            CoinFactory.ResetFactory();
            RaceFactory.ResetFactory();
        }

        public void Dispose()
        {

        }
    }
}
