/*
 * Panels that can be opened, numbered from 1; a zero value matches no panel.
 */
namespace CalreVex
{
    public enum EnumPanelUI
    {
        DailyGift = 1,
        LuckyWheel,
        Setting,
        Guestpedia,
        MailBox,
        OnlineGif,
        Achievement
    }
}
