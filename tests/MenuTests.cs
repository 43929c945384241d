/*
 * Adds helpers on Game for giving coins and reading saved counters, then checks each menu job end
 * to end. The jobs are the daily reward, the classic package list, package and mode purchases, the
 * daily puzzle calendar, video rewards, the store with and without a paying billing service,
 * quests, options and pushed gifts. Tests chain typed commands, read the printed scene with show,
 * and assert on the scene, popup, wallet and save records. Restart reopens the same save to prove
 * what persists. Coin totals are written as sums of price and quest rewards so each number can be
 * traced.
 */
using System;
using System.Runtime.Loader;
using Xunit;

/// <summary>Coins given as a test's setup, and the saved state the menu and economy tests read.</summary>
static class MenuPlayer
{
    /// <summary>
    /// Gains go through Wallet.Gain and are not counted in usedCoinCount, which UsedCoins reads
    /// from the user record.
    /// </summary>
    public static void GiveCoins(this Game g, int coins) => g.Call("PriveLio.Wallet", "Gain", "gamecoin", coins, null);
    public static int UsedCoins(this Game g) => g.Root.userdata.record.usedCoinCount;
    /// <summary>
    /// PlayerPrefs returns the given default, 0 or "", when the key is absent.
    /// </summary>
    public static int PrefInt(this Game g, string key) => g.Call("UnityEngine.PlayerPrefs", "GetInt", key, 0);
    public static string PrefString(this Game g, string key) => g.Call("UnityEngine.PlayerPrefs", "GetString", key, "");
}

/// <summary>The menu jobs, one short run each, driven by typed commands as a player would.</summary>
public class MenuTests
{
    [Fact]
    public void DailyRewardPaysTheDaysCoinsOncePerDay()
    {
        var g = new Game();
        Assert.Null(g.Popup);                                          // the first run has no daily reward
        // Clearing isFirstPlayTime and saving it makes the next run count as a returning one,
        // which is when the daily reward is offered.
        g.Root.userdata.record.isFirstPlayTime = false;
        g.Root.userdata.SaveContext();
        g = g.Restart();
        var shown = g.Do("show");
        Assert.Equal("DailyRewardPopup", g.Popup);
        // Day 1 pays 5 coins.
        Assert.Contains("day \"Day 1\" count \"5\"", shown);
        g.Do("tap OnClickOK", "wait 2");
        Assert.Null(g.Popup);
        Assert.Equal(5, g.Coins);
        Assert.Equal(1, g.PrefInt("DAILY_LAST_COUNT"));
        // The claim time is stored as text and parsed back. It must fall within five minutes of
        // now.
        Assert.True(DateTime.Now - DateTime.Parse(g.PrefString("DAILY_LAST_DAY")) < TimeSpan.FromMinutes(5));

        g = g.Restart();
        Assert.Null(g.Popup);                                          // claimed less than a day ago
        // Moving the last claim back 25 hours puts it past a full day, so the next run offers day
        // 2. That pays 7, for 5 + 7 = 12 in all.
        g.Call("UnityEngine.PlayerPrefs", "SetString", "DAILY_LAST_DAY", DateTime.Now.AddHours(-25).ToString());
        g = g.Restart();
        Assert.Equal("DailyRewardPopup", g.Popup);
        g.Do("tap OnClickOK", "wait 2");
        Assert.Equal(5 + 7, g.Coins);
        Assert.Equal(2, g.PrefInt("DAILY_LAST_COUNT"));
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void ClassicListsThePackagesAndOpensOneEarnedByStars()
    {
        var g = new Game();
        var avocado = g.Root.packages[0];
        // 30 stars and the last level cleared meet Blackberry's conditions, so entering Classic
        // opens it.
        for (int i = 0; i < 10; i++) avocado.levels[i].record.starCnt = 3;   // 30 stars
        avocado.levels[19].record.isClear = true;

        var shown = g.Do("tap OnClickClassic", "wait 2", "show");
        Assert.Equal("PackageScene", g.Scene);
        Assert.Contains("episodeNameOpen \"Avocado\" earn \"30\" total \"60\"", shown);
        Assert.Contains("episodeNameOpen \"Blackberry\" earn \"0\"", shown);
        Assert.Contains("need \"60\" episodeNameClose \"Chamomile\"", shown);
        // The top counter sums stars across packages: Avocado's 30 plus none elsewhere.
        Assert.Contains("starCount \"30\"", shown);
        Assert.True(g.Root.packages[1].record.opened);
        Assert.False(g.Root.packages[2].record.opened);

        shown = g.Do("tap OnClickPackage package#2", "wait 2", "show");
        Assert.Equal("LevelScene", g.Scene);
        Assert.Equal("Blackberry", (string)g.Root.currentPackage.name);
        // Entering a package opens its first level.
        Assert.True(g.Root.packages[1].levels[0].record.opened);
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void LockedPackageIsBoughtForAHundredCoins()
    {
        var g = new Game();
        g.GiveCoins(100);
        // 100 coins exactly match Blackberry's price.
        var shown = g.Do("tap OnClickClassic", "wait 2", "tap OnClickPackage package#2", "wait 1", "show");
        Assert.Equal("PackageLockPopup", g.Popup);
        Assert.Contains("packName \"Blackberry\"", shown);
        Assert.Contains("packPrice \"100\"", shown);

        shown = g.Do("tap OnClickBuy", "wait 2", "show");
        Assert.Null(g.Popup);
        Assert.Contains("episodeNameOpen \"Blackberry\"", shown);
        Assert.True(g.Root.packages[1].record.opened);
        Assert.True(g.Root.packages[1].levels[0].record.opened);
        Assert.Equal(100, g.UsedCoins());
        Assert.Equal(0 + 5, g.Coins);                                  // Use100Coins pays 5

        // 5 coins are below the 100 price, so the buy sends the player to the store. Entering the
        // store adds its one-time 5.
        g.Do("tap OnClickPackage package#3", "wait 1", "tap OnClickBuy", "wait 1");
        Assert.Equal("StorePopup", g.Popup);                           // too few coins
        Assert.False(g.Root.packages[2].record.opened);
        Assert.Equal(100, g.UsedCoins());
        Assert.Equal(5 + 5, g.Coins);                                  // only EnterStore's 5
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void TodaysDailyPuzzleEarnsAMedalInTheCalendar()
    {
        var g = new Game();
        var shown = g.Do("tap OnClickDailyMission", "wait 2", "show");
        Assert.Equal("DailyScene", g.Scene);
        Assert.Contains($"bg dayText \"{DateTime.Today.Day}\"", shown);          // today is selected
        g.Do("tap OnClickPlay", "wait 2");
        Assert.Equal("PlayScene", g.Scene);
        var day = g.Root.currentLevel;
        Assert.Equal(DateTime.Today.Day, (int)day.num);
        // The daily package comes from the month: in January (1 + 3) % 12 = 4, in September (9 +
        // 3) % 12 = 0.
        Assert.Same(g.Root.dailyPackages[(DateTime.Today.Month + 3) % 12], g.Root.currentPackage);

        shown = g.Solve() + g.Do("show");
        Assert.Equal("DailyClearPopup", g.Popup);
        Assert.Contains($"txt_clear \"Day {DateTime.Today.Day} cleared!\"", shown);
        Assert.Contains("medal[medal_gold]", shown);
        // A gold medal goes with a 3-star clear.
        Assert.Equal(3, (int)day.record.starCnt);

        shown = g.Do("tap OnClickList", "wait 2", "show");
        Assert.Equal("DailyScene", g.Scene);
        Assert.Contains("bg clearMark[medal_gold]", shown);
        Assert.Contains("progressText \"1/", shown);
        // The current month has no right arrow. After stepping one month back, the right arrow
        // appears.
        Assert.Contains("buttons: OnClickLeft, OnClickPlay", shown);               // no month after this one
        Assert.Contains("buttons: OnClickRight, OnClickLeft, OnClickPlay", g.Do("tap OnClickLeft", "wait 1", "show"));
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void WatchingAVideoPaysTwentyCoins()
    {
        var g = new Game();
        // The store is entered before reading before, so EnterStore's reward is already in it.
        g.Do("tap OnClickShop", "wait 1");
        int before = g.Coins;
        var shown = g.Do("tap OnClickWatchVideo", "wait 1", "show");
        Assert.Equal("RewardPopup", g.Popup);
        Assert.Contains("txt_coins \"+20\"", shown);
        // Claim pays the 20 and returns to the store with its coin display updated.
        shown = g.Do("tap OnClickClaim", "wait 2", "show");
        Assert.Equal("StorePopup", g.Popup);
        Assert.Equal(before + 20, g.Coins);
        Assert.Contains($"coincount \"{before + 20}\"", shown);

        g.Do("tap OnClickClose", "wait 1", "tap OnClickPlay", "wait 2");
        g.Solve();
        before = g.Coins;
        // The same video offer from the level-clear popup pays 20 and updates totalCoin there.
        g.Do("tap OnClickWatchVideo", "wait 1");
        Assert.Equal("RewardPopup", g.Popup);
        shown = g.Do("tap OnClickClaim", "wait 2", "show");
        Assert.Equal("LevelClearPopup", g.Popup);
        Assert.Equal(before + 20, g.Coins);
        Assert.Contains($"totalCoin \"{before + 20}\"", shown);
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void UnpaidStoreGrantsNothingAndUnlocks()
    {
        var g = new Game();
        g.Do("tap OnClickShop", "wait 1");
        int coins = g.Coins;
        // With no paying billing service set, each purchase button only unlocks the scene again.
        // Coins and adfree stay unchanged.
        foreach (var buy in new[] { "OnClickCoin", "OnClickRemoveads", "OnClickRestore" })
        {
            var said = g.Do("tap " + buy, "wait 1");
            Assert.Contains("Scene.UnLock", said);
            Assert.False((bool)g.Get("Scene", "IsLocked"));
            Assert.Equal(coins, g.Coins);
            Assert.Equal(0, (int)g.Call("PriveLio.Wallet", "GetItemCount", "adfree"));
        }
        Assert.Contains("OnClickRemoveads", g.Do("show"));            // still offered
        g.Do("tap OnClickClose", "wait 1");
        Assert.Null(g.Popup);
        Assert.Empty(g.Errors);
    }

    /// <summary>A store that reports every purchase paid, with an order id of its own; only this test sets it, in the game's load context.</summary>
    public class PaidBilling : Billing.IBillingService
    {
        /// <summary>
        /// The counter is incremented before use, so the first two purchases get order1 and order2.
        /// Restore always reports failure with no items.
        /// </summary>
        int orders;
        public void Purchase(string productId, Action<bool, string> onDone) => onDone(true, "order" + ++orders);
        public void RestorePurchases(Action<bool, string[]> onDone) => onDone(false, new string[0]);
    }

    [Fact]
    public void PaidStoreGrantsThePackAndAdfreeStopsTheAdsAndEachPurchaseIsValidated()
    {
        var g = new Game();
        // The test assembly is loaded into the game's own load context so PaidBilling implements
        // that context's IBillingService. A type from the default context would not match.
        var tests = AssemblyLoadContext.GetLoadContext(g.Type("GameHost").Assembly).LoadFromAssemblyName(typeof(PaidBilling).Assembly.GetName());
        g.Type("Billing.BillingService").GetProperty("Current").SetValue(null, Activator.CreateInstance(tests.GetType(typeof(PaidBilling).FullName)));
        g.Do("tap OnClickShop", "wait 1");
        int coins = g.Coins;
        // The gamecoin_1000 product adds 1000, and the store shows it with a thousands separator.
        var said = g.Do("tap OnClickCoin storeItems1", "wait 1");
        Assert.Equal(coins + 1000, g.Coins);
        Assert.Contains($"coincount \"{coins + 1000:#,###}\"", g.Do("show"));
        // IsRich stays false until adfree is bought.
        Assert.False((bool)g.Get("PriveLio.Store.UncleBill", "IsRich"));

        said += g.Do("tap OnClickRemoveads", "wait 1");
        Assert.True((bool)g.Get("PriveLio.Store.UncleBill", "IsRich"));
        var ads = g.Get("PriveLio.Context", "AdManager");
        Assert.False(ads.Running);
        Assert.False(ads.BannerInst.IsVisible);
        // Splitting on the marker gives one more piece than there are occurrences, so 2 means
        // exactly two validations.
        Assert.Equal(2, said.Split("UncleBill.Buy.Validation").Length - 1);
        Assert.Contains("UncleBill.Buy.ValidationGoogle v1:gamecoin_1000 v2:order1 v3:success", said);
        Assert.Contains("UncleBill.Buy.ValidationGoogle v1:adfree v2:order2 v3:success", said);

        // The long wait and a trip into a level pass points where an interstitial could show. None
        // may appear after adfree.
        said = g.Do("tap OnClickClose", "wait 160", "tap OnClickClassic", "wait 2", "tap OnClickPackage package#1", "wait 2", "tap OnClick level1", "wait 2");
        Assert.Equal("PlayScene", g.Scene);
        Assert.DoesNotContain("Interstitial.Show", said);
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void ClearingAvocadoLevel1PaysItsQuestOnceAndTheListCountsIt()
    {
        var g = new Game();
        var shown = g.Do("show", "tap OnClickAchievement", "wait 2", "show");
        // The list starts at none of 63 done.
        Assert.Contains("achieveCnt \"0/63\"", shown);
        g.Do("tap OnClickClose", "wait 1", "tap OnClickPlay", "wait 2");
        g.Solve();
        Assert.Equal("LevelClearPopup", g.Popup);
        // The first clear of Avocado level 1 pays ClearAvocado1Level's 5.
        Assert.Equal(5, g.Coins);
        Assert.True(g.Root.userdata.record.ClearAvocado1Level);

        g.Do("tap OnClickRetry", "wait 2");                            // clear it again
        g.Solve();
        Assert.Equal("LevelClearPopup", g.Popup);
        // A repeat clear pays nothing more.
        Assert.Equal(5, g.Coins);

        // The chain walks back to the main menu, where the achievement button lives.
        shown = g.Do("tap OnClickList", "wait 2", "tap OnClickBack", "wait 2", "tap OnClickBack", "wait 2",
            "tap OnClickAchievement", "wait 2", "show");
        Assert.Equal("AchievementPopup", g.Popup);
        Assert.Contains("achieveCnt \"1/63\"", shown);
        Assert.Contains("\"Welcome\"", shown);
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void RateAndFeedbackPayTheirQuestsOnce()
    {
        var g = new Game();
        g.Do("tap OnClickRate", "tap OnClickFeedback", "wait 1", "tap OnClickRate", "tap OnClickFeedback", "wait 1");
        // Each button is tapped twice but pays 5 once: 5 + 5 = 10.
        Assert.Equal(5 + 5, g.Coins);
        g = g.Restart();
        Assert.True(g.Root.userdata.record.RateGame && g.Root.userdata.record.isSendFeedback);
        g.Do("tap OnClickRate", "tap OnClickFeedback", "wait 1");
        // After a restart, tapping both again still pays nothing.
        Assert.Equal(10, g.Coins);
        Assert.Contains("achieveCnt \"2/63\"", g.Do("tap OnClickAchievement", "wait 2", "show"));
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void OptionTogglesSurviveARestart()
    {
        var g = new Game();
        bool notice = g.Root.options.record.notice;
        // All three toggles are flipped, and the popup is closed before the restart.
        g.Do("tap OnClickOption", "wait 1", "tap OnClickSettingBGM", "tap OnClickSettingSfx", "tap OnClickSettingNoti",
            "tap OnClickClose", "wait 1");
        g = g.Restart();
        Assert.False((bool)g.Get("BMSoundHelper", "EnableBGM"));
        Assert.False((bool)g.Get("BMSoundHelper", "EnableSFX"));
        // The notice option is compared with its starting value, whatever that was, so the check
        // holds either way.
        Assert.Equal(!notice, (bool)g.Root.options.record.notice);

        g.Do("tap OnClickOption", "wait 1");
        // The reopened popup must show the saved states on its buttons, not only in the records.
        var popup = g.Call("GameHost", "Find", "OptionPopup").GetComponent(g.Type("OptionPopupHandler"));
        Assert.False((bool)popup.bgmButton.IsOn);
        Assert.False((bool)popup.sfxButton.IsOn);
        Assert.Equal(!notice, (bool)popup.notiButton.IsOn);
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void PushedCoinGiftIsPaid()
    {
        var g = new Game();
        // The pushed gift pays on arrival, and Claim only closes the popup, so coins stay at 30
        // both before and after.
        var shown = g.Do("push gamecoin 30", "wait 1", "show");
        Assert.Equal("RewardPopup", g.Popup);
        Assert.Contains("txt_coins \"+30\"", shown);
        Assert.Equal(30, g.Coins);
        g.Do("tap OnClickClaim", "wait 1");
        Assert.Null(g.Popup);
        Assert.Equal(30, g.Coins);
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void ModeLockPopupsSellExpertAndDailyForFiveHundred()
    {
        var g = new Game();
        g.GiveCoins(1000);
        var shown = g.Do("open ModeLockPopup", "wait 1", "show");
        Assert.Contains("packPrice \"500\"", shown);
        g.Do("tap OnClickBuy", "wait 1");
        Assert.Null(g.Popup);
        Assert.True(g.Root.ExpertPackages[0].record.opened);
        Assert.True(g.Root.ExpertPackages[0].levels[0].record.opened);
        Assert.Equal(500, g.UsedCoins());
        // Spending 500 crosses 100, 300 and 500 used, paying 5 + 7 + 10. That gives 500 + 22 =
        // 522.
        Assert.Equal(500 + 5 + 7 + 10, g.Coins);                      // Use100/300/500Coins

        g.Root.userdata.record.openDailyMode = false;
        g.Do("open DailyLockPopup", "wait 1", "tap OnClickBuy", "wait 1");
        Assert.Null(g.Popup);
        Assert.True(g.Root.userdata.record.openDailyMode);
        Assert.Equal(1000, g.UsedCoins());
        // 522 - 500 = 22, and 1000 used crosses 700 and 900 for 12 + 15, so 22 + 27 = 49.
        Assert.Equal(22 + 12 + 15, g.Coins);                          // Use700/900Coins
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void ProgressAndCoinsSurviveARestart()
    {
        var g = new Game();
        g.Do("tap OnClickPlay", "wait 2");
        g.Solve();
        g.GiveCoins(40);
        g = g.Restart();
        // The level-1 clear pays 5 and the gift 40, so 45 must survive the restart.
        Assert.Equal(45, g.Coins);
        var avocado = g.Root.packages[0];
        Assert.Equal(3, (int)avocado.levels[0].record.starCnt);
        Assert.True(avocado.levels[0].record.isClear);
        // Clearing level 1 opened level 2, and that flag is saved too.
        Assert.True(avocado.levels[1].record.opened);
        var shown = g.Do("tap OnClickClassic", "wait 2", "show");
        Assert.Contains("episodeNameOpen \"Avocado\" earn \"3\"", shown);
        Assert.Contains("coinCount \"45\"", shown);
        Assert.Empty(g.Errors);
    }
}
