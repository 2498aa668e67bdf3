using BellaVio.Unity3DLibs.Crypto;
using ValtaRa.Utils;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

public class MailBoxProfile
{
	private PlayerProfile baseProfile;
	/// <summary>
	/// Dữ liệu thư files
	/// </summary>
	private List<Mail> mailBoxData;

	private string filePath;

	private MailBoxEvent mailEvent;

	public List<Mail> MailBoxData { get => mailBoxData; set => mailBoxData = value; }

	public MailBoxProfile(PlayerProfile playerProfile)
	{
		baseProfile = playerProfile;
		mailEvent = new MailBoxEvent();

		LoadMailData();
	}

	/// <summary>
	/// Load data mail from file;
	/// </summary>
	private void LoadMailData()
	{
		string folderPath = Application.persistentDataPath + "/db";
		// The packaged file is copied to the persistent path only when no saved copy exists yet.
		if (!File.Exists(folderPath))
		{
			if (Application.platform == RuntimePlatform.Android)
			{
				WWW loadDB = new WWW(Path.Combine(Application.streamingAssetsPath
					, GameManager.Instance.gameConfig.MailDataProjectFilePath));
				// Busy-waits on the main thread until the streaming asset copy finishes, because
				// Android streaming assets are inside the package and cannot be read with File.
				while (!loadDB.isDone) { }
				File.WriteAllBytes(folderPath, loadDB.bytes);
			}
			else
			{
				string sourcePath = Path.Combine(Application.streamingAssetsPath
					, GameManager.Instance.gameConfig.MailDataProjectFilePath);
				if (File.Exists(sourcePath))
					File.Copy(sourcePath, folderPath);
			}
		}
		filePath = folderPath;
		mailBoxData = new List<Mail>();

		if (File.Exists(filePath))
		{
			string content = File.ReadAllText(filePath, Encoding.UTF8);
			string json = Crypter.Decrypt(content, string.Empty);

			if (!string.IsNullOrEmpty(json))
			{
				List<Mail> mails = JsonConvert.DeserializeObject<List<Mail>>(json);
				long currentTime = TimeUtils.ConvertToTimeInSecondLong(UnbiasedTime.Instance.Now());
				for (int i = 0; i < mails.Count; i++)
				{
					switch(mails[i].Type)
                    {
						// Event and system mail are dropped once endDate is in the past; every
						// other type is kept regardless of dates.
						case (byte)CalreVex.MailBoxType.Event:
						case (byte)CalreVex.MailBoxType.System:
							if (mails[i].endDate > currentTime)
								mailBoxData.Add(mails[i]);
							break;
						default:
							mailBoxData.Add(mails[i]);
							break;
                    }
				}

				// Sorts ascending by start date. Life and power-up mail use start date 0, so they
				// sort first.
				mailBoxData = mailBoxData.OrderBy(x => x.startDate).ToList();
				mails = null;
			}
		}
	}

	/// <summary>
	/// Save all data mail
	/// </summary>
	public void SaveAllMailData()
	{
		string filePathToWrite = filePath;
		string originalData = JsonConvert.SerializeObject(MailBoxData, Formatting.Indented);
		string encryptData = Crypter.Encrypt(originalData, string.Empty);
		File.WriteAllText(filePathToWrite, encryptData, Encoding.UTF8);
	}

	/// <summary>
	/// Thêm thư Thổi bi, tên booster được truyền vào
	/// </summary>
	/// <param name="poweUpType">Loại booster thổi bi</param>
	/// <param name="infinityName">Tên booster sẽ hiển thị</param>
	/// <param name="AffectedTimeInHours">Thời gian hiệu lực tính bằng giờ</param>
	public void AddMailPowerUp(CalreVex.PoweUpTypeEvent poweUpType, string infinityName, int AffectedTimeInHours)
	{
		PairIntLong reward = new PairIntLong();
		reward.Key = (byte)poweUpType;
		reward.Value = 0;
		// The hour count travels in the description field as text.
		AddMailBox(CalreVex.MailBoxType.PowerUp, infinityName, AffectedTimeInHours.ToString(), reward, 0, 0);
	}

	/// <summary>
	/// Thêm thư tặng mạng từ bạn bè
	/// </summary>
	/// <param name="friendName">Tên người gửi</param>
	public void AddMailLife(string friendName)
	{
		PairIntLong reward = new PairIntLong();
		reward.Key = (byte)CalreVex.RewardType.Life; 
		reward.Value = 1;
		AddMailBox(CalreVex.MailBoxType.Life, "T_M_N_1", friendName, reward, 0, 0);
	}

	/// <summary>
	/// Thêm thư event
	/// </summary>
	public void AddMailEvent(string name, string description, DateTime startDate, DateTime enddate)
	{
		PairIntLong reward = new PairIntLong();
		reward.Key = (byte)CalreVex.MailBoxType.Event;
		reward.Value = 0;
		long currentTimeInMiliUnixEpoch = TimeUtils.ConvertToTimeInSecondLong(startDate);
		long enddateTimeInMiliUnixEpoch = TimeUtils.ConvertToTimeInSecondLong(enddate);
		AddMailBox(CalreVex.MailBoxType.Event, name, description, reward, currentTimeInMiliUnixEpoch, enddateTimeInMiliUnixEpoch);
	}

	/// <summary>
	/// Thêm thư System
	/// </summary>
	public void AddMailSystem(string name, string description, DateTime startDate)
	{
		PairIntLong reward = new PairIntLong();
		reward.Key = (byte)CalreVex.MailBoxType.System;
		reward.Value = 0;
		long currentTimeInMiliUnixEpoch = TimeUtils.ConvertToTimeInSecondLong(startDate);
		// System mail expires one week after its start date.
		long enddateTimeInMiliUnixEpoch = currentTimeInMiliUnixEpoch + TimeUtils.secondPerWeek;
		AddMailBox(CalreVex.MailBoxType.System, name, description, reward, currentTimeInMiliUnixEpoch, enddateTimeInMiliUnixEpoch);
	}

	/// <summary>
	/// Thêm một thư
	/// </summary>
	/// <param name="mailType">Loại thư</param>
	/// <param name="reward">Phần thưởng</param>
	private void AddMailBox(CalreVex.MailBoxType mailType, string name, string description, PairIntLong reward, long startDate, long endDate)
	{
		Mail mailBox = new Mail();
		mailBox.Id = Guid.NewGuid().ToString();
		mailBox.Type = (byte)mailType;
		mailBox.Name = name;
		mailBox.Description = description;
		mailBox.startDate = startDate;
		mailBox.endDate = endDate;

		mailBox.Rewards = reward;
		
		MailBoxData.Add(mailBox);
		mailEvent.isReloadData = true;
		EventManager.Instance.Raise(mailEvent);
	}

	/// <summary>
	/// Xóa một thư
	/// </summary>
	public void DeleteMailBox(string id)
	{
		Mail mail = MailBoxData.FirstOrDefault(x => x.Id == id);
		// Removing a null result for an unknown id is a no-op on the list, but the reload event is
		// still raised.
		MailBoxData.Remove(mail);
		mailEvent.isReloadData = true;
		EventManager.Instance.Raise(mailEvent);
	}

	/// <summary>
	/// Cập nhật thời gian đã đọc
	/// </summary>
	public void UpdateMail(string id)
	{
		Mail mail = MailBoxData.FirstOrDefault(x => x.Id == id);
		// Once read, the expiry becomes start date plus TimeReadMail days, for example a start
		// date plus 3 days at 86400 seconds each. A missing id leaves mail null and throws here.
		mail.endDate = mail.startDate + TimeUtils.secondsPerDay * GameManager.Instance.gameConfig.TimeReadMail;
		mailEvent.isReloadData = true;
		EventManager.Instance.Raise(mailEvent);
	}
}
