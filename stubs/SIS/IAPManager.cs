// Stand-in for the store plug-in's billing, which reaches no app store: virtual items are paid in coins,
// and a real-money item answers unpaid unless a test's own call says the store charged it.
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Tests")]

namespace SIS
{
    public static class IAPManager
    {
        public static bool isDebug;
        // Set by tests alone: the store charged a real-money purchase.
        internal static bool storeCharged;

        public static event Action<string> inventoryRequestFailedEvent;
        public static event Action<string> purchaseSucceededEvent;
        public static event Action<string> purchaseFailedEvent;

        // No store is reachable, so the request fails.
        public static void RequestInventory()
        {
            inventoryRequestFailedEvent?.Invoke("Inventory request failed: no store is reachable.");
        }

        public static void PurchaseProduct(string id)
        {
            IAPItem item = ShopManager.GetInstance() ? ShopManager.GetIAPItem(id) : null;
            if (item == null || item.lockKey != null)
                purchaseFailedEvent?.Invoke("Purchase failed: " + id + " can't be bought in this shop.");
            else if (item.type == IAPType.consumableVirtual || item.type == IAPType.nonConsumableVirtual)
            {
                if (DBManager.GetFunds("coins") < item.price)
                    purchaseFailedEvent?.Invoke("Purchase failed: not enough coins for " + id + ".");
                else
                {
                    DBManager.IncreaseFunds("coins", -item.price);
                    purchaseSucceededEvent?.Invoke(id);
                }
            }
            else if (storeCharged)
                purchaseSucceededEvent?.Invoke(id);
            else
                purchaseFailedEvent?.Invoke("Purchase failed: the store did not charge for " + id + ".");
        }

        public static void RestoreTransactions()
        {
            purchaseSucceededEvent?.Invoke("restore");
        }
    }
}
