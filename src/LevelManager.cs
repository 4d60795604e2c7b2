/*
 * Parses the level packages from a JSON text asset on the first read of Packages and numbers them:
 * each package gets its array index, and each level gets its package's index and its own index
 * within that package, starting again from 0 in each package. Those indices build the PlayerPrefs
 * keys for a package's reward flag and a level's star count. Reordering packages or levels in the
 * JSON therefore moves saved progress onto other entries. InventoryData pairs a teeth count with a
 * possession count for a level's items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

/// <summary>
/// The level packages, read once from Resources/Levels.json; progress is kept in PlayerPrefs.
/// </summary>
public static class LevelManager
{
    [System.Serializable]
    private class Data
    {
        public PackageData[] packages;
    }

    private static ReadOnlyCollection<PackageData> _packages;

    public static ReadOnlyCollection<PackageData> Packages
    {
        get
        {
            if (_packages == null)
            {
                PackageData[] packages = JsonUtility.FromJson<Data>(Resources.Load<TextAsset>("Levels").text).packages;
                for (int i = 0; i < packages.Length; i++)
                {
                    packages[i].Index = i;
                    for (int j = 0; j < packages[i].Levels.Count; j++)
                    {
                        packages[i].Levels[j].PackageIndex = i;
                        packages[i].Levels[j].Index = j;
                    }
                }
                _packages = System.Array.AsReadOnly(packages);
            }
            return _packages;
        }
    }
}

[System.Serializable]
public class PackageData
{
    [SerializeField]
    string _name;

    [SerializeField]
    LevelData[] _levels;

    public int Index { get; set; }

    public string Name { get { return _name; } }

    public IList<LevelData> Levels { get { return _levels; } }

    public bool HasReceivedReward
    {
        // GetInt gives 0 for a missing key, so a package reads as not rewarded until the setter
        // stores 1; the package at index 2 uses the key PackageData.HasReceivedReward.2.
        get { return PlayerPrefs.GetInt("PackageData.HasReceivedReward." + Index) == 1; }
        set { PlayerPrefs.SetInt("PackageData.HasReceivedReward." + Index, value ? 1 : 0); }
    }
}

/// <summary>
/// One puzzle: the teeth count each axis needs, in order from the motor, the gears in the inventory and
/// the flexible gears that fit any axis.
/// </summary>
[System.Serializable]
public class LevelData
{
    [SerializeField]
    int[] _axes;

    [SerializeField]
    InventoryData[] _items;

    [SerializeField]
    int _flexibleCount;

    public int PackageIndex { get; set; }

    public int Index { get; set; }

    public IList<int> Axes { get { return _axes; } }

    public IList<InventoryData> Items { get { return _items; } }

    public int FlexibleCount { get { return _flexibleCount; } }

    public int StarCount
    {
        // Package 1, level 4 uses the key LevelData.StarCount.1.4; a level never saved reads 0
        // stars. Neither accessor calls PlayerPrefs.Save.
        get { return PlayerPrefs.GetInt(string.Format("LevelData.StarCount.{0}.{1}", PackageIndex, Index)); }
        set { PlayerPrefs.SetInt(string.Format("LevelData.StarCount.{0}.{1}", PackageIndex, Index), value); }
    }
}

[System.Serializable]
public class InventoryData
{
    [SerializeField]
    int _teethCount;

    [SerializeField]
    int _possessionCount;

    public int TeethCount { get { return _teethCount; } }

    public int PossessionCount { get { return _possessionCount; } }
}
