/*
 * Keeps an offline campaign win count and the offline event timers in ObscuredPrefs. Every write
 * to NumberWinCampainMode raises a change event, saves the count and runs CheckReward. CheckReward
 * compares the old and new counts against the three tiers in GameManager's OfflineEventInfoData
 * and grants that tier's rewards through PlayerProfile. The event duration and the finish moment
 * each have their own key, which is read back on every get.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using ValtaRa.Utils;
using System.Collections.Generic;

/// <summary>
/// Lưu trữ nhiệm vụ đơn mà người dùng đã làm trong ngày, trình tự sẽ được cập nhật lại
/// </summary>
public class OfflineEventProfile
{
	private int numberWinCampain;
	/// <summary>
	/// Count held before the latest write, so CheckReward can pay tiers 0 and 1 only on the write
	/// that first crosses their threshold.
	/// </summary>
	private int previousNumberWinCampain;
	private PlayerProfile baseProfile;

	private OfflineEventFinishEvent offlineEventFinishEvent;
	private ObscuredLong eventTime;
	private ObscuredLong datetimeFinishEvent;


	/// <summary>
	/// Held in memory only; nothing here saves or loads it, so it starts false for each new
	/// profile.
	/// </summary>
	private bool offlineEventRunning;

	private NumberWinCampainChangeEvent winCampainChangeEvent;

	public int NumberWinCampainMode
	{
		get
		{
			return GetNumberWinCampain();
		}
		set
		{
			// Must be captured before the field is overwritten, or CheckReward would see the old
			// and new counts as equal.
			previousNumberWinCampain = numberWinCampain;
			numberWinCampain = value;
			winCampainChangeEvent.NumberWinCampain = numberWinCampain;
			EventManager.Instance.Raise(winCampainChangeEvent);
			SaveNumberWinCampain();
			CheckReward();
		}
	}

	public bool OfflineEventRunning 
	{
		get => offlineEventRunning;
		set => offlineEventRunning = value;
	}

    public ObscuredLong GetDateTimeEventFinish()
	{
		if (CheckKeyPrefDateTimeFinishEvent())
		{
			datetimeFinishEvent = ObscuredPrefs.GetLong(PlayerPrefParams.DAY_FINISH_OFFLINE_EVENT);
			return datetimeFinishEvent;
		}
		// Zero means no finish moment has been recorded yet.
		return 0;
	}

	public void SaveDateTimeFinishEvent()
	{
		datetimeFinishEvent = TimeUtils.ConvertToTimeInSecondLong(UnbiasedTime.Instance.Now());
		ObscuredPrefs.SetLong(PlayerPrefParams.DAY_FINISH_OFFLINE_EVENT, datetimeFinishEvent);
	}

	public void DeleteKeyDateTimeFinishEvent()
	{
		ObscuredPrefs.DeleteKey(PlayerPrefParams.DAY_FINISH_OFFLINE_EVENT);
	}
	public bool CheckKeyPrefDateTimeFinishEvent()
	{
		if (!ObscuredPrefs.HasKey(PlayerPrefParams.DAY_FINISH_OFFLINE_EVENT))
		{
			return false;
		}

		return true;
	}

	public ObscuredLong EventTime 
	{ 
		get => GetTimeEvent();
		set
		{
			eventTime = value;
			SaveTimeEvent();
		}			
	}

	public ObscuredLong GetTimeEvent()
	{
		eventTime = ObscuredPrefs.GetLong(PlayerPrefParams.OFFLINE_EVENT_TIME);
		return eventTime;
	}

	/// <summary>
	/// Kiểm tra Min math 3 level để bắt đầu chạy
	/// <para/> - Nếu event đang chạy thì lấy eventTime, 
	/// <para/> - Nếu chưa thì set event time;
	/// </summary>
	public ObscuredLong GetEventTimeDuration()
	{
		// Nếu lớn hơn min level event thì time duration
		if ((int)baseProfile.Match3Level > GameManager.Instance.gameConfig.offlineEventLevelMaximum)
		{
			// Nếu key đang nằm trong ram, nghĩa là eventTime đã khởi tạo giá trị, event đang chạy
			if (CheckKeyPrefOfflineEventTime())
			{
				GetTimeEvent();
			}
			else
			{
				// The first call past the level seeds the key with the configured duration, so
				// later calls take the reload branch above.
				SetTimeEvent();
			}
		}
		// At or below offlineEventLevelMaximum neither branch runs, and the cached field is
		// returned as it stands.
		return eventTime;
	}

	/// <summary>
	/// Lưu thời gian event
	/// </summary>
	public void SaveTimeEvent()
	{
		ObscuredPrefs.SetLong(PlayerPrefParams.OFFLINE_EVENT_TIME, eventTime);
	}

	public void SetTimeEvent()
	{
		// Assigns through the EventTime setter so the new value is saved at once.
		EventTime = (long)GameManager.Instance.gameConfig.offlineEventTimeDuration;
	}

	public void AddNumberWinCampain(int number)
	{
		// Example: with 2 stored and number 1, the getter reloads 2, then the setter records 2 as
		// previous and writes 3.
		NumberWinCampainMode += number;
	}

	// Reset toàn bộ chuỗi thắng
	public void ResetNumberWinCampain()
	{
		NumberWinCampainMode = 0;
	}

	public void SaveCountDownTime()
	{
		// Writes the cached eventTime, which is whatever was last assigned or read, not a freshly
		// computed value.
		SaveTimeEvent();
	}

	public bool CheckKeyPrefOfflineEventTime()
	{
		if (!ObscuredPrefs.HasKey(PlayerPrefParams.OFFLINE_EVENT_TIME))
		{
			return false;
		}

		return true;
	}

	private void SaveNumberWinCampain()
	{
		ObscuredPrefs.SetInt(PlayerPrefParams.NUMBER_WIN_CAMPAIN, numberWinCampain);
	}

	private int GetNumberWinCampain()
	{
		numberWinCampain = ObscuredPrefs.GetInt(PlayerPrefParams.NUMBER_WIN_CAMPAIN);
		return numberWinCampain;
	}

	private void CheckReward()
	{
		List<OfflineEventInfo> offlineEventInfos = GameManager.Instance.OfflineEventInfoData.offlineEventInfos;
		// Reads entries 0 to 2. Example with thresholds 3, 6 and 10: going from 2 to 3 pays tier
		// 0, while 3 to 4 pays nothing. A jump from 2 to 7 pays only tier 1, because the first
		// test fails once the count reaches 6.
		if (numberWinCampain >= offlineEventInfos[0].Match && numberWinCampain < offlineEventInfos[1].Match
			&& previousNumberWinCampain < offlineEventInfos[0].Match)
		{
			// Tiers 0 and 1 pay only when the win count enters their range from below.
			SetReward(GameManager.Instance.OfflineEventInfoData, 0);
		}
		else if (numberWinCampain >= offlineEventInfos[1].Match && numberWinCampain < offlineEventInfos[2].Match
			&& previousNumberWinCampain < offlineEventInfos[1].Match)
		{
			SetReward(GameManager.Instance.OfflineEventInfoData, 1);
		}
		else if (numberWinCampain >= offlineEventInfos[2].Match)
		{
			SetReward(GameManager.Instance.OfflineEventInfoData, 2);
			offlineEventFinishEvent.IsFinishEvent = true;
			EventManager.Instance.Raise(offlineEventFinishEvent);
			// Resetting re-enters the setter, which raises the change event, saves 0 and runs
			// CheckReward again with previous set to the finishing count. If tier 0's threshold is
			// above zero, that nested check pays nothing.
			ResetNumberWinCampain();
		}
	}

	private void SetReward(OfflineEventInfoData _data, int indexReward)
	{
		// Each reward's Key selects the reward type; its Value is an amount, or the power-up kind
		// for power-ups.
		var count = _data.offlineEventInfos[indexReward].Rewards.Count;
		var requs = _data.offlineEventInfos[indexReward];
		for (int i = 0; i < count; i++)
		{
			var key = requs.Rewards[i].Key;
			var value = requs.Rewards[i].Value;
			switch ((CalreVex.RewardType)(byte)key)
			{
				case CalreVex.RewardType.PowerUp:
					switch((CalreVex.PoweUpTypeEvent)(byte)requs.Rewards[i].Value)
                    {
						// Only the life variants below make a call here; these kinds reach break
						// without one.
						case CalreVex.PoweUpTypeEvent.InfinityBombI:
						case CalreVex.PoweUpTypeEvent.InfinityBombII:
						case CalreVex.PoweUpTypeEvent.InfinityBombIII:
						case CalreVex.PoweUpTypeEvent.InfinityRocketI:
						case CalreVex.PoweUpTypeEvent.InfinityRocketII:
						case CalreVex.PoweUpTypeEvent.InfinityRocketIII:
						case CalreVex.PoweUpTypeEvent.InfinityRainbowI:
						case CalreVex.PoweUpTypeEvent.InfinityRainbowII:
						case CalreVex.PoweUpTypeEvent.InfinityRainbowIII:
							break;
						// The three life tiers pass 1, 2 and 3 to StartPowerUp.
						case CalreVex.PoweUpTypeEvent.InfinityLifeI:
							GameManager.Instance.PlayerProfile.PowerUpProfile
                                .StartPowerUp(1);
							break;
						case CalreVex.PoweUpTypeEvent.InfinityLifeII:
							GameManager.Instance.PlayerProfile.PowerUpProfile
                                .StartPowerUp(2);
							break;
						case CalreVex.PoweUpTypeEvent.InfinityLifeIII:
							GameManager.Instance.PlayerProfile.PowerUpProfile
                                .StartPowerUp(3);
							break;
					}
					
					break;
				case CalreVex.RewardType.Gold:
					// Amounts are cast to int before being granted.
					GameManager.Instance.PlayerProfile.AddGold((int)value);
					break;
				case CalreVex.RewardType.Dollar:
					GameManager.Instance.PlayerProfile.AddDollar((int)value);
					break;
				case CalreVex.RewardType.Rainbow:
					GameManager.Instance.PlayerProfile.AddBoosterGift(CalreVex.BoosterGifType.RainbowBall, (int)value);
					break;
				case CalreVex.RewardType.TwoBomb:
					GameManager.Instance.PlayerProfile.AddBoosterGift(CalreVex.BoosterGifType.TwoBomb, (int)value);
					break;
				case CalreVex.RewardType.RainbowBomb:
					GameManager.Instance.PlayerProfile.AddBoosterGift(CalreVex.BoosterGifType.RainbowBallBomb, (int)value);
					break;
				case CalreVex.RewardType.Hammer:
					GameManager.Instance.PlayerProfile.AddBooster(CalreVex.BoosterType.ClearOneBlock, (int)value);
					break;
			}
		}
	}

	public OfflineEventProfile(PlayerProfile baseProfile)
	{
		this.baseProfile = baseProfile;

		// Both event objects are created once and reused for every raise.
		offlineEventFinishEvent = new OfflineEventFinishEvent();

		winCampainChangeEvent = new NumberWinCampainChangeEvent();
		// Loads the saved count into the field, so the first setter call records it as previous.
		GetNumberWinCampain();
	}

	
}
