/*
 * Keeps the player's settings and counters in PlayerPrefs, each property with its own key. An
 * unset int reads 0 and an unset flag reads false, except SnapEnabled, which starts true. Dates
 * are stored as tick counts in strings. Save calls PlayerPrefs.Save to write everything out.
 */
using System;
using UnityEngine;

/// <summary>
/// The player's settings and counters, kept in PlayerPrefs.
/// </summary>
public static class GameData
{
    public static ThemeInfo.TYPE Theme
    {
        // An unset theme reads 0, the enum's zero value.
        get { return (ThemeInfo.TYPE)PlayerPrefs.GetInt("GameData.Theme"); }
        set { PlayerPrefs.SetInt("GameData.Theme", (int)value); }
    }

    public static int GetThemeRewardCount(ThemeInfo.TYPE type)
    {
        // Each theme has its own key, built from the enum member's name.
        return PlayerPrefs.GetInt("GameData.ThemeRewardCount." + type);
    }

    public static void SetThemeRewardCount(ThemeInfo.TYPE type, int count)
    {
        PlayerPrefs.SetInt("GameData.ThemeRewardCount." + type, count);
    }

    public static int VideoCountOfTurnOffAD
    {
        get { return PlayerPrefs.GetInt("GameData.VideoCountOfTurnOffAD"); }
        set { PlayerPrefs.SetInt("GameData.VideoCountOfTurnOffAD", value); }
    }

    public static DateTime TurnOffADTime
    {
        get { return GetTime("GameData.TurnOffADTime"); }
        set { SetTime("GameData.TurnOffADTime", value); }
    }

    /// <summary>
    /// Ads stay off for one day from TurnOffADTime.
    /// </summary>
    public static bool IsTurnOffAD
    {
        // An unset time reads as year one, so ads count as on; once it is set to now, ads stay off
        // for the next 24 hours.
        get { return DateTime.Now.Subtract(TurnOffADTime).TotalDays < 1; }
    }

    /// <summary>
    /// Kept with its date, so a new day reads 0.
    /// </summary>
    public static int GiftCountInToday
    {
        // Each set also writes today's date, so after midnight the getter reads 0 until the count
        // is set again.
        get { return GetTime("GameData.GiftDate") == DateTime.Today ? PlayerPrefs.GetInt("GameData.GiftCountInToday") : 0; }
        set
        {
            SetTime("GameData.GiftDate", DateTime.Today);
            PlayerPrefs.SetInt("GameData.GiftCountInToday", value);
        }
    }

    public static bool WasRated
    {
        get { return PlayerPrefs.GetInt("GameData.WasRated") == 1; }
        set { PlayerPrefs.SetInt("GameData.WasRated", value ? 1 : 0); }
    }

    public static bool HasOpendRate
    {
        get { return PlayerPrefs.GetInt("GameData.HasOpendRate") == 1; }
        set { PlayerPrefs.SetInt("GameData.HasOpendRate", value ? 1 : 0); }
    }

    public static bool SnapEnabled
    {
        get { return PlayerPrefs.GetInt("GameData.SnapEnabled", 1) == 1; }
        set { PlayerPrefs.SetInt("GameData.SnapEnabled", value ? 1 : 0); }
    }

    public static DateTime LastRewardTime
    {
        get { return GetTime("GameData.LastRewardTime"); }
        set { SetTime("GameData.LastRewardTime", value); }
    }

    public static void Save()
    {
        PlayerPrefs.Save();
    }

    private static DateTime GetTime(string key)
    {
        // A missing key parses "0", which gives DateTime.MinValue.
        return new DateTime(long.Parse(PlayerPrefs.GetString(key, "0")));
    }

    private static void SetTime(string key, DateTime value)
    {
        PlayerPrefs.SetString(key, value.Ticks.ToString());
    }
}
