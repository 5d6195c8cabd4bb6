// Stand-in for the Anti-Cheat Toolkit's obscured types (not the plug-in): an int and a bool kept XOR-masked in memory, and prefs kept masked in PlayerPrefs.
using System;
using System.Globalization;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    // The value is kept XOR-ed with a key picked per value; default (key 0, masked 0) reads 0.
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        int key;
        int masked;

        ObscuredInt(int value) {
            key = System.Random.Shared.Next(1, int.MaxValue);
            masked = value ^ key;
        }

        int Value { get { return masked ^ key; } }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }

        public static implicit operator int(ObscuredInt value) { return value.Value; }

        public bool Equals(ObscuredInt other) { return Value == other.Value; }

        public override bool Equals(object obj) { return obj is ObscuredInt other && Equals(other); }

        public override int GetHashCode() { return Value.GetHashCode(); }

        public override string ToString() { return Value.ToString(); }
    }

    // The value is kept XOR-ed with a key picked per value; default (key 0, masked 0) reads false.
    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        byte key;
        byte masked;

        ObscuredBool(bool value) {
            key = (byte)System.Random.Shared.Next(1, 256);
            masked = (byte)((value ? 1 : 0) ^ key);
        }

        bool Value { get { return (masked ^ key) != 0; } }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }

        public static implicit operator bool(ObscuredBool value) { return value.Value; }

        public bool Equals(ObscuredBool other) { return Value == other.Value; }

        public override bool Equals(object obj) { return obj is ObscuredBool other && Equals(other); }

        public override int GetHashCode() { return Value.GetHashCode(); }

        public override string ToString() { return Value.ToString(); }
    }

    // Ints and longs are stored in PlayerPrefs under the same key, as a string of the value XOR-ed
    // with a fixed mask; a missing or unreadable entry gives the default.
    public static class ObscuredPrefs
    {
        const long Mask = 0x5A3C96E1L;

        public static int GetInt(string key, int defaultValue) {
            long value = GetLong(key, defaultValue);
            return value < int.MinValue || value > int.MaxValue ? defaultValue : (int)value;
        }

        public static void SetInt(string key, int value) { SetLong(key, value); }

        public static long GetLong(string key, long defaultValue) {
            if (!PlayerPrefs.HasKey(key)) {
                return defaultValue;
            }
            long stored;
            if (!long.TryParse(PlayerPrefs.GetString(key, string.Empty), NumberStyles.Integer, CultureInfo.InvariantCulture, out stored)) {
                return defaultValue;
            }
            return stored ^ Mask;
        }

        public static void SetLong(string key, long value) {
            PlayerPrefs.SetString(key, (value ^ Mask).ToString(CultureInfo.InvariantCulture));
        }
    }
}
