/*
 * Holds float values for free-player evaluation factors such as win streak, extra moves, boosters,
 * power-ups, videos and first or last game of the day.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UserEvaluateFreeData", menuName = "UserEvaluate/UserEvaluateFree", order = 2)]
public class UserEvaluateFreeData : ScriptableObject
{
    public float WinStreak;
    public float BuyMoreMove;
    public float UseBooster;
    public float PowerUp;
    public float WatchVideolast5Match;
    public float StackVideo;
    public float FirstGameInDay;
    public float LastGameInDay;
}
