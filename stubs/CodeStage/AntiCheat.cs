// Replacement for the anti-cheat toolkit's obscured types and prefs: values are kept XOR-masked with a
// random key in memory; ObscuredPrefs stores masked keys and values through PlayerPrefs. The time
// server is replaced by this machine's UTC clock (a test can make it fail).
using System;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	internal static class Mask
	{
		static readonly System.Random keys = new System.Random();
		internal static int NewKey() => keys.Next(1, int.MaxValue);
		internal static long NewLongKey() => ((long)keys.Next() << 32) | (uint)keys.Next();
		internal static string Apply(string value, int key)
		{
			if (value == null) return null;
			var chars = value.ToCharArray();
			for (int i = 0; i < chars.Length; i++) chars[i] = (char)(chars[i] ^ ((key >> (i % 3 * 8)) & 0xFF));
			return new string(chars);
		}
	}

	public struct ObscuredInt : IEquatable<ObscuredInt>
	{
		readonly int key, hidden;
		ObscuredInt(int value) { key = Mask.NewKey(); hidden = value ^ key; }
		int Value => hidden ^ key;
		public static implicit operator ObscuredInt(int value) => new ObscuredInt(value);
		public static implicit operator int(ObscuredInt value) => value.Value;
		public static ObscuredInt operator ++(ObscuredInt value) => new ObscuredInt(value.Value + 1);
		public static ObscuredInt operator --(ObscuredInt value) => new ObscuredInt(value.Value - 1);
		public bool Equals(ObscuredInt other) => Value == other.Value;
		public override bool Equals(object obj) => obj is ObscuredInt o && Equals(o);
		public override int GetHashCode() => Value.GetHashCode();
		public override string ToString() => Value.ToString();
		public string ToString(string format) => Value.ToString(format);
	}

	public struct ObscuredBool : IEquatable<ObscuredBool>
	{
		readonly int key, hidden;
		ObscuredBool(bool value) { key = Mask.NewKey(); hidden = (value ? 1 : 0) ^ key; }
		bool Value => key == 0 ? false : (hidden ^ key) != 0;
		public static implicit operator ObscuredBool(bool value) => new ObscuredBool(value);
		public static implicit operator bool(ObscuredBool value) => value.Value;
		public bool Equals(ObscuredBool other) => Value == other.Value;
		public override bool Equals(object obj) => obj is ObscuredBool o && Equals(o);
		public override int GetHashCode() => Value.GetHashCode();
		public override string ToString() => Value.ToString();
	}

	public struct ObscuredDouble : IEquatable<ObscuredDouble>
	{
		readonly long key, hidden;
		ObscuredDouble(double value) { key = Mask.NewLongKey(); hidden = BitConverter.DoubleToInt64Bits(value) ^ key; }
		double Value => BitConverter.Int64BitsToDouble(hidden ^ key);
		public static implicit operator ObscuredDouble(double value) => new ObscuredDouble(value);
		public static implicit operator double(ObscuredDouble value) => value.Value;
		public bool Equals(ObscuredDouble other) => Value.Equals(other.Value);
		public override bool Equals(object obj) => obj is ObscuredDouble o && Equals(o);
		public override int GetHashCode() => Value.GetHashCode();
		public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
	}

	public sealed class ObscuredString
	{
		readonly int key;
		readonly string hidden;
		ObscuredString(string value) { key = Mask.NewKey(); hidden = Mask.Apply(value, key); }
		public static implicit operator ObscuredString(string value) => value == null ? null : new ObscuredString(value);
		public static implicit operator string(ObscuredString value) => value == null ? null : Mask.Apply(value.hidden, value.key);
		public override bool Equals(object obj) => obj is ObscuredString o && (string)o == (string)this;
		public override int GetHashCode() => ((string)this).GetHashCode();
		public override string ToString() => this;
	}

	/// <summary>Prefs kept masked in PlayerPrefs: the key and the typed value are stored XOR-masked, base64.</summary>
	public static class ObscuredPrefs
	{
		const int cryptoKey = 0x5A3C17;

		static string Encode(string plain) => Convert.ToBase64String(Encoding.UTF8.GetBytes(Mask.Apply(plain, cryptoKey)));
		static string Decode(string stored) => Mask.Apply(Encoding.UTF8.GetString(Convert.FromBase64String(stored)), cryptoKey);

		static void Set(string key, string type, string value) => PlayerPrefs.SetString(Encode(key), Encode(type + ":" + value));
		static string Get(string key, string type)
		{
			string prefKey = Encode(key);
			if (!PlayerPrefs.HasKey(prefKey)) return null;
			string plain = Decode(PlayerPrefs.GetString(prefKey));
			return plain.StartsWith(type + ":", StringComparison.Ordinal) ? plain.Substring(type.Length + 1) : null;
		}

		public static bool HasKey(string key) => PlayerPrefs.HasKey(Encode(key));
		public static void DeleteAll() => PlayerPrefs.DeleteAll();

		public static void SetInt(string key, int value) => Set(key, "i", value.ToString(CultureInfo.InvariantCulture));
		public static int GetInt(string key, int defaultValue = 0) =>
			Get(key, "i") is string s ? int.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
		public static void SetString(string key, string value) => Set(key, "s", value ?? "");
		public static string GetString(string key, string defaultValue = "") => Get(key, "s") ?? defaultValue;
		public static void SetBool(string key, bool value) => Set(key, "b", value ? "1" : "0");
		public static bool GetBool(string key, bool defaultValue = false) => Get(key, "b") is string s ? s == "1" : defaultValue;
		public static void SetDouble(string key, double value) => Set(key, "d", value.ToString("R", CultureInfo.InvariantCulture));
		public static double GetDouble(string key, double defaultValue = 0) =>
			Get(key, "d") is string s ? double.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
	}
}

namespace CodeStage.AntiCheat.Detectors
{
	public static class TimeCheatingDetector
	{
		/// <summary>Stand-in switch for tests: the time server does not answer.</summary>
		public static bool failing;

		/// <summary>This machine's UTC time in milliseconds since 1970, or -1 when the server fails.</summary>
		public static double GetOnlineTime(string server) =>
			failing ? -1 : (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
	}
}
