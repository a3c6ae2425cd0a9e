// Stand-in for the store plug-in's shop item, a paid add-on that can't be had, written from how the listener calls it.
namespace SIS
{
    public enum IAPType
    {
        consumable,
        nonConsumable,
        subscription,
        consumableVirtual,
        nonConsumableVirtual
    }

    public class IAPItem
    {
        public string productId;
        public IAPType type;
        // The price in coins of a virtual item.
        public int price;
        // The player-data key that unlocks the item; null when it is not locked.
        public string lockKey;
        public bool purchased;

        public IAPItem(string productId, IAPType type, int price = 0, string lockKey = null)
        {
            this.productId = productId;
            this.type = type;
            this.price = price;
            this.lockKey = lockKey;
        }

        public void Purchased(bool state)
        {
            purchased = state;
        }
    }
}
