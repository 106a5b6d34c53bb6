/*
 * One level row: the level number, the total XP at which it is reached and its cash reward.
 */
using UnityEngine;

public class PlayerLevelDataModel
{ 
    public int levelNum;
    public int xpRequired;
    public int cashReward;
}
