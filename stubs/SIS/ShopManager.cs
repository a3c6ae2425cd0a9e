// Stand-in for the store plug-in's shop, a paid add-on that can't be had: the one open shop and its items.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace SIS
{
    public class ShopManager : MonoBehaviour
    {
        public static event Action<string> itemSelectedEvent;
        public static event Action<string> itemDeselectedEvent;

        private static ShopManager instance;

        // Where the shop shows its messages.
        public Text message = new Text();

        private Dictionary<string, IAPItem> items = new Dictionary<string, IAPItem>();
        private string selected;

        // Opens the shop with its items, as loading the shop scene does.
        public ShopManager(params IAPItem[] items)
        {
            foreach (IAPItem item in items)
                this.items[item.productId] = item;
            instance = this;
        }

        // Null while no shop is open.
        public static ShopManager GetInstance()
        {
            return instance;
        }

        // Null for an id the shop doesn't hold.
        public static IAPItem GetIAPItem(string id)
        {
            return instance.items.GetValueOrDefault(id);
        }

        // Unlocks each locked item whose player-data key is now above 0.
        public static void UnlockItems()
        {
            foreach (IAPItem item in instance.items.Values)
            {
                if (item.lockKey != null && DBManager.GetPlayerData(item.lockKey) > 0)
                    item.lockKey = null;
            }
        }

        public static void ShowMessage(string text)
        {
            instance.message.text = text;
            Debug.Log(text);
        }

        // Selects an item as the player does in the shop.
        public static void SelectItem(string id)
        {
            if (instance.selected != null)
                itemDeselectedEvent?.Invoke(instance.selected);
            instance.selected = id;
            itemSelectedEvent?.Invoke(id);
        }
    }
}
