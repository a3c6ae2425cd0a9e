// Does the engine's part: opens the shop, starts a new save, sets the store listener going and sends it
// the player's actions from the command line: select ID, buy ID, restore.
using System;
using System.IO;
using SIS;

const int startingBalance = 5000;

new ShopManager(
    new IAPItem("MGTank", IAPType.nonConsumableVirtual),
    new IAPItem("SGTank", IAPType.nonConsumableVirtual, 600),
    new IAPItem("TGTank", IAPType.nonConsumableVirtual, 1350),
    new IAPItem("UtankMG1", IAPType.consumableVirtual, 350),
    new IAPItem("UtankSG1", IAPType.consumableVirtual, 550, "Tank2"),
    new IAPItem("small_pack", IAPType.consumable),
    new IAPItem("no_ads", IAPType.nonConsumable));

ES2.Save(startingBalance, "Money");
DBManager.IncreaseFunds("coins", startingBalance);
for (int tank = 1; tank <= 5; tank++)
    ES2.Save(0, "tank" + tank);
ES2.Save(0, "Ads");
ES2.Save(1, "CurrentTank");

IAPManager.isDebug = true;
new IAPListener().Init();
IAPManager.RequestInventory();

for (int i = 0; i < args.Length; i++)
{
    switch (args[i])
    {
        case "select":
            ShopManager.SelectItem(args[++i]);
            break;
        case "buy":
            IAPManager.PurchaseProduct(args[++i]);
            break;
        case "restore":
            IAPManager.RestoreTransactions();
            break;
        default:
            Console.WriteLine("Unknown action: " + args[i]);
            break;
    }
}

Console.WriteLine("Saved: " + string.Join(", ", File.ReadAllLines(ES2.path)));
Console.WriteLine("coins=" + DBManager.GetFunds("coins"));
