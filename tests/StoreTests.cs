/*
 * Checks the store controller against the NPBinding billing and UI bindings and against the
 * product list in NPSettings. Tests boot a world, hook counters to the store's completion events,
 * then read the newest alert and the player's unlocks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI.Extensions;
using VoxelBusters.NativePlugins;
using Xunit;

/// <summary>The store of the boot scene, products from the game's settings file.</summary>
public class StoreTests
{
    /// <summary>
    /// The no-ads product id, bought in the first test and marked purchased for restore.
    /// </summary>
    const string NoAds = "com.example.duelito.noads";
    static StoreController Store => StoreController.Controller;
    /// <summary>
    /// Title of the newest alert; Last throws if no alert has been shown yet.
    /// </summary>
    static string LastAlert => NPBinding.UI.alerts.Last().title;

    [Fact]
    public void ProductsComeFromSettingsAndAnUnpaidBuyFails()
    {
        World.Boot();
        List<bool> outcomes = new List<bool>();
        // Each completed transaction appends its success flag.
        Store.OnDidCompleteTransaction += outcomes.Add;

        Assert.Equal("$1.99", Store.GetProduct(NoAds).LocalizedPrice);
        Assert.Equal("com.example.duelito.buddy007", Store.GetProductBuddy(7).ProductIdentifier);
        // Buddy 7 maps to a zero-padded id, while buddy 0 has no product.
        Assert.Null(Store.GetProductBuddy(0));

        // Nothing is marked as bought, so the purchase fails: an Error alert, a single false
        // outcome and no ad removal.
        Store.BuyNoAds();
        Assert.Equal("Error", LastAlert);
        Assert.Equal(new[] { false }, outcomes);
        Assert.False(PlayerInfoController.Controller.HasRemoveAds());
    }

    [Fact]
    public void RestoreAppliesBuddyAndNoAdsAndAlertsTheCount()
    {
        World.Boot();
        int told = 0;
        Store.OnDidCompleteRestorePurchases += () => told++;

        // With nothing bought, restore shows "No Products" and still raises the event once.
        Store.RestorePurchases();
        Assert.Equal("No Products", LastAlert);
        Assert.Equal(1, told);

        // After marking buddy 12 and no-ads as bought, restore unlocks character 12 next to 0,
        // removes ads and reports the count 2.
        NPBinding.Billing.MarkPurchased("com.example.duelito.buddy012");
        NPBinding.Billing.MarkPurchased(NoAds);
        Store.RestorePurchases();

        Assert.Equal(("Finish Restore", "2 purchased products were restored", "Ok"), NPBinding.UI.alerts.Last());
        Assert.Equal(new[] { 0, 12 }, PlayerInfoController.Controller.GetUnlockedCharacters());
        Assert.True(PlayerInfoController.Controller.HasRemoveAds());
        Assert.Equal(2, told);
    }

    /// <summary>Starts the game as a phone whose product request fails (no products in the settings).</summary>
    internal static void WithoutProducts(System.Action start)
    {
        // The settings list is replaced for the duration of start and put back in finally, so a
        // failing start does not leave later tests without products.
        BillingProduct[] products = NPSettings.Billing.Products;
        NPSettings.Billing.Products = new BillingProduct[0];
        try { start(); }
        finally { NPSettings.Billing.Products = products; }
    }

    [Fact]
    public void FailedProductRequestAlertsKeepsNoListAndLockedPagesSayBuy()
    {
        WithoutProducts(() => World.BootReturning());

        // The request with an empty list fails: an Error alert, no products, and locked pages say
        // "Buy" instead of a price.
        Assert.Equal("Error", LastAlert);
        Assert.False(Store.HasProducts());
        PlayerScreenManager screen = PlayerScreenTests.Open();
        screen.scrollViewManager.GoToScreen(1);
        Assert.Equal("Buy", screen.lockButtonPanel.GetComponent<LockPlayerButtonManager>().valueText.text);

        // The settings were restored after boot, so requesting again loads the products, here
        // buddy 1 at $0.99.
        Store.RequestBillingProducts();
        Assert.Equal("$0.99", Store.GetProductBuddy(1).LocalizedPrice);
    }
}
