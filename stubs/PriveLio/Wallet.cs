// Replacement for the maker's SDK wallet (PriveLio.Wallet): item counts kept in PlayerPrefs.
using UnityEngine;

namespace PriveLio
{
    public static class Wallet
    {
        public static int GetItemCount(string id) { return PlayerPrefs.GetInt("Wallet." + id); }

        public static void Gain(string id, int count) { Gain(id, count, null); }

        public static void Gain(string id, int count, string from) { PlayerPrefs.SetInt("Wallet." + id, GetItemCount(id) + count); }

        /// <summary>Refuses, and returns false, when it would go below zero.</summary>
        public static bool Use(string id, int count, string from)
        {
            if (GetItemCount(id) < count)
                return false;
            PlayerPrefs.SetInt("Wallet." + id, GetItemCount(id) - count);
            return true;
        }

        public static void Save() { PlayerPrefs.Save(); }
    }
}
