/*
 * Drives the main menu (scene 0) and its Purchaser store. It checks which rods show unlocked from
 * PlayerPrefs, and that a purchase takes effect only when the test store approves it. It also
 * covers the no-ads and cash-bundle products and the level's buttons that lead back to the menu.
 * Results are read from objects' active state, button interactability, the menu's cash labels and
 * the captured log.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class menuTests : sceneTest
{
    /// <summary>
    /// A rod counts as unlocked only when its lock is hidden, its button is interactable and its
    /// price is hidden.
    /// </summary>
    static bool unlocked(string rod)
    {
        return !named(rod + "Lock").activeSelf && named(rod).GetComponent<Button>().interactable && !named(rod + "Price").activeSelf;
    }

    [Fact]
    public void menuStartShowsWhatWasBoughtAndOffersTheNineProducts()
    {
        PlayerPrefs.SetInt("isTigerRodPurchased", 1);
        PlayerPrefs.SetInt("cash", 50);
        load(0);
        Purchaser store = find<Purchaser>();
        Assert.Equal("50", find<mainMenu>().cashText.text);
        Assert.Equal("50", find<mainMenu>().cashText1.text);
        Assert.True(unlocked("tigerRod"));
        Assert.False(unlocked("lavaRod"));
        // With purchases not approved, each of the nine buys logs one PaymentDeclined failure.
        store.BuyTigerRod(); store.BuyFireRod(); store.BuyGoldenRod(); store.BuyStriperRod(); store.BuyLavaRod();
        store.BuyKevlarRod(); store.BuyNoAds(); store.BuyCashBundleOne(); store.BuyCashBundleTwo();
        Assert.Equal(9, count("PurchaseFailureReason: PaymentDeclined"));

        // Awake runs again after a second.
        PlayerPrefs.SetInt("isLavaRod", 1);
        PlayerPrefs.SetInt("isAddspurchased", 1);
        Engine.Run(1.1f);
        Assert.True(unlocked("lavaRod"));
        Assert.False(store.ads.interactable);
    }

    [Theory]
    [InlineData("BuyTigerRod", "tigerRod")]
    [InlineData("BuyFireRod", "fireRod")]
    [InlineData("BuyGoldenRod", "goldenRod")]
    [InlineData("BuyStriperRod", "striperRod")]
    [InlineData("BuyLavaRod", "lavaRod")]
    [InlineData("BuyKevlarRod", "kevlarRod")]
    public void aRodIsUnlockedOnlyWhenPaidAndStaysUnlocked(string buy, string rod)
    {
        load(0);
        // Reflection calls the Buy method named by the row on the menu's store.
        typeof(Purchaser).GetMethod(buy).Invoke(find<Purchaser>(), null);
        Assert.False(unlocked(rod));
        Assert.Equal(1, count("OnPurchaseFailed"));

        UnityPurchasing.approvePurchasesForTests = true;
        typeof(Purchaser).GetMethod(buy).Invoke(find<Purchaser>(), null);
        Assert.True(unlocked(rod));

        // Reloading the menu shows the unlock was saved.
        load(0);
        Assert.True(unlocked(rod));
    }

    [Fact]
    public void noAdsHidesTheAdOffersAndStopsInterstitials()
    {
        load(0);
        Purchaser store = find<Purchaser>();
        UnityPurchasing.approvePurchasesForTests = true;
        store.BuyNoAds();
        Assert.True(store.congratsPannel.activeSelf);
        Assert.False(store.adPanel.activeSelf);
        Assert.False(store.ads.interactable);

        // After the first approved purchase, further BuyNoAds and adsButton calls only turn the
        // button off again and start no second purchase.
        store.ads.interactable = true;
        store.BuyNoAds();
        Assert.False(store.ads.interactable);
        store.ads.interactable = true;
        store.adsButton();
        Assert.False(store.ads.interactable);
        Assert.Equal(1, count("Purchasing product"));

        // The no-ads purchase carries into the level, where pausing shows no interstitial.
        level().pause();
        Assert.Equal(0, count("interstitial shown"));
    }

    // After a visit to the level, the menu on screen is the one that the store reports to.
    [Theory]
    [InlineData("BuyCashBundleOne", "30")]
    [InlineData("BuyCashBundleTwo", "100")]
    public void aCashBundleAddsCashOnTheMenuOnScreen(string buy, string cash)
    {
        UnityPurchasing.approvePurchasesForTests = true;
        // Cash starts at 0, so the label reads the bundle's size; the cash icon shows by 0.4 s and
        // is hidden by 0.8 s.
        load(0);
        load(2);
        load(0);
        typeof(Purchaser).GetMethod(buy).Invoke(find<Purchaser>(), null);
        Assert.Equal(cash, find<mainMenu>().cashText.text);
        Assert.Equal(cash, find<mainMenu>().cashText1.text);
        Engine.Run(0.4f);
        Assert.True(named("cashIcon").activeSelf);
        Engine.Run(0.4f);
        Assert.False(named("cashIcon").activeSelf);
    }

    [Fact]
    public void theLevelsShopHomeAndRestartButtons()
    {
        // From the broken rod's frozen popup: the menu runs at full time.
        PlayerPrefs.SetInt("rodHealth0", 0);
        UIManager ui = level();
        Engine.Run(0.6f);
        // Opening the shop from the frozen repair popup returns to the menu with time at 1, the
        // shop open and isShop cleared. The single levelManager found is levelManager.instance.
        ui.openShop();
        Engine.Run(0);
        Assert.Equal(1, Time.timeScale);
        Assert.True(find<mainMenu>().shopPanel.activeSelf);
        Assert.False(levelManager.instance.isShop);
        Assert.Same(levelManager.instance, find<levelManager>());

        level().pause();
        Engine.Run(0.6f);
        find<UIManager>().home();
        Engine.Run(0);
        Assert.Equal(1, Time.timeScale);
        Assert.NotNull(find<Purchaser>());

        // Forcing timeScale to 0 before the reloaded level's first frame still leaves it at 1.
        level().restartLevel();
        Time.timeScale = 0;
        Engine.Run(0);
        Assert.Equal(1, Time.timeScale);
        Assert.NotNull(find<UIManager>());
    }
}
