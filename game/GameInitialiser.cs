using UnityEngine;
using BrakeToWinModel;
using System.IO;

/// <summary>
/// Builds every save slot at construction time, then overlays the slot name, cash and level read
/// back from the stored profile file.
/// </summary>
public class GameInitialiser
{
    ProfileGameModel profileGame;
    public GameInitialiser()
    {
        //initialize and create the game on application start, get game in proper state asap
        InitialiseProfile();
    }

    public void InitialiseProfile()
    {
        //Get reference to ProfileGameModel and build all 3 profiles
        profileGame = ModelLocator.GetModelInstance<ProfileGameModel>() as ProfileGameModel;

        // Slots are built before the stored file is read, so the overlay loop below always has one
        // entry per Common.Profiles value to copy into.
        CacheAllProfiles(profileGame);

        string filepath = Application.persistentDataPath + Common.GAME_PROFILE_ALL_PATH;

        ProfileGameModel profileGameCached = null;
        // A missing or unreadable file is only logged; the freshly built slots then stay at their
        // factory values.
        try
        {
            profileGameCached = Serialiser.DeserialiseFromFile(filepath) as ProfileGameModel;
        }
        catch (System.Exception ex)
        {
            Debug.LogWarning("Can't find the original ProfileGameModel: " + ex.Message.ToString());
        }

        if (profileGameCached != null)
        {
            profileGame.currentProfile = profileGameCached.currentProfile;
            if (profileGameCached.gameProfileList != null)
            {
                // Indexes the cached list by the built list's count, so the stored list must hold
                // at least as many slots as Common.Profiles has values.
                for (int i = 0; i < profileGame.gameProfileList.Count; i++)
                {
                    profileGame.gameProfileList[i].buttonName = profileGameCached.gameProfileList[i].buttonName;
                    profileGame.gameProfileList[i].playerCash = profileGameCached.gameProfileList[i].playerCash;
                    profileGame.gameProfileList[i].playerLevel = profileGameCached.gameProfileList[i].playerLevel;
                }
            }
        }
    }

    /// <summary>
    /// Appends one slot per Common.Profiles value in enum order, keeping list index equal to enum
    /// position. Calling it twice would add duplicates.
    /// </summary>
    private void CacheAllProfiles(ProfileGameModel profGame)
    {
        if (profGame.gameProfileList == null)
        {
            profGame.gameProfileList = new System.Collections.Generic.List<ProfileGameDataModel>();
        }
        for (int a = 0; a < System.Enum.GetNames(typeof(Common.Profiles)).Length; a++)
        {
            Common.Profiles profile = (Common.Profiles)System.Enum.GetValues(typeof(Common.Profiles)).GetValue(a);
            profGame.gameProfileList.Add(ProfileFactory.GetProfileDataModel(profile));
        }
    }

    /// <summary>
    /// Dispatches the selection first, then stores the slot as current and saves before the menu
    /// scene state is set up.
    /// </summary>
    public void LoadProfile(Common.Profiles _profileNum)
    {
        Message(Common.SELECT_PROFILE, this, _profileNum);

        profileGame.currentProfile = _profileNum;

        //save the profile selected as the new current profile
        profileGame.SaveThePlayerProfile();

        //Load the scene and continue
        LoadScene();
    }

    /// <summary>
    /// Resets the factory's model for the slot, saves, and only then removes the slot's file, so
    /// the cleared name, cash and level are what remain.
    /// </summary>
    public void DeleteProfile(Common.Profiles _profileNum)
    {
        //set the name, wallet and XP to default
        ProfileFactory.GetProfileDataModel(_profileNum).buttonName = "New Game";
        ProfileFactory.GetProfileDataModel(_profileNum).playerCash = 0;
        ProfileFactory.GetProfileDataModel(_profileNum).playerLevel = 0;

        //save the get profile as being cleared
        profileGame.SaveThePlayerProfile();

        //delete the file from disk
        if (File.Exists(ProfileFactory.GetProfileDataModel(_profileNum).pathToSaveTo))
        {
            File.Delete(ProfileFactory.GetProfileDataModel(_profileNum).pathToSaveTo);
        }

        // The default player is rebuilt so the game system no longer holds the deleted slot's
        // progress.
        GameSystem game = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
        game.InitialiseDefaultPlayer();

        //dispatch message that the profile has been deleted
        Message(Common.DELETE_PROFILE, this, _profileNum);    
    }

    /// <summary>
    /// Default player first, then the selected profile on top of it, then the switch to the main
    /// menu, which listeners react to through the dispatched state change.
    /// </summary>
    private void LoadScene()
    {
        GameSystem gameState = ModelLocator.GetModelInstance<GameSystem>() as GameSystem;
        gameState.InitialiseDefaultPlayer();
        gameState.InitialisePlayerProfile();
        gameState.CurrentMenuState=GameSystem.GameMenuState.mainMenu;
        //dispatch message now that profile has been loaded into game system
		//dispatch a menu state change
        Message(Common.MENU_STATE_CHANGE, this, gameState.CurrentMenuState);

        MenuGUIController.profileSet = true;
    }

    //send high-low level mesages
    private void Message(string token, object sender, object message)
    {
        MessageSystem messaging = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
        messaging.DispatchMessage(token, sender, message);
    }
}
