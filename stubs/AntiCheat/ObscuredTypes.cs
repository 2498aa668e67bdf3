// Stand-in for Anti-Cheat Toolkit's obscured value types (CodeStage.AntiCheat.ObscuredTypes): plain values, no memory hiding.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// None of these types can notice their value being changed in memory, since each field holds
    /// the plain value; the toolkit's obscured types report such changes through its
    /// ObscuredCheatingDetector.
    /// </summary>
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>
    {
        private int value;
        private ObscuredInt(int value) { this.value = value; }
        public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
        public static implicit operator int(ObscuredInt value) => value.value;
        public static ObscuredInt operator ++(ObscuredInt x) => new ObscuredInt(x.value + 1);
        public static ObscuredInt operator --(ObscuredInt x) => new ObscuredInt(x.value - 1);
        public bool Equals(ObscuredInt other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredInt o ? Equals(o) : obj is int i && i == value;
        public override int GetHashCode() => value.GetHashCode();
        public int CompareTo(ObscuredInt other) => value.CompareTo(other.value);
        public override string ToString() => value.ToString();
        public string ToString(string format) => value.ToString(format);
    }

    [Serializable]
    public struct ObscuredLong : IEquatable<ObscuredLong>, IComparable<ObscuredLong>
    {
        private long value;
        private ObscuredLong(long value) { this.value = value; }
        public static implicit operator ObscuredLong(long value) => new ObscuredLong(value);
        public static implicit operator long(ObscuredLong value) => value.value;
        public static ObscuredLong operator ++(ObscuredLong x) => new ObscuredLong(x.value + 1);
        public static ObscuredLong operator --(ObscuredLong x) => new ObscuredLong(x.value - 1);
        public bool Equals(ObscuredLong other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredLong o ? Equals(o) : obj is long l && l == value;
        public override int GetHashCode() => value.GetHashCode();
        public int CompareTo(ObscuredLong other) => value.CompareTo(other.value);
        public override string ToString() => value.ToString();
        public string ToString(string format) => value.ToString(format);
    }

    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>
    {
        private float value;
        private ObscuredFloat(float value) { this.value = value; }
        public static implicit operator ObscuredFloat(float value) => new ObscuredFloat(value);
        public static implicit operator float(ObscuredFloat value) => value.value;
        public bool Equals(ObscuredFloat other) => value.Equals(other.value);
        public override bool Equals(object obj) => obj is ObscuredFloat o ? Equals(o) : obj is float f && f.Equals(value);
        public override int GetHashCode() => value.GetHashCode();
        public int CompareTo(ObscuredFloat other) => value.CompareTo(other.value);
        public override string ToString() => value.ToString();
        public string ToString(string format) => value.ToString(format);
    }

    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private bool value;
        private ObscuredBool(bool value) { this.value = value; }
        public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
        public static implicit operator bool(ObscuredBool value) => value.value;
        public bool Equals(ObscuredBool other) => value == other.value;
        public override bool Equals(object obj) => obj is ObscuredBool o ? Equals(o) : obj is bool b && b == value;
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value.ToString();
    }

    [Serializable]
    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        private readonly string value;
        private ObscuredString(string value) { this.value = value; }
        public static implicit operator ObscuredString(string value) => value == null ? null : new ObscuredString(value);
        public static implicit operator string(ObscuredString value) => value?.value;
        public static bool operator ==(ObscuredString a, ObscuredString b) => (string)a == (string)b;
        public static bool operator !=(ObscuredString a, ObscuredString b) => (string)a != (string)b;
        public bool Equals(ObscuredString other) => other is not null && value == other.value;
        public override bool Equals(object obj) => obj is ObscuredString o ? Equals(o) : obj is string s && s == value;
        public override int GetHashCode() => value.GetHashCode();
        public override string ToString() => value;
    }
}
