/*
 * Serialisable player save: currencies, total XP, the level fields PlayerLevelUtility derives from
 * the XP, and the save path.
 */
using System;

[System.Serializable]
public class PlayerSavedData  {

    public int ownedPremiumCurrency;
    public int ownedGameCurrency;

    public int xp;
    public int currentLevel;
    public int xpAtLevel;
    public int procentageCompletedThisLevel;
    public string pathToSaveTo = string.Empty;
}
