/// <summary>
/// String constants for TrackingManager and its UnityTracking; each constant's value is its name.
/// </summary>
public static class TrackingEvent
{
    /// <summary>
    /// nameof makes each value the identifier's own text, so renaming a constant changes the string
    /// sent to analytics. Keep names stable wherever recorded data must line up. The values are
    /// compile-time constants, so they also work as switch cases and attribute arguments.
    /// </summary>
    public const string Achievement_Reward = nameof(Achievement_Reward);
    public const string Daily_Mission_Progress_Reward = nameof(Daily_Mission_Progress_Reward);
    public const string Event_Buy_Decor_Item = nameof(Event_Buy_Decor_Item);
    public const string Event_Buy_More_Move = nameof(Event_Buy_More_Move);
    public const string Event_Buy_Random_Booster = nameof(Event_Buy_Random_Booster);
    public const string Event_IAP = nameof(Event_IAP);
    public const string Event_Lucky_Spin = nameof(Event_Lucky_Spin);
    /// <summary>
    /// Event_match3_Finish has a lower-case m while Event_Play_Match3 does not; because each value
    /// is its name, the two strings differ in case as well.
    /// </summary>
    public const string Event_match3_Finish = nameof(Event_match3_Finish);
    public const string Event_Play_Match3 = nameof(Event_Play_Match3);
    public const string Event_Show_Random_Booster = nameof(Event_Show_Random_Booster);
    public const string Event_Use_Auto_Booster = nameof(Event_Use_Auto_Booster);
    public const string Event_Use_Default_Booster = nameof(Event_Use_Default_Booster);
    public const string Event_Use_Random_Booster = nameof(Event_Use_Random_Booster);
    public const string Event_View_Decor = nameof(Event_View_Decor);
    public const string Event_XGold_Video = nameof(Event_XGold_Video);
    public const string First_Time_Purchase_Reward = nameof(First_Time_Purchase_Reward);
    public const string GuestPedia_Reward = nameof(GuestPedia_Reward);
    public const string Load_Asset_Bundle_Fail = nameof(Load_Asset_Bundle_Fail);
    public const string Piggy_Bank_Buy = nameof(Piggy_Bank_Buy);
    public const string Piggy_Bank_Show = nameof(Piggy_Bank_Show);
    public const string Special_Offer_Buy = nameof(Special_Offer_Buy);
    public const string Special_Offer_Show = nameof(Special_Offer_Show);
    public const string Tutorial_Decor = nameof(Tutorial_Decor);
    public const string Tutorial_Match3 = nameof(Tutorial_Match3);
    public const string Video_Ads_Completed = nameof(Video_Ads_Completed);
    public const string Video_Ads_Skipped = nameof(Video_Ads_Skipped);
}

/// <summary>
/// As with TrackingEvent, each value is its identifier. TrackingManager.TrackEvent carries at most
/// three named parameters per event.
/// </summary>
public static class TrackingParameter
{
    public const string Achievement_Level = nameof(Achievement_Level);
    public const string Achievement_Type = nameof(Achievement_Type);
    public const string Ads = nameof(Ads);
    public const string Ads_Network = nameof(Ads_Network);
    public const string Ads_Place = nameof(Ads_Place);
    public const string Booster_Type = nameof(Booster_Type);
    public const string Buy_Method = nameof(Buy_Method);
    public const string Buy_Move_Method = nameof(Buy_Move_Method);
    public const string Buy_Place = nameof(Buy_Place);
    public const string Buy_Times = nameof(Buy_Times);
    public const string Country = nameof(Country);
    public const string Decor_Item = nameof(Decor_Item);
    public const string Dollar = nameof(Dollar);
    public const string Fast_Purchase = nameof(Fast_Purchase);
    public const string Guest_Team = nameof(Guest_Team);
    public const string Lucky_Spin = nameof(Lucky_Spin);
    public const string MainMenu_Shop = nameof(MainMenu_Shop);
    public const string Match3_Difficulty = nameof(Match3_Difficulty);
    public const string Match3_Level = nameof(Match3_Level);
    public const string Match3_Result = nameof(Match3_Result);
    /// <summary>
    /// Lose, None and Win sit beside Match3_Result as separate constants; each string is the full
    /// identifier, e.g. "Match3_Result_Win", not a suffix.
    /// </summary>
    public const string Match3_Result_Lose = nameof(Match3_Result_Lose);
    public const string Match3_Result_None = nameof(Match3_Result_None);
    public const string Match3_Result_Win = nameof(Match3_Result_Win);
    public const string Match3_Shop = nameof(Match3_Shop);
    public const string Method = nameof(Method);
    public const string Milestone = nameof(Milestone);
    public const string More_Life = nameof(More_Life);
    public const string More_Move = nameof(More_Move);
    public const string Move_Remainning = nameof(Move_Remainning);
    public const string One_More_Video = nameof(One_More_Video);
    public const string Purchase_Product = nameof(Purchase_Product);
    public const string Random_Booster = nameof(Random_Booster);
    public const string Time_Remainning = nameof(Time_Remainning);
    public const string X2_Gold = nameof(X2_Gold);
}

/// <summary>
/// Passed to TrackingManager.TrackScreen, Screen_Shop is sent as screen_name = "Screen_Shop" inside
/// an event named "screen_view", not as an event of its own.
/// </summary>
public static class TrackingScreen
{
    public const string Screen_MainMenu = nameof(Screen_MainMenu);
    public const string Screen_Match3_Game = nameof(Screen_Match3_Game);
    public const string Screen_Shop = nameof(Screen_Shop);
}

/// <summary>
/// TrackingManager.TrackUserProperty sends an event named after the property, with the value under
/// the key "value". For example, User_Match3_Level with "12" yields event "User_Match3_Level"
/// carrying value = "12".
/// </summary>
public static class TrackingUserProperty
{
    public const string User_Match3_Level = nameof(User_Match3_Level);
    public const string User_Player_Level = nameof(User_Player_Level);
}
