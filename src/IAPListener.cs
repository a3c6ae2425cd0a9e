/*
 * Applies the game-side effects of store events. It subscribes to purchase, inventory and
 * shop-selection events, and turns a successful purchase's product id into changes to values saved
 * with ES2 and, for some products, to DBManager data. HandleSuccessfulPurchase first marks
 * non-consumable and subscription items as purchased. A single switch on the id then adds Gear,
 * sets the ads flag, unlocks a tank, or applies a weapon upgrade through UpgradeControl to a
 * per-weapon counter. User feedback goes through ShowMessage and the failure handlers, which all
 * need a ShopManager instance, and Init must run first because nothing else subscribes the
 * handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;

namespace SIS
{
    /// <summary>
    /// The handlers are instance methods. Once Init runs, the static events on IAPManager and
    /// ShopManager hold delegates that keep this component instance referenced.
    /// </summary>
    public class IAPListener : MonoBehaviour
    {
        private static Dictionary<string, int> buyTank;
        private static Dictionary<string, int> buyUpgrade;

        public IAPListener() { }
  
        // Initializes the event listeners
        public void Init()
        {
            // Each call to Init adds another subscription rather than replacing one. Calling it
            // twice makes every event run its handler twice, so one small_pack purchase would add
            // 4000 Gear instead of 2000.
            IAPManager.inventoryRequestFailedEvent += HandleFailedInventory;
            IAPManager.purchaseSucceededEvent += HandleSuccessfulPurchase;
            IAPManager.purchaseFailedEvent += HandleFailedPurchase;

            ShopManager.itemSelectedEvent += HandleSelectedItem;
            ShopManager.itemDeselectedEvent += HandleDeselectedItem;
        }

        // Called when a purchase succeeds
        public void HandleSuccessfulPurchase(string id)
        {
            if (IAPManager.isDebug)
                Debug.Log("HandleSuccessfulPurchase: " + id);

            // Load the IAPItem
            IAPItem iapItem = null;
            // Without a ShopManager instance, iapItem stays null and the purchased-marking is
            // skipped. The reward switch below still runs either way.
            if (ShopManager.GetInstance())
                iapItem = ShopManager.GetIAPItem(id);

            // Mark non-consumable and subscription IAPs as purchased.
            if (iapItem != null)
            {
                // Only these three types get flagged as purchased. Consumable types are left
                // unmarked, so they can be bought again.
                if (iapItem.type == IAPType.nonConsumable || iapItem.type == IAPType.nonConsumableVirtual || iapItem.type == IAPType.subscription)
                    iapItem.Purchased(true);
            }

            // Add Gear, disable ads, unlock tanks or apply upgrades based on the product id that was purchased.
            switch (id)
            {
                // Each Gear pack reads the ES2 "Money" value, adds a fixed amount, writes it back
                // and records the same amount under "coins" in DBManager. For example, Money 300
                // becomes 2300 for small_pack. If the "Money" key does not exist, the whole block
                // is skipped: no ES2 write, no DBManager call and no message.
                case "small_pack":
            if (ES2.Exists("Money"))
			{
                    int currentMoney = ES2.Load<int>("Money");
                    currentMoney = currentMoney + 2000;
                    ES2.Save(currentMoney, "Money");
					
                    // DB & ES2
                    DBManager.IncreaseFunds("coins", 2000);
                    
                    ShowMessage("2.000 Gear were added to your balance!");
				}				
                    break;
                // Same steps as small_pack with 5500. For example, Money 300 becomes 5800.
                case "medium_pack":
            if (ES2.Exists("Money"))
			{	
                    int currentMoney = ES2.Load<int>("Money");
                    currentMoney = currentMoney + 5500;
                    ES2.Save(currentMoney, "Money");

                    // DB
                    DBManager.IncreaseFunds("coins", 5500);

                    ShowMessage("5.500 Gear were added to your balance!");
			}
                    break;
                // Same steps with 12000. For example, Money 300 becomes 12300.
                case "big_pack":
			if (ES2.Exists("Money"))
			{					
                    int currentMoney = ES2.Load<int>("Money");
                    currentMoney = currentMoney + 12000;
                    ES2.Save(currentMoney, "Money");

                    // DB
                    DBManager.IncreaseFunds("coins", 12000);
					
                    ShowMessage("12.000 Gear were added to your balance!");
			}					
                    break;
                // Same steps with 26000. For example, Money 300 becomes 26300.
                case "huge_pack":
			if (ES2.Exists("Money"))
			{					
                    int currentMoney = ES2.Load<int>("Money");
                    currentMoney = currentMoney + 26000;
                    ES2.Save(currentMoney, "Money");

                    // DB
                    DBManager.IncreaseFunds("coins", 26000);

                    ShowMessage("26.000 Gear were added to your balance!");
			}							
                    break;				
                case "no_ads":
			// The flag is written as 1 only when an "Ads" key already exists. Otherwise nothing is
			// saved and no message is shown.
			if (ES2.Exists("Ads"))
			{				
                    ES2.Save<int>(1, "Ads");
                    ShowMessage("Ads disabled!");
			}
                    break;
                // Shows a confirmation only; no saved value changes in this case.
                case "restore":
                    ShowMessage("Restored transactions!");
                    break;				
                // Unlock the tank and deduct its price.
                case "SGTank":
                    // Tank unlocks add 1 to a DBManager player-data entry and refresh the shop's
                    // unlocked items if a shop exists. They then subtract the tank's price from
                    // ES2 "Money" only; unlike the Gear packs, "coins" in DBManager is not
                    // touched. For example, Money 1000 becomes 400 for SGTank. The Tank2 to Tank5
                    // numbering matches the CurrentTank values that HandleSelectedItem writes for
                    // the same ids.
                    DBManager.IncrementPlayerData("Tank2", 1);
                    if (ShopManager.GetInstance())
                    {
                        ShopManager.UnlockItems();
                    }
                    ES2.Save<int>(ES2.Load<int>("Money") - 600, "Money");
                    ShowMessage("New Tank Unlocked!!");
                    break;
                case "TGTank":
                    // Same steps with entry Tank3 and a price of 1350. For example, Money 2000
                    // becomes 650.
                    DBManager.IncrementPlayerData("Tank3", 1);
                    if (ShopManager.GetInstance())
                    {
                        ShopManager.UnlockItems();
                    }
                    ES2.Save<int>(ES2.Load<int>("Money") - 1350, "Money");
                    ShowMessage("New Tank Unlocked!!");
                    break;
               case "LZTank":
                    // Same steps with entry Tank4 and a price of 2160.
                    DBManager.IncrementPlayerData("Tank4", 1);
                    if (ShopManager.GetInstance())
                    {
                        ShopManager.UnlockItems();
                    }
                    ES2.Save<int>(ES2.Load<int>("Money") - 2160, "Money");
                    ShowMessage("New Tank Unlocked!!");
                    break;
                case "DBTank":
                    // Same steps with entry Tank5 and a price of 3450.
                    DBManager.IncrementPlayerData("Tank5", 1);
                    if (ShopManager.GetInstance())
                    {
                        ShopManager.UnlockItems();
                    }
                    ES2.Save<int>(ES2.Load<int>("Money") - 3450, "Money");
                    ShowMessage("New Tank Unlocked!!");
                    break;

                //Machine Gun Upgrade
                case "UtankMG1":
                    // Each upgrade case subtracts that level's price from ES2 "Money", then calls
                    // UpgradeControl with the weapon's zero-based index. The level number in the
                    // id is never read, so the counter rises by one per purchase whatever level
                    // was bought. For example, UtankMG3 with Money 2000 and tank1 at 2 leaves
                    // Money 785 and tank1 at 3.
                    ES2.Save<int>(ES2.Load<int>("Money") - 350, "Money");
                    UpgradeControl(0);
                    break;

                case "UtankMG2":
                    // Level prices grow with each step. MG goes from 350 at level 1 to 5975 at
                    // level 10, all feeding the same index 0.
                    ES2.Save<int>(ES2.Load<int>("Money") - 755, "Money");
                    UpgradeControl(0);
                    break;

                case "UtankMG3":
                    ES2.Save<int>(ES2.Load<int>("Money") - 1215, "Money");
                    UpgradeControl(0);
                    break;

                case "UtankMG4":
                    ES2.Save<int>(ES2.Load<int>("Money") - 1730, "Money");
                    UpgradeControl(0);
                    break;

                case "UtankMG5":
                    ES2.Save<int>(ES2.Load<int>("Money") - 2300, "Money");
                    UpgradeControl(0);
                    break;

                case "UtankMG6":
                    ES2.Save<int>(ES2.Load<int>("Money") - 2925, "Money");
                    UpgradeControl(0);
                    break;

                case "UtankMG7":
                    ES2.Save<int>(ES2.Load<int>("Money") - 3650, "Money");
                    UpgradeControl(0);
                    break;

                case "UtankMG8":
                    ES2.Save<int>(ES2.Load<int>("Money") - 4340, "Money");
                    UpgradeControl(0);
                    break;

                case "UtankMG9":
                    ES2.Save<int>(ES2.Load<int>("Money") - 5130, "Money");
                    UpgradeControl(0);
                    break;

                case "UtankMG10":
                    ES2.Save<int>(ES2.Load<int>("Money") - 5975, "Money");
                    UpgradeControl(0);
                    break;

                //Smart Gun Upgrade   
                case "UtankSG1":
                    // Smart Gun levels use index 1, so UpgradeControl increments "tank2". For
                    // example, UtankSG1 with Money 600 leaves Money 50.
                    ES2.Save<int>(ES2.Load<int>("Money") - 550, "Money");
                    UpgradeControl(1);
                    break;

                case "UtankSG2":
                    ES2.Save<int>(ES2.Load<int>("Money") - 1155, "Money");
                    UpgradeControl(1);
                    break;

                case "UtankSG3":
                    ES2.Save<int>(ES2.Load<int>("Money") - 1815, "Money");
                    UpgradeControl(1);
                    break;

                case "UtankSG4":
                    ES2.Save<int>(ES2.Load<int>("Money") - 2530, "Money");
                    UpgradeControl(1);
                    break;

                case "UtankSG5":
                    ES2.Save<int>(ES2.Load<int>("Money") - 3300, "Money");
                    UpgradeControl(1);
                    break;

                case "UtankSG6":
                    ES2.Save<int>(ES2.Load<int>("Money") - 4125, "Money");
                    UpgradeControl(1);
                    break;

                case "UtankSG7":
                    ES2.Save<int>(ES2.Load<int>("Money") - 5005, "Money");
                    UpgradeControl(1);
                    break;

                case "UtankSG8":
                    ES2.Save<int>(ES2.Load<int>("Money") - 5940, "Money");
                    UpgradeControl(1);
                    break;

                case "UtankSG9":
                    ES2.Save<int>(ES2.Load<int>("Money") - 6930, "Money");
                    UpgradeControl(1);
                    break;

                case "UtankSG10":
                    // At the top level the deduction is 7975. A balance of 8000 becomes 25, and
                    // "tank2" still rises by exactly one.
                    ES2.Save<int>(ES2.Load<int>("Money") - 7975, "Money");
                    UpgradeControl(1);
                    break;

                //Tesla Gun Upgrade   
                case "UtankTG1":
                    // Tesla Gun levels use index 2, so UpgradeControl increments "tank3".
                    ES2.Save<int>(ES2.Load<int>("Money") - 870, "Money");
                    UpgradeControl(2);
                    break;

                case "UtankTG2":
                    ES2.Save<int>(ES2.Load<int>("Money") - 1795, "Money");
                    UpgradeControl(2);
                    break;

                case "UtankTG3":
                    ES2.Save<int>(ES2.Load<int>("Money") - 2775, "Money");
                    UpgradeControl(2);
                    break;

                case "UtankTG4":
                    ES2.Save<int>(ES2.Load<int>("Money") - 3810, "Money");
                    UpgradeControl(2);
                    break;

                case "UtankTG5":
                    ES2.Save<int>(ES2.Load<int>("Money") - 4900, "Money");
                    UpgradeControl(2);
                    break;

                case "UtankTG6":
                    ES2.Save<int>(ES2.Load<int>("Money") - 6045, "Money");
                    UpgradeControl(2);
                    break;

                case "UtankTG7":
                    ES2.Save<int>(ES2.Load<int>("Money") - 7245, "Money");
                    UpgradeControl(2);
                    break;

                case "UtankTG8":
                    ES2.Save<int>(ES2.Load<int>("Money") - 8500, "Money");
                    UpgradeControl(2);
                    break;

                case "UtankTG9":
                    ES2.Save<int>(ES2.Load<int>("Money") - 9810, "Money");
                    UpgradeControl(2);
                    break;

                case "UtankTG10":
                    ES2.Save<int>(ES2.Load<int>("Money") - 11175, "Money");
                    UpgradeControl(2);
                    break;

                //Laser Gun Upgrade   
                case "UtankLZ1":
                    // Laser Gun levels use index 3, so UpgradeControl increments "tank4".
                    ES2.Save<int>(ES2.Load<int>("Money") - 1050, "Money");
                    UpgradeControl(3);
                    break;

                case "UtankLZ2":
                    ES2.Save<int>(ES2.Load<int>("Money") - 2155, "Money");
                    UpgradeControl(3);
                    break;

                case "UtankLZ3":
                    ES2.Save<int>(ES2.Load<int>("Money") - 3315, "Money");
                    UpgradeControl(3);
                    break;

                case "UtankLZ4":
                    ES2.Save<int>(ES2.Load<int>("Money") - 4530, "Money");
                    UpgradeControl(3);
                    break;

                case "UtankLZ5":
                    ES2.Save<int>(ES2.Load<int>("Money") - 5800, "Money");
                    UpgradeControl(3);
                    break;

                case "UtankLZ6":
                    ES2.Save<int>(ES2.Load<int>("Money") - 7125, "Money");
                    UpgradeControl(3);
                    break;

                case "UtankLZ7":
                    ES2.Save<int>(ES2.Load<int>("Money") - 8505, "Money");
                    UpgradeControl(3);
                    break;

                case "UtankLZ8":
                    ES2.Save<int>(ES2.Load<int>("Money") - 9940, "Money");
                    UpgradeControl(3);
                    break;

                case "UtankLZ9":
                    ES2.Save<int>(ES2.Load<int>("Money") - 11430, "Money");
                    UpgradeControl(3);
                    break;

                case "UtankLZ10":
                    ES2.Save<int>(ES2.Load<int>("Money") - 12975, "Money");
                    UpgradeControl(3);
                    break;

                //Double Gun Upgrade   

                case "UtankDB1":
                    // Double Gun levels use index 4, so UpgradeControl increments "tank5". These
                    // are the largest prices in the switch, from 1340 to 15875.
                    ES2.Save<int>(ES2.Load<int>("Money") - 1340, "Money");
                    UpgradeControl(4);
                    break;

                case "UtankDB2":
                    ES2.Save<int>(ES2.Load<int>("Money") - 2735, "Money");
                    UpgradeControl(4);
                    break;

                case "UtankDB3":
                    ES2.Save<int>(ES2.Load<int>("Money") - 4185, "Money");
                    UpgradeControl(4);
                    break;

                case "UtankDB4":
                    ES2.Save<int>(ES2.Load<int>("Money") - 5690, "Money");
                    UpgradeControl(4);
                    break;

                case "UtankDB5":
                    ES2.Save<int>(ES2.Load<int>("Money") - 7250, "Money");
                    UpgradeControl(4);
                    break;

                case "UtankDB6":
                    ES2.Save<int>(ES2.Load<int>("Money") - 8865, "Money");
                    UpgradeControl(4);
                    break;

                case "UtankDB7":
                    ES2.Save<int>(ES2.Load<int>("Money") - 10535, "Money");
                    UpgradeControl(4);
                    break;

                case "UtankDB8":
                    ES2.Save<int>(ES2.Load<int>("Money") - 12260, "Money");
                    UpgradeControl(4);
                    break;

                case "UtankDB9":
                    ES2.Save<int>(ES2.Load<int>("Money") - 14040, "Money");
                    UpgradeControl(4);
                    break;

                case "UtankDB10":
                    ES2.Save<int>(ES2.Load<int>("Money") - 15875, "Money");
                    UpgradeControl(4);
                    break;


            }

        }

        /// <summary>
        /// Maps a zero-based weapon index to the ES2 key "tank" plus index+1 and adds one to its
        /// saved value. For example, 2 selects "tank3", and a stored 4 becomes 5. Indices outside 0
        /// to 4 fall through the switch and change nothing. This index scheme is zero-based, while
        /// CurrentTank in HandleSelectedItem is one-based.
        /// </summary>
        public void UpgradeControl(int TankID)
        {
            switch (TankID)
            {
                case 0:
                    ES2.Save<int>(ES2.Load<int>("tank1") + 1, "tank1");
                    break;
                case 1:
                    ES2.Save<int>(ES2.Load<int>("tank2") + 1, "tank2");
                    break;
                case 2:
                    ES2.Save<int>(ES2.Load<int>("tank3") + 1, "tank3");
                    break;
                case 3:
                    ES2.Save<int>(ES2.Load<int>("tank4") + 1, "tank4");
                    break;
                case 4:
                    ES2.Save<int>(ES2.Load<int>("tank5") + 1, "tank5");
                    break;
            }
        }
        
        /// <summary>
        /// Messages are dropped without error when no ShopManager instance exists, for example when
        /// a purchase completes outside the shop scene.
        /// </summary>
        private void ShowMessage(string text)
        {
            if (ShopManager.GetInstance())
                ShopManager.ShowMessage(text);
        }

        /// <summary>
        /// Passes the store's error text to the shop unchanged; no saved value is modified on an
        /// inventory failure.
        /// </summary>
        private void HandleFailedInventory(string error)
        {
            if (ShopManager.GetInstance())
                ShopManager.ShowMessage(error);
        }

        /// <summary>
        /// A failed purchase only shows the error text. The reward switch in
        /// HandleSuccessfulPurchase is not reached, so Money and the upgrade counters stay as they
        /// were.
        /// </summary>
        private void HandleFailedPurchase(string error)
        {
            if (ShopManager.GetInstance())
                ShopManager.ShowMessage(error);
        }

        // Called when an item is highlighted on the Shop screen.
        private void HandleSelectedItem(string id)
        {
            // Logging is gated on IAPManager.isDebug, the same flag the purchase handler checks.
            if (IAPManager.isDebug)
                Debug.Log("Selected: " + id);

            // Selecting a tank id stores a one-based tank number in CurrentTank, from MGTank as 1
            // to DBTank as 5. Any other selected id, such as a Gear pack or an upgrade, leaves
            // CurrentTank unchanged.
            switch (id)
            {
                case "MGTank":
                    ES2.Save<int>(1, "CurrentTank");
                    break;
                case "SGTank":
                    ES2.Save<int>(2, "CurrentTank");
                    break;
                case "TGTank":
                    ES2.Save<int>(3, "CurrentTank");
                    break;
                case "LZTank":
                    ES2.Save<int>(4, "CurrentTank");
                    break;
                case "DBTank":
                    ES2.Save<int>(5, "CurrentTank");
                    break;                  

            }

        }

        /// <summary>
        /// Deselection only logs in debug mode. CurrentTank keeps the value written by the last
        /// HandleSelectedItem call.
        /// </summary>
        private void HandleDeselectedItem(string id)
        {
            if (IAPManager.isDebug)
                Debug.Log("Deselected: " + id);
        }
    }
}
