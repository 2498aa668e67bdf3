using CodeStage.AntiCheat.ObscuredTypes;
using ValtaRa.Utils;
using System;
using UnityEngine;

/// <summary>
/// Lưu trữ thông tin người dùng
/// </summary>
public class DecorHalloweenEventProfile
{
	private PlayerProfile playerProfile;

	private int halloweenSilver;
	private int halloweenSilverProgress;

	private int halloweenEventTimeStart;
	private int halloweenEventTimeDuration;

	/// <summary>
	/// Persisted inverted: stored 0 means running and 1 means not running, and a missing key reads
	/// as not running.
	/// </summary>
	private bool halloweenEventIsRunning;
	private bool halloweenEventIsFinish;
	private int halloweenEventYear;

	private CountDownProcess halloweenCountDownProgress;
	private HalloweenEventTime halloweenEventTime;
	private HalloweenEventStart halloweenEventStart;
	private HalloweenEventFinish halloweenEventFinish;

	private HalloweenSilverProgressChange halloweenProgressCoinChange;
	private HalloweenSilverChange halloweenSilverChange;

	private WaitForEndOfFrame waitEndFrame;

	public bool HalloweenEventIsFinish
	{
		get
		{
			// Returns the in-memory flag. The flag is never persisted on its own, so it resets on
			// each launch.
			return halloweenEventIsFinish;
		}
		set
		{
			halloweenEventIsFinish = value;
			SaveHalloweenSilver();
		}
	}

	public int HalloweenSilver
	{
		get
		{
			return halloweenSilver;
		}
		set
		{
			halloweenSilver = value;
			// Only raises the change event; the value is persisted by SaveAll or through the
			// HalloweenEventIsFinish setter.
			halloweenSilverChange.Silver = halloweenSilver;
			EventManager.Instance.Raise(halloweenSilverChange);
		}
	}

	public int HalloweenSilverProgress
	{
		get
		{
			GetHalloweenSilverProgress();
			return halloweenSilverProgress;
		}
		set
		{
			halloweenSilverProgress = value;
			// Progress is saved on every set, unlike silver.
			SaveHalloweenSilverProgress();
			halloweenProgressCoinChange.SilverProgress = halloweenSilverProgress;
			EventManager.Instance.Raise(halloweenProgressCoinChange);
		}
	}

	public int HalloweenEventStartTime
	{
		get
		{
			return halloweenEventTimeStart;
		}
		set
		{
			halloweenEventTimeStart = value;
		}
	}

	public bool HalloweenEventIsRunning
	{
		get
		{
			GetHalloweenEventState();
			return halloweenEventIsRunning;
		}
		set
		{
			halloweenEventIsRunning = value;
			SaveHalloweenEventState();
		}
	}

	public int HalloweenEventTimeDuration
	{
		get
		{
			return halloweenEventTimeDuration;
		}
		set
		{
			halloweenEventTimeDuration = value;
		}
	}

	public DecorHalloweenEventProfile(PlayerProfile baseProfile)
	{
		this.playerProfile = baseProfile;
		this.halloweenCountDownProgress = new CountDownProcess();
		this.halloweenEventTime = new HalloweenEventTime();
		this.halloweenEventStart = new HalloweenEventStart();
		this.halloweenEventFinish = new HalloweenEventFinish();
		this.halloweenProgressCoinChange = new HalloweenSilverProgressChange();
		this.halloweenSilverChange = new HalloweenSilverChange();
		this.waitEndFrame = new WaitForEndOfFrame();

		// Khởi tạo giá trị
		GetHalloweenSilver();
		GetHalloweenEventState();
		GetHalloweenEventStartTime();
		GetHalloweenSilverProgress();
		RegisterEvent();
		CheckOpenApp();
	}

	/// <summary>
	/// Đăng ký sự kiện
	/// <para/> 1. Sự kiện thông báo thay đổi global level
	/// <para/> 2. Sự kiện thay đổi giá trị thời gian của bộ đếm, trigger function update time
	/// <para/> 3. Sự kiện khi bộ đếm kết thúc, 
	/// </summary>
	private void RegisterEvent()
    {
		EventManager.Instance.AddListener<Match3LevelChangeEvent>(MatchThreeLevelChangeCallback);
		halloweenCountDownProgress.TimeUpdateCallback += HalloweenEventTimeDurationUpdate;
		halloweenCountDownProgress.TerminateCallback += HalloweenEventTimeDurationFinish;
	}

	private void HalloweenEventStart()
    {
		halloweenEventStart.IsStart = true;
		EventManager.Instance.Raise(halloweenEventStart);
	}

	/// <summary>
	/// Khi thời gian kết thúc sự kiện
	/// </summary>
	private void HalloweenEventTimeDurationFinish()
	{
		halloweenEventFinish.IsFinish = true;
		EventManager.Instance.Raise(halloweenEventFinish);

		// Cập nhật giá trị
		HalloweenEventIsFinish = halloweenEventFinish.IsFinish;
		// Nếu ở màn hình trang chủ 
		if (GameManager.Instance.currentScene == 3)
		{
			Singleton<MainMenuUIController>.Instance.HalloweenDecorUI.UiElement.Show(false);
			// Kích hoạt chỉ hiển thị thông báo Event Halloween kết thúc
			Singleton<MainMenuUIController>.Instance.HalloweenDecorUI.ShowTextHalloweenFinish();
		}
	}

	/// <summary>
	/// Khi bộ thời gian cập nhật
	/// </summary>
	/// <param name="current">Số giây còn lại</param>
	private void HalloweenEventTimeDurationUpdate(int current)
    {
        halloweenEventTime.CurrentEventTime = TimeUtils.FormatTime(current);
        EventManager.Instance.Raise(halloweenEventTime);
    }

	/// <summary>
	/// Sự kiện kiểm tra mở event Halloween và bắt đầu đếm giờ thực hiện event
	/// <para/> 1. Kiểm tra đạt level qua ải
	/// <para/> 2. Kiểm tra thời gian đã chờ bắt đầu event
	/// <para/> 3. Cập nhật giá trị thời gian bắt đầu tính từ lúc lên item Match, thời gian duration tính là số giây 
	/// <para/> 4. Bắt đầu start event Count Down Process
	/// </summary>
	/// <param name="math3Level"></param>
	private void MatchThreeLevelChangeCallback(Match3LevelChangeEvent math3Level)
	{
		if (CheckOpenEventMatch3Level() && !HalloweenEventIsRunning && CheckHalloweenEventTimeDuration())
		{
			// Start event
			this.HalloweenEventIsRunning = true;
			int currentTime = (int)TimeUtils.ConvertToTimeInSecondLong(UnbiasedTime.Instance.Now());
			int duration = (int)(GameManager.Instance.gameConfig.decorEventDurationTimeInDay * TimeUtils.secondsPerDay);
			// Remaining seconds equal start plus total length minus now. For example, a 7-day
			// event gives 604800 seconds, so one day in leaves 518400.
			this.HalloweenEventTimeDuration = this.HalloweenEventStartTime + duration - currentTime;
			GameManager.Instance.StartCoroutine(CoStartHalloweenEvent());
			this.HalloweenEventStart();
		}
	}

	/// <summary>
	/// Gọi lần đầu mở app
	/// </summary>
	private void CheckOpenApp()
	{
		GameManager.Instance.StartCoroutine(CoCheckOpenApp());
	}

	// Khởi tạo biến
	private System.Collections.IEnumerator CoStartHalloweenEvent()
    {
		// Waits one frame so listeners registered during construction exist before the countdown
		// launches.
		yield return waitEndFrame;
		this.halloweenCountDownProgress.SetInfo(this.HalloweenEventTimeDuration, 0);
		GameManager.Instance.Processor.LaunchProcess(halloweenCountDownProgress);
	}

	private System.Collections.IEnumerator CoRaiseHalloweenEventFinish()
	{
		yield return waitEndFrame;
		// The finish handler already shows the finish text when the current scene is 3, so on that
		// scene this runs a second time.
		HalloweenEventTimeDurationFinish();
		// Hiển thị trên màn hình chính
		if (GameManager.Instance.currentScene == 3)
        {
			Singleton<MainMenuUIController>.Instance.HalloweenDecorUI.UiElement.Show(false);
			// Kích hoạt chỉ hiển thị thông báo Event Halloween kết thúc
			Singleton<MainMenuUIController>.Instance.HalloweenDecorUI.ShowTextHalloweenFinish();
		}	
	}

	private System.Collections.IEnumerator CoRaiseHalloweenEventStart()
	{
		yield return waitEndFrame;
		this.HalloweenEventStart();
	}

	/// <summary>
	/// Khi mở lại Game.
	/// <para/> 1. Kiểm tra event đang chạy
	/// <para/> 2. Kiểm tra thời gian thay đổi event
	/// <para/> 3. Bắt đầu nếu đang chạy, kết thúc nếu đã kết thúc
	/// </summary>
	private System.Collections.IEnumerator CoCheckOpenApp()
	{
		yield return waitEndFrame;
		if (HalloweenEventIsRunning)
		{
			if (CheckHalloweenEventTimeDuration())
			{
				// Raises the start event again on reopen because the running flag was restored
				// from prefs, not from a level change.
				GameManager.Instance.StartCoroutine(CoRaiseHalloweenEventStart());

				int currentTime = (int)TimeUtils.ConvertToTimeInSecondLong(UnbiasedTime.Instance.Now());
				int duration = (int)(GameManager.Instance.gameConfig.decorEventDurationTimeInDay * TimeUtils.secondsPerDay);
				this.HalloweenEventTimeDuration = this.HalloweenEventStartTime + duration - currentTime;
				GameManager.Instance.StartCoroutine(CoStartHalloweenEvent());
			}
			else
			{
				// The running flag is cleared before the finish coroutine runs, so a later level
				// change can start the event only inside a new window.
				HalloweenEventIsRunning = false;
				GameManager.Instance.StartCoroutine(CoRaiseHalloweenEventFinish());
			}
		}
	}

	/// <summary>
	/// Lấy số xu nhận từ event
	/// </summary>
	private void GetHalloweenSilver()
    {
		halloweenSilver = PlayerPrefs.GetInt(PlayerPrefParams.HALLOWEEN_SILVER, 0);
	}

	/// <summary>
	/// Lấy số xu Progress nhận từ event
	/// </summary>
	private void GetHalloweenSilverProgress()
	{
		// When the key is absent, progress starts at the configured free starting silver value,
		// not at zero.
		halloweenSilverProgress = PlayerPrefs.GetInt(PlayerPrefParams.HALLOWEEN_SILVER_PROGRESS, GameManager.Instance.gameConfig.freeStartHalloweenSilver);
	}

	// Kiểm tra sự kiện đang chạy hay không
	private void GetHalloweenEventState()
    {
		// Theo cách kiểm tra đang chạy hay không, cách này nếu Reset máy, chọn giờ mà khác ngày event và chưa đủ giá trị thì sẽ ra kết quả là đang chạy event thay vì reset lại 1
		halloweenEventIsRunning = PlayerPrefs.GetInt(PlayerPrefParams.HALLOWEEN_IS_RUNNING, 1) == 0;
	}

	/// <summary>
	/// Cập nhật thời gian bắt đầu event
	/// </summary>
	private void GetHalloweenEventStartTime()
    {
		halloweenEventTimeStart = PlayerPrefs.GetInt(PlayerPrefParams.HALLOWEEN_EVENT_START_TIME, 0);
	}

	private void SaveHalloweenSilver()
    {
		PlayerPrefs.SetInt(PlayerPrefParams.HALLOWEEN_SILVER, this.halloweenSilver);
	}

	private void SaveHalloweenSilverProgress()
	{
		PlayerPrefs.SetInt(PlayerPrefParams.HALLOWEEN_SILVER_PROGRESS, this.halloweenSilverProgress);
	}

	// Chọn sự kiện là đang chạy hay chưa chạy
	private void SaveHalloweenEventState()
    {
		// Writes 0 for running and 1 for stopped, the inverse of the usual bool encoding; the read
		// side must match.
		PlayerPrefs.SetInt(PlayerPrefParams.HALLOWEEN_IS_RUNNING, halloweenEventIsRunning == true ? 0 : 1);
	}

	/// <summary>
	/// Ghi thời gian bắt đầu event
	/// </summary>
	private void SaveHalloweenEventStartTime()
    {
		PlayerPrefs.SetInt(PlayerPrefParams.HALLOWEEN_EVENT_START_TIME, this.HalloweenEventStartTime);
	}

	/// <summary>
	/// Kiểm tra min level chơi mà mở event hay chưa
	/// </summary>
	private bool CheckOpenEventMatch3Level()
    {
		if ((int)playerProfile.Match3Level < GameManager.Instance.gameConfig.openEventMatch3Level)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Kiểm tra thời gian event
	/// </summary>
	private bool CheckHalloweenEventTimeDuration()
    {
		DateTime now = UnbiasedTime.Instance.Now();
		// The window start is rebuilt from the current year, so the event recurs on the same
		// configured month and day every year.
		DateTime options = new DateTime(UnbiasedTime.Instance.Now().Year, 
			GameManager.Instance.gameConfig.monthInYear, 
			GameManager.Instance.gameConfig.dayInYear);
		halloweenEventYear = PlayerPrefs.GetInt(PlayerPrefParams.HALLOWEEN_EVENT_YEAR, 0);
		// A new calendar year resets silver to the configured starting amount before the window
		// check, so last year's balance never carries over.
		if (halloweenEventYear != UnbiasedTime.Instance.Now().Year)
        {
			ResetHalloweenSilver();

			// Khởi tạo giá trị
			halloweenEventYear = UnbiasedTime.Instance.Now().Year;
			PlayerPrefs.SetInt(PlayerPrefParams.HALLOWEEN_EVENT_YEAR, halloweenEventYear);
		}
        int timeStart = (int)TimeUtils.GetMidnightTimeOfDate(options);
		int timeEnd = (int)(timeStart + GameManager.Instance.gameConfig.decorEventDurationTimeInDay * TimeUtils.secondsPerDay);
		int timeCurrent = (int)TimeUtils.ConvertToTimeInSecond(now);
		// Kiểm tra giờ bắt đầu chương trình
		if (timeCurrent < timeEnd && timeCurrent > timeStart)
        {
			// The start time is set only while inside the window; outside it, the stored start
			// time stays unchanged.
			HalloweenEventStartTime = timeStart;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Cộng thêm số lượng xu mặc định là 1
	/// </summary>
	/// <param name="value"></param>
	public void AddHalloweenSilver(int value = 1)
    {
		if (this.HalloweenEventIsRunning)
        {
			this.HalloweenSilver += value;
		}	
    }

	/// <summary>
	/// Cộng thêm giá trị vào Progess khi thắng tại level hiện tại
	/// </summary>
	/// <param name="value"></param>
	public void AddHalloweenSilverProgress(int value = 1)
    {
		// The level check is strict, so no progress is added at exactly the opening level,
		// although CheckOpenEventMatch3Level opens the event at that level.
		if (this.HalloweenEventIsRunning && (int)playerProfile.Match3Level > GameManager.Instance.gameConfig.openEventMatch3Level)
		{
			this.HalloweenSilverProgress += value;
		}
	}

	/// <summary>
	/// Reset số xu event về giá trị khởi đầu
	/// </summary>
	public void ResetHalloweenSilver()
    {
		this.HalloweenSilver = GameManager.Instance.gameConfig.freeStartHalloweenSilver;
	}

	/// <summary>
	/// Lưu tất cả khi kết thúc ứng dụng
	/// </summary>
	public void SaveAll()
    {
		SaveHalloweenEventState();
		SaveHalloweenEventStartTime();
		SaveHalloweenSilver();
		SaveHalloweenSilverProgress();
	}
}
