/*
 * Sorts the player into a pay group (start, paid, video or free) and stores an expiry time in
 * seconds with it, in the field named as a start time. SetDataUserGroup is the one place that
 * assigns a group: it sets the expiry from the current unbiased time, then the type, and both are
 * persisted through their property setters. InitUserPayGroup, run at construction, moves an
 * expired group one step. Dollar purchases move the player to paid, and watched videos renew the
 * video group.
 */
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using ValtaRa.Utils;
using CalreVex;
using UnityEngine;

public class UserPayGroupProfile
{
    private int dollarNumberLastTimePay;
    /// <summary>
    /// The setter persists with plain PlayerPrefs. SetUserPayDollarLastTime assigns the backing
    /// field directly, so its running sum is not saved by this setter.
    /// </summary>
    public int DollarNumberLastTimePay
    {
        get
        {
            return dollarNumberLastTimePay;
        }
        set
        {
            dollarNumberLastTimePay = value;
            PlayerPrefs.SetInt(PlayerPrefParams.DOLLAR_NUMBER_LAST_TIME_PAY, dollarNumberLastTimePay);
        }
    }
    private ObscuredInt userPayGroupType;
    public ObscuredInt UserPayGroupType
    {
        get
        {
            return userPayGroupType;
        }
        set
        {
            userPayGroupType = value;
            ObscuredPrefs.SetInt(PlayerPrefParams.PLAYER_PREF_USER_PAY_GROUP_TYPE, (int)userPayGroupType);
        }
    }

    /// <summary>
    /// Despite the name, this holds the second at which the current group expires, as set in
    /// SetDataUserGroup.
    /// </summary>
    private ObscuredLong userPayGroupStartTime;
    public ObscuredLong UserPayGroupStartTime
    {
        get
        {
            return userPayGroupStartTime;
        }
        set
        {
            userPayGroupStartTime = value;
            ObscuredPrefs.SetLong(PlayerPrefParams.PLAYER_PREF_USER_PAY_GROUP_START_TIME, userPayGroupStartTime);
        }
    }

    private ObscuredFloat userPayDollarLastTime;

    public ObscuredFloat UserPayDollarLastTime
    {
        get
        {
            return userPayDollarLastTime;
        }
        set
        {
            userPayDollarLastTime = value;
            ObscuredPrefs.SetFloat(PlayerPrefParams.PLAYER_PREF_USER_PAY_DOLLAR_LAST_TIME, userPayDollarLastTime);
        }
    }

    PlayerProfile baseProfile;
    public UserPayGroupProfile(PlayerProfile playerProfile)
    {
        baseProfile = playerProfile;
        // Only this value is loaded here; the group type, expiry and last dollar count are loaded
        // in InitUserPayGroup.
        userPayDollarLastTime = ObscuredPrefs.GetFloat(PlayerPrefParams.PLAYER_PREF_USER_PAY_DOLLAR_LAST_TIME, 0);

        InitUserPayGroup();
    }

    public void InitUserPayGroup()
    {
        long currentSecond = (long)TimeUtils.ConvertToTimeInSecond(UnbiasedTime.Instance.Now());
        userPayGroupType = ObscuredPrefs.GetInt(PlayerPrefParams.PLAYER_PREF_USER_PAY_GROUP_TYPE,0);
        userPayGroupStartTime = ObscuredPrefs.GetLong(PlayerPrefParams.PLAYER_PREF_USER_PAY_GROUP_START_TIME, 0);
        dollarNumberLastTimePay = PlayerPrefs.GetInt(PlayerPrefParams.DOLLAR_NUMBER_LAST_TIME_PAY, 0);
        // An expiry of 0 or less means no group was ever stored, so the player starts in the start
        // group for one day.
        if (userPayGroupStartTime <= 0)
        {
            SetDataUserGroup(UserPayGroup.StartUser);
            return;
        }
        else
        {
            // Only one step is taken per call. A start user returning after a week becomes a video
            // user with a fresh three days, not a free user; a free user matches no case and stays
            // free.
            switch ((int)userPayGroupType)
            {
                case (int)UserPayGroup.PaidUser:                   
                    if (userPayGroupStartTime < currentSecond)
                    {
                        SetDataUserGroup(UserPayGroup.VideoUser);
                    }
                    break;
                case (int)UserPayGroup.StartUser:
                    if (userPayGroupStartTime < currentSecond)
                    {
                        SetDataUserGroup(UserPayGroup.VideoUser);
                    }
                    break;
                case (int)UserPayGroup.VideoUser:
                    if(userPayGroupStartTime < currentSecond)
                    {
                        SetDataUserGroup(UserPayGroup.FreeUser);
                    }
                    break;
                default:
                    break;
            }
        }
    }
    public void SetUserPayDollarLastTime(List<PairIntLong> pairItem)
    {
        int sumDollar = 0;
        for (int i =0; i < pairItem.Count; i++)
        {
            // Only entries with a positive quantity are priced; the running sum is copied into the
            // field after each one, so it ends as the total.
            if(pairItem[i].Value > 0)
            {
                sumDollar +=GetDollar(pairItem[i].Key, (int) pairItem[i].Value);
                dollarNumberLastTimePay = sumDollar;
            }
        }
        if(sumDollar > 0)
        {
            // Any purchase worth at least one dollar makes the player a paid user for one week
            // from now.
            UserPayDollarLastTime = sumDollar;
            SetDataUserGroup(UserPayGroup.PaidUser);
        }
    }

    /// <summary>
    /// A watched video makes a free user a video user, and starts a video user's three days again;
    /// paid and start users keep their group.
    /// </summary>
    public void SetVideoUserGroupRuntime()
    {
        if ((int)userPayGroupType == (int)UserPayGroup.FreeUser || (int)userPayGroupType == (int)UserPayGroup.VideoUser)
        {
            SetDataUserGroup(UserPayGroup.VideoUser);
        }
    }

    private int GetDollar(int itemId, int quantity)
    {
        if(itemId == (int)ItemType.Dollar)
        {
            return quantity;
        }
        int typeDollar = (int)PurchaseType.Dollar;
        // A non-dollar item is priced through the fast-purchase entry with the same id and a
        // dollar money type; an item with no such entry is worth 0.
        FastPurchaseInfo purchaseInfo = GameManager.Instance.FastPurchaseInfoData.FastPurchaseInfos.FirstOrDefault(x => x.Id == itemId && x.MoneyType == typeDollar);
        if(purchaseInfo == null)
        {
            return 0;
        }
        // Integer division truncates. For example, a quantity of 3 of an entry with Price 5 and
        // Count 2 gives 15 / 2 = 7.
        return quantity * purchaseInfo.Price / purchaseInfo.Count;
    }

    private void SetDataUserGroup(UserPayGroup userPayGroup)
    {
        long currentSecond = (long)TimeUtils.ConvertToTimeInSecond(UnbiasedTime.Instance.Now());
        switch (userPayGroup)
        {
            case UserPayGroup.PaidUser:
                UserPayGroupStartTime = currentSecond + TimeUtils.secondPerWeek;
                break;
            case UserPayGroup.StartUser:
                UserPayGroupStartTime = currentSecond + TimeUtils.secondsPerDay;
                break;
            case UserPayGroup.VideoUser:
                UserPayGroupStartTime = currentSecond + TimeUtils.secondsPerDay * 3;
                break;
            case UserPayGroup.FreeUser:
                // A free user's expiry is set to now; InitUserPayGroup's switch has no free case,
                // so this group does not change again on load.
                UserPayGroupStartTime = currentSecond;
                break;
            default:
                break;
        }
        // The type is written after the expiry, and for a value outside the cases the type is
        // still saved while the expiry is left as it was.
        UserPayGroupType = (int)userPayGroup;
    }
}
