/// <summary>
/// Serializable record holding a single whole bot name string.
/// </summary>
[System.Serializable]
public class BotFixNameInfo
{
	public string BotName;		
}
