/*
 * Works out a player's level from total XP using level thresholds loaded once from the XML parser.
 * It writes the level, the XP gained within that level and the percent progress back into the
 * saved data. When the level rises and broadcasting is on, it dispatches NEW_LEVEL_FOR_PLAYER.
 */
using UnityEngine;
using System.Collections.Generic;
using BrakeToWinModel;

public class PlayerLevelUtility
{
    List<PlayerLevelDataModel> m_listOfAllLevelsInGame;
    public PlayerLevelUtility()
    {
        m_listOfAllLevelsInGame = new List<PlayerLevelDataModel>();
        PopulateListOfLevels();
    }

    private void PopulateListOfLevels()
    {
        IGameXMLParser xmlParser = ModelLocator.GetModelInstance<MelremexXMLParser>() as IGameXMLParser;
        xmlParser.PopulatePlayerLevelModel(ref m_listOfAllLevelsInGame);
    }

    /// <summary>
    /// Assumes thresholds are sorted by rising xpRequired, since the loop stops at the first one
    /// above the XP. Example: thresholds 0, 100 and 250 with 180 XP give the level of the 100 row,
    /// 80 XP into it, and 80/150 = 53% progress. XP at or past the last threshold gives 100%.
    /// </summary>
    public bool CheckPlayerLevel(ref PlayerSavedData playerData, bool broadcast = true)
    {
        bool levelUpReward = false;
        int previous_level = playerData.currentLevel;
        int new_level = 0;
        int new_xp = playerData.xp;
        int nextThreshold = 0;
        int oldThreshold = 0;
        for (int i = 0; i < m_listOfAllLevelsInGame.Count; i++)
        {
            if (playerData.xp < m_listOfAllLevelsInGame[i].xpRequired)
            {
                nextThreshold = m_listOfAllLevelsInGame[i].xpRequired;
                break;
            }

            new_level = m_listOfAllLevelsInGame[i].levelNum;
            new_xp = playerData.xp - m_listOfAllLevelsInGame[i].xpRequired;
            oldThreshold = m_listOfAllLevelsInGame[i].xpRequired;

        }
        playerData.currentLevel = new_level;
        playerData.xpAtLevel = new_xp;

        if (nextThreshold == 0)
        {
            playerData.procentageCompletedThisLevel = 100;
        }
        else
        {
            float f = (float)new_xp / (nextThreshold - oldThreshold);
            playerData.procentageCompletedThisLevel = (int)(f * 100);
        }


        if (playerData.currentLevel > previous_level)
        {
            if (broadcast)
            {
                levelUpReward = true;
                MessageSystem messageSystem = ModelLocator.GetModelInstance<MessageSystem>() as MessageSystem;
                messageSystem.DispatchMessage(Common.NEW_LEVEL_FOR_PLAYER, this, playerData.currentLevel);
            }
        }

        // True only for a level rise with broadcast on. A rise with broadcast off still updates
        // the data but returns false.
        return levelUpReward;
    }
 }
