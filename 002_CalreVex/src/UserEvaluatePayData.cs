/*
 * Holds float values for paying-player evaluation factors such as win streak, extra moves,
 * boosters, power-ups, dollars and first or last game of the day.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UserEvaluatePayData", menuName = "UserEvaluate/UserEvaluatePay", order = 1)]
public class UserEvaluatePayData : ScriptableObject
{
    public float WinStreak;
    public float BuyMoreMove;
    public float UseBooster;
    public float PowerUp;
    public float RemainDollar;
    public float StackDollar;
    public float FirstGameInDay;
    public float LastGameInDay;
}
