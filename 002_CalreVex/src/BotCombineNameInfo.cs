/// <summary>
/// Serializable pair of Prefix and Suffix strings for bot names.
/// </summary>
[System.Serializable]
public class BotCombineNameInfo
{
	public string Prefix;
	public string Suffix;
}
