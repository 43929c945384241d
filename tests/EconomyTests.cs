/*
 * Checks the coin and unlock rules through whole runs of Game: packages earned by stars and a
 * cleared last level, buys one coin short, buys at the exact price, quests paid once, and expert
 * star quests. Each test seeds state by writing into the save records under g.Root or by giving
 * coins. It then drives the menus with typed commands and reads back coins, used-coin totals,
 * popups and quest states. Expected coin counts are written as sums of prices and quest rewards,
 * so a changed price or reward shows up as an exact mismatch. Restart reopens the same save to
 * check what persists.
 */
using System;
using Xunit;

/// <summary>The rules the menu jobs rest on: package unlocks by stars, spending the wallet, quests paid once.</summary>
public class EconomyTests
{
    [Fact]
    public void PackageOpensByItselfOnlyWithItsStarsAndThePreviousPackageCleared()
    {
        var g = new Game();
        var avocado = g.Root.packages[0];
        // Nine levels at 3 stars and the tenth at 2 give 27 + 2 = 29 stars. Level index 19 is
        // marked clear, so only the star count keeps Blackberry shut.
        for (int i = 0; i < 10; i++) avocado.levels[i].record.starCnt = i < 9 ? 3 : 2;   // 29 stars, one short
        avocado.levels[19].record.isClear = true;
        // The locked entry prints the stars still needed next to the package name, so one assert
        // checks both the 30-star threshold and which package stays shut.
        var shown = g.Do("tap OnClickClassic", "wait 2", "show");
        Assert.Contains("need \"30\" episodeNameClose \"Blackberry\"", shown);
        Assert.False(g.Root.packages[1].record.opened);

        avocado.levels[9].record.starCnt = 3;                                             // 30 stars, last level not clear
        avocado.levels[19].record.isClear = false;
        // The test leaves and re-enters Classic so the package list is built again from the edited
        // records.
        shown = g.Do("tap OnClickBack", "wait 2", "tap OnClickClassic", "wait 2", "show");
        Assert.Contains("episodeNameClose \"Blackberry\"", shown);
        Assert.False(g.Root.packages[1].record.opened);

        avocado.levels[19].record.isClear = true;                                         // both: it opens, and stays open
        g.Do("tap OnClickBack", "wait 2", "tap OnClickClassic", "wait 2");
        Assert.True(g.Root.packages[1].record.opened);
        // Restart reopens the same save file, so the opened flag must have been written out, not
        // only held in memory.
        g = g.Restart();
        Assert.True(g.Root.packages[1].record.opened);
        Assert.False(g.Root.packages[2].record.opened);                                   // 60 stars and Blackberry cleared needed
        Assert.Empty(g.Errors);
    }

    /// <summary>
    /// Every buy path reached with too few coins must open StorePopup, leave the wallet as it was
    /// and leave the target locked.
    /// </summary>
    [Fact]
    public void BuyPathsOneCoinShortSpendNothingAndSendToTheStore()
    {
        var g = new Game();
        // Opening the store once takes that quest's reward up front. Later redirects to StorePopup
        // then add nothing, and 5 + 94 = 99 is one below the 100 price.
        g.Do("tap OnClickShop", "wait 1", "tap OnClickClose", "wait 1");                  // EnterStore pays its 5 now
        g.GiveCoins(94);
        g.Do("tap OnClickClassic", "wait 2", "tap OnClickPackage package#2", "wait 1", "tap OnClickBuy", "wait 1");
        Assert.Equal("StorePopup", g.Popup);
        Assert.Equal(99, g.Coins);
        Assert.False(g.Root.packages[1].record.opened);

        g.GiveCoins(400);
        // Daily mode is forced shut so the daily buy has a locked state to fail on.
        g.Root.userdata.record.openDailyMode = false;
        foreach (var popup in new[] { "ModeLockPopup", "DailyLockPopup" })
        {
            // 99 + 400 = 499, one below the 500 these popups charge. The two closes dismiss what
            // the previous attempt left open before the next popup is opened.
            g.Do("tap OnClickClose", "wait 1", "tap OnClickClose", "wait 1", "open " + popup, "wait 1", "tap OnClickBuy", "wait 1");
            Assert.Equal("StorePopup", g.Popup);
            Assert.Equal(499, g.Coins);
        }
        Assert.False(g.Root.ExpertPackages[0].record.opened);
        Assert.False(g.Root.userdata.record.openDailyMode);

        g.Do("tap OnClickClose", "wait 1", "tap OnClickClose", "wait 1", "tap OnClickPackage package#1", "wait 2", "tap OnClick level1", "wait 2");
        // Spending 480 straight from the wallet leaves 19, one below the hint's price of 20. The
        // assert on UsedCoins shows that Wallet.Use alone does not add to the used-coin count.
        g.Call("PriveLio.Wallet", "Use", "gamecoin", 480, null);
        g.Do("tap OnClickHint", "wait 1");
        Assert.Equal("StorePopup", g.Popup);
        Assert.Equal(19, g.Coins);
        Assert.False(g.Root.userdata.record.UseFirstHint);
        Assert.Equal(0, g.UsedCoins());
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void BuyingAtThePriceSpendsItAllAndCountsTowardUseCoinsQuests()
    {
        var g = new Game();
        g.GiveCoins(100);
        // 100 coins exactly meet the price and leave 0, and crossing 100 used coins then pays 5.
        g.Do("tap OnClickClassic", "wait 2", "tap OnClickPackage package#2", "wait 1", "tap OnClickBuy", "wait 1");
        Assert.True(g.Root.packages[1].record.opened);
        Assert.Equal(100, g.UsedCoins());
        Assert.Equal(0 + 5, g.Coins);                                                     // Use100Coins

        g.GiveCoins(15);
        // 5 + 15 = 20, exactly one hint. Used coins go from 100 to 120.
        g.Do("tap OnClickPackage package#1", "wait 2", "tap OnClick level1", "wait 2", "tap OnClickHint", "wait 1");
        Assert.Null(g.Popup);
        Assert.Equal(0 + 5, g.Coins);                                                     // UseFirstHint's 5 back
        Assert.Equal(120, g.UsedCoins());
        Assert.True(g.Root.userdata.record.UseFirstHint);

        g.GiveCoins(180);
        g.Do("tap OnClickHint", "wait 1");
        // 5 + 180 = 185, and a second hint at 20 leaves 165. 140 used crosses no quest threshold.
        Assert.Equal(185 - 20, g.Coins);                                                  // 140 used: no quest
        g.Do("open ModeLockPopup", "wait 1", "tap OnClickBuy", "wait 1");
        Assert.Equal("StorePopup", g.Popup);                                              // 165 < 500
        Assert.Equal(165 + 5, g.Coins);                                                   // only EnterStore's 5
        Assert.Equal(140, g.UsedCoins());
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void RewardedQuestsPayOnceAcrossRepeatsAndRestarts()
    {
        var g = new Game();
        g.Root.packages[0].levels[0].record.starCnt = 3;
        // The clear and coin-use events are fired through the delegates the handlers hold in
        // static members, without playing a level. When a delegate is null, the call is skipped.
        Action<Game> clearAvocado1 = x => ((Delegate)x.Get("LevelClearPopupHandler", "OnClearedLevel"))?.DynamicInvoke(0, 0);
        Action<Game> useCoin = x => ((Delegate)x.Get("PackageLockPopupHandler", "onUseCoin"))?.DynamicInvoke();
        clearAvocado1(g);
        // A second clear of the same level must not pay ClearAvocado1Level again, so coins stay at
        // 5.
        clearAvocado1(g);
        Assert.Equal(5, g.Coins);

        g.GiveCoins(200);
        g.Do("tap OnClickClassic", "wait 2");
        // Two buys at 100 spend 200 and cross the 100 mark once. That gives 5 - 200 + 200 + 5 =
        // 10.
        foreach (var package in new[] { "package#2", "package#3" })
            g.Do("tap OnClickPackage " + package, "wait 1", "tap OnClickBuy", "wait 1");
        Assert.Equal(200, g.UsedCoins());
        Assert.Equal(5 + 5, g.Coins);                                                     // Use100Coins once
        // Two rewarded quests: the level-1 clear and Use100Coins.
        Assert.Equal(2, (int)g.Get("PriveLio.Quest.QuestManager", "RewardedCount"));

        g = g.Restart();
        Assert.Equal(10, g.Coins);
        Assert.Equal(2, (int)g.Get("PriveLio.Quest.QuestManager", "RewardedCount"));
        g.Root.packages[0].levels[0].record.starCnt = 3;
        clearAvocado1(g);
        // Firing both events again after a restart leaves coins at 10, so the rewarded state must
        // come from the save.
        useCoin(g);
        Assert.Equal(10, g.Coins);
        Assert.Contains("achieveCnt \"2/63\"", g.Do("tap OnClickAchievement", "wait 2", "show"));
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void ExpertPerfectQuestsCountTheExpertPackagesStars()
    {
        var g = new Game();
        // Each pair ties a package index, 14 to 17, to the quest that should watch that package's
        // stars.
        var quests = new[] { (14, "ClearOstrich60Stars"), (15, "ClearPig60Stars"), (16, "ClearQuail60Stars"), (17, "ClearRaccoon60Stars") };
        // Gives every level of those four packages 3 stars, then fires the expert clear event once
        // so the quests re-check.
        void StarAndClearExpert(dynamic packages)
        {
            foreach (var (pkg, _) in quests)
                foreach (var level in packages[pkg].levels) level.record.starCnt = 3;
            ((Delegate)g.Get("LevelClearPopupHandler", "OnClearedExpertLevel")).DynamicInvoke(0, 0);
        }
        StarAndClearExpert(g.Root.packages);                                                 // the classic packages of those numbers
        // Starring the classic packages at the same indexes must leave the quests TRACKING. They
        // count ExpertPackages only.
        Assert.All(quests, q => Assert.Equal("TRACKING", g.Quest(q.Item2).State.ToString()));
        StarAndClearExpert(g.Root.ExpertPackages);
        Assert.All(quests, q => Assert.Equal("REWARDED", g.Quest(q.Item2).State.ToString()));
        Assert.Empty(g.Errors);
    }
}
