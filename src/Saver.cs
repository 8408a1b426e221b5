using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The game's saved state, kept in PlayerPrefs. A flag is kept as 1 or 0, a date as its round-trip
/// text.
/// </summary>
public static class Saver
{
	public static int GetInt(string Key) => PlayerPrefs.GetInt(Key);
	public static bool GetBoolean(string Key) => PlayerPrefs.GetInt(Key) == 1;
	public static string Get(string Key) => PlayerPrefs.GetString(Key);

	/// <summary>A date never set reads as DateTime.MinValue, which lies in the past.</summary>
	public static DateTime GetDate(string Key) =>
		DateTime.TryParse(PlayerPrefs.GetString(Key), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var Date) ? Date : DateTime.MinValue;

	public static void Set(string Key, int Value) => PlayerPrefs.SetInt(Key, Value);
	public static void Set(string Key, bool Value) => PlayerPrefs.SetInt(Key, Value ? 1 : 0);
	public static void Set(string Key, string Value) => PlayerPrefs.SetString(Key, Value);
	public static void Save() => PlayerPrefs.Save();
}
