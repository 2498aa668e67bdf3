/*
 * Plain data for one mail: id, type, long start and end values, text and a single reward pair.
 */
using ValtaRa.Utils;

public class Mail
{
    public string Id;
    public int Type;
    public long startDate;
    public long endDate;
    public string Name;
    public string Description;
    public PairIntLong Rewards;
}
