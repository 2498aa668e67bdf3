using System;

namespace ValtaRa.Utils
{
    /// <summary>
    /// A serializable int key with a long value (reward type and amount, mail kind and count ...).
    /// </summary>
    [Serializable]
    public class PairIntLong
    {
        public int Key;
        public long Value;
    }
}
