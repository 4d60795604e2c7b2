/*
 * Loads the theme and lamp-set lists from a JSON text asset in Resources on first use, and finds
 * gears by teeth count within the theme that GameData.Theme selects. Both public properties call
 * Load first, which parses the asset only while _themeInfos is null, so the first read of either
 * fills both collections. GetGearInfo(int) finds the ThemeInfo whose Type equals GameData.Theme
 * and passes its gears to the list overload; either step gives null when nothing matches.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// The themes and lamp sets, read once from Resources/GameSetting.json.
/// </summary>
public static class GameSetting
{
    [System.Serializable]
    private class Data
    {
        public ThemeInfo[] themeInfos;
        public LampSet[] lampSets;
    }

    private static ReadOnlyCollection<ThemeInfo> _themeInfos;
    private static ReadOnlyCollection<LampSet> _lampSets;

    private static void Load()
    {
        if (_themeInfos != null)
            return;

        // JsonUtility fills only public or serialized fields of Data, so the asset's keys must be
        // themeInfos and lampSets.
        Data data = JsonUtility.FromJson<Data>(Resources.Load<TextAsset>("GameSetting").text);
        _themeInfos = System.Array.AsReadOnly(data.themeInfos);
        _lampSets = System.Array.AsReadOnly(data.lampSets);
    }

    public static ReadOnlyCollection<ThemeInfo> ThemeInfos { get { Load(); return _themeInfos; } }

    public static ReadOnlyCollection<LampSet> LampSets { get { Load(); return _lampSets; } }

    /// <summary>
    /// The gear of that teeth count in the current theme.
    /// </summary>
    public static GearInfo GetGearInfo(int teethCount)
    {
        for (int i = 0; i < ThemeInfos.Count; i++)
        {
            if (ThemeInfos[i].Type == GameData.Theme)
                return GetGearInfo(ThemeInfos[i].GearInfos, teethCount);
        }
        return null;
    }

    public static GearInfo GetGearInfo(IList<GearInfo> gearInfos, int teethCount)
    {
        for (int i = 0; i < gearInfos.Count; i++)
        {
            // If a list holds two gears with the same teeth count, the first one wins.
            if (gearInfos[i].TeethCount == teethCount)
                return gearInfos[i];
        }
        return null;
    }
}
