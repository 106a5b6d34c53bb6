/*
 * Plain data holder for a race's identifier, title, best race and lap times, and two ranking
 * lists; it has no behaviour.
 */
using System.Collections.Generic;
using System;
namespace BrakeToWinModel
{
    public class RaceGUIData
    {
        public Guid modelID;
        public string title;
        public float bestRaceMS;
        public float bestLapMS;
        public List<RankingDataModel> topRanks;
        public List<RankingDataModel> lowRanks;

        public RaceGUIData()
        {

        }


    }//end of class

}//end of namespace
