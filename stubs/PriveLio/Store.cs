// Stand-in for the app store's billing in the maker's SDK (PriveLio.Store): it answers unpaid.
using System;
using System.Linq;
using UnityEngine;

namespace PriveLio.Store
{
    [Serializable]
    public class ShopItem
    {
        public string id;
        public bool consumable;

        public string GetPriceID() { return id; }
    }

    public class UncleBill : MonoBehaviour
    {
        [Serializable]
        private class ShopItems
        {
            public ShopItem[] items;
        }

        /// <summary>Billing answers unpaid unless a test's own call sets this.</summary>
        public static bool ApprovesPurchases { get; set; }

        private ShopItem[] items;

        /// <summary>The item of that id from Resources/ShopItems.json, or null.</summary>
        public ShopItem GetShopItemByID(string id)
        {
            if (items == null)
                items = JsonUtility.FromJson<ShopItems>(Resources.Load<TextAsset>("ShopItems").text).items;
            return items.FirstOrDefault(i => i.id == id);
        }

        public static void AskForBuy(string priceId, bool consumable, Action<bool> done)
        {
            if (ApprovesPurchases && !consumable)
                PlayerPrefs.SetString("UncleBill.owned", PlayerPrefs.GetString("UncleBill.owned") + priceId + ",");
            done(ApprovesPurchases);
        }

        /// <summary>The non-consumable items bought and approved.</summary>
        public static void RestoreAllPurchases(Action<string[]> done)
        {
            done(PlayerPrefs.GetString("UncleBill.owned").Split(',', StringSplitOptions.RemoveEmptyEntries));
        }

        public static void OpenStore() { Application.OpenURL("market://details?id=gears"); }
    }
}
