using System;

/// <summary>
/// Global so that `Utils.Pair` resolves beside the ValtaRa.Utils namespace.
/// </summary>
public static class Utils
{
    [Serializable]
    public class Pair<T1, T2>
    {
        public T1 Key;
        public T2 Value;
    }
}
