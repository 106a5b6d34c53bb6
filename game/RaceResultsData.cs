/*
 * Plain data holder for a race's outcome: mode as an integer, win flag, times, new-best flags,
 * opponent time, and XP, cash, race and car rewards.
 */
using System;
using System.Collections.Generic;

public class RaceResultsData
{
    public int gameMode;
    public bool playerHasWon;
    public float playerBestLapTime;
    public float playerRaceTime;
    public bool playerNewBestLap;
    public bool playerNewBestRace;
    public float opponentRaceTime;
    public int rewardXP;
    public int rewardCash;
    public Guid rewardRace;
    public List<System.Guid> rewardCars;

    public RaceResultsData()
    {

    }
}
