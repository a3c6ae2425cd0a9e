/*
 * Tests for the listener: each fires the store's or the shop's events through the stubs and checks
 * what the listener left in the save file, the in-memory coin balance, the shop message and the
 * items' flags. xUnit builds a new instance for each test, so the constructor and the shop field
 * give every test a fresh save file and a newly opened shop. DBManager's funds and the events'
 * subscribers are static and persist across tests, which is why tests must not run in parallel.
 */
using System.IO;
using SIS;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs of the listener, sent through the store's and the shop's events as the game joins them.
public class IAPListenerTests
{
    /// <summary>
    /// Opening a shop makes it the static instance, so GetIAPItem and the message text in each test
    /// read this test's shop.
    /// </summary>
    private readonly ShopManager shop = new ShopManager(
        new IAPItem("small_pack", IAPType.consumable),
        new IAPItem("no_ads", IAPType.nonConsumable),
        new IAPItem("SGTank", IAPType.nonConsumableVirtual, 600),
        new IAPItem("UtankSG1", IAPType.consumableVirtual, 550, "Tank2"),
        new IAPItem("UtankTG1", IAPType.consumableVirtual, 870));

    /// <summary>
    /// Coins are never cleared between tests, so this holds the balance after the deposit, and
    /// assertions are written relative to it.
    /// </summary>
    private readonly int coins;

    // Init subscribes static events, so the listener is set going once for the whole run.
    static IAPListenerTests()
    {
        new IAPListener().Init();
    }

    // A new save and shop for each test.
    public IAPListenerTests()
    {
        // Without this, keys from an earlier test would survive, because ES2.Save rewrites every
        // key it reads back.
        File.Delete(ES2.path);
        ES2.Save(10000, "Money");
        ES2.Save(0, "Ads");
        ES2.Save(1, "CurrentTank");
        for (int tank = 1; tank <= 5; tank++)
            ES2.Save(0, "tank" + tank);
        DBManager.IncreaseFunds("coins", 10000);
        coins = DBManager.GetFunds("coins");
        // A test that leaves this set would make later real-money purchases succeed.
        IAPManager.storeCharged = false;
    }

    [Fact]
    public void GearPackAddsToBothBalancesOnlyOnceMoneyIsSaved()
    {
        IAPManager.storeCharged = true;
        IAPManager.PurchaseProduct("small_pack");
        // 10000 saved plus the 2000-Gear pack gives 12000.
        Assert.Equal(12000, ES2.Load<int>("Money"));
        Assert.Equal(coins + 2000, DBManager.GetFunds("coins"));
        Assert.Equal("2.000 Gear were added to your balance!", shop.message.text);

        // With Money gone, a second charged pack must change neither balance.
        File.Delete(ES2.path);
        IAPManager.PurchaseProduct("small_pack");
        Assert.False(ES2.Exists("Money"));
        Assert.Equal(coins + 2000, DBManager.GetFunds("coins"));
    }

    [Fact]
    public void NoAdsTurnsAdsOffAndIsMarkedPurchased()
    {
        IAPManager.storeCharged = true;
        IAPManager.PurchaseProduct("no_ads");
        Assert.Equal(1, ES2.Load<int>("Ads"));
        Assert.Equal("Ads disabled!", shop.message.text);
        Assert.True(ShopManager.GetIAPItem("no_ads").purchased);
    }

    [Fact]
    public void RestoreIsReported()
    {
        IAPManager.RestoreTransactions();
        Assert.Equal("Restored transactions!", shop.message.text);
    }

    [Fact]
    public void TankIsUnlockedPaidForAndMarkedPurchased()
    {
        IAPManager.PurchaseProduct("SGTank");
        Assert.Equal(1, DBManager.GetPlayerData("Tank2"));
        // The upgrade locked on "Tank2" is expected to open once that player data reaches 1.
        Assert.Null(ShopManager.GetIAPItem("UtankSG1").lockKey);
        Assert.Equal(10000 - 600, ES2.Load<int>("Money"));
        Assert.Equal(coins - 600, DBManager.GetFunds("coins"));
        Assert.Equal("New Tank Unlocked!!", shop.message.text);
        Assert.True(ShopManager.GetIAPItem("SGTank").purchased);
    }

    [Fact]
    public void UpgradeRaisesOnlyItsGunsLevel()
    {
        IAPManager.PurchaseProduct("UtankTG1");
        Assert.Equal(10000 - 870, ES2.Load<int>("Money"));
        int[] levels = new int[5];
        for (int tank = 1; tank <= 5; tank++)
            levels[tank - 1] = ES2.Load<int>("tank" + tank);
        // Only tank3 goes from 0 to 1, and a consumable stays unmarked.
        Assert.Equal(new[] { 0, 0, 1, 0, 0 }, levels);
        Assert.False(ShopManager.GetIAPItem("UtankTG1").purchased);
    }

    [Fact]
    public void SelectingATankSavesItAsCurrent()
    {
        ShopManager.SelectItem("SGTank");
        Assert.Equal(2, ES2.Load<int>("CurrentTank"));
        // Selecting an upgrade after a tank leaves the saved current tank at 2.
        ShopManager.SelectItem("UtankSG1");
        Assert.Equal(2, ES2.Load<int>("CurrentTank"));
    }

    [Fact]
    public void StoreFailuresAreShownAndChangeNoBalance()
    {
        // storeCharged is false, so the stub reports an unpaid real-money purchase.
        IAPManager.PurchaseProduct("small_pack");
        Assert.Contains("small_pack", shop.message.text);
        Assert.Equal(10000, ES2.Load<int>("Money"));
        Assert.Equal(coins, DBManager.GetFunds("coins"));

        IAPManager.RequestInventory();
        Assert.Contains("Inventory request failed", shop.message.text);
    }
}
