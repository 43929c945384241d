using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>Playing levels as a player does: swipes, the play scene's buttons, its popups, the back key and the cheat keys.</summary>
public class PlayTests
{
    [Fact]
    public void ClearingALevelSavesItsStarsOpensTheNextAndPaysItsReward()
    {
        var g = new Game();
        g.Open(0, 5);
        var show = g.Solve() + g.Do("show");
        Assert.Equal("LevelClearPopup", g.Popup);
        Assert.Contains("txt_clear \"Level 5 cleared!\"", show);
        Assert.Contains("txt_coin \"+5\"", show);
        Assert.Equal(3, Play.Stars(show, "[LevelClearPopup]"));

        show = g.Do("tap OnClickNext", "wait 4", "show");
        Assert.Equal("PlayScene", g.Scene);
        Assert.Null(g.Popup);
        Assert.Contains("epiName \"LEVEL 6\"", show);
        Assert.Contains("coincount \"5\"", show);
        Assert.Empty(g.Errors);

        g = g.Restart();
        var c0 = g.Root.packages[0];
        Assert.True(c0.levels[4].record.isClear);
        Assert.Equal(3, (int)c0.levels[4].record.starCnt);
        Assert.True(c0.levels[5].record.opened);
        Assert.False(c0.levels[6].record.opened);
        Assert.Equal(5, g.Coins);
    }

    [Fact]
    public void WastingTheMovesFailsAndRetryStartsTheLevelAgain()
    {
        var g = new Game();
        g.Open(0, 5);
        var start = Play.Rows(g.Do("show"));
        g.Do("swipe 1 4 down", "wait 2", "swipe 1 4 down", "wait 2", "swipe 1 4 down", "wait 2");   // O with O: turns that change nothing
        Assert.Equal("FailPopup", g.Popup);
        Assert.False(g.Root.packages[0].levels[4].record.isClear);

        var show = g.Do("tap OnClickRetry", "wait 3", "show");
        Assert.Null(g.Popup);
        Assert.Equal("PlayScene", g.Scene);
        Assert.Equal("0", Play.Text(show, "turnSpend"));
        Assert.Equal(3, Play.Stars(show, "[PlayScene]"));
        Assert.Equal(start, Play.Rows(show));
        g.Solve();
        Assert.Equal("LevelClearPopup", g.Popup);
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void TheTutorialAcceptsOnlyTheHintedSwap()
    {
        var g = new Game();
        g.Do("tap OnClickPlay", "wait 3");
        // per level L1..L4 a swipe the board would take outside the tutorial (into an empty cell or onto another block)
        var wrong = new[] { "swipe 3 6 left", "swipe 3 6 right", "swipe 5 6 right", "swipe 3 6 right" };
        for (int n = 1; n <= 4; n++)
        {
            var before = g.Do("show");
            Assert.Contains($"epiName \"LEVEL {n}\"", before);
            var after = g.Do(wrong[n - 1], "wait 2", "show");
            Assert.Equal(Play.Rows(before), Play.Rows(after));
            Assert.Equal("0", Play.Text(after, "turnSpend"));
            g.Solve();
            Assert.Equal("LevelClearPopup", g.Popup);
            Assert.True(g.Root.packages[0].levels[n - 1].record.isClear);
            if (n < 4) g.Do("tap OnClickNext", "wait 4");
        }
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void AHintCostsTwentyCoinsResetsTheBoardAndForcesItsStep()
    {
        var g = new Game();
        g.GiveCoins(30);
        g.Open(0, 9);
        var start = Play.Rows(g.Do("show"));
        g.Do("swipe 3 6 right", "wait 2");
        var show = g.Do("tap OnClickHint", "wait 1", "show");
        int coins = 10 + g.Quest("UseFirstHint").RewardCount;  // the first hint also achieves a quest
        Assert.Equal(coins, g.Coins);
        Assert.Equal(coins.ToString(), Play.Text(show, "coincount"));
        Assert.Equal(start, Play.Rows(show));
        Assert.Contains("hint_vert", show);                     // the first hint: 0,5 down
        Assert.True(g.Root.userdata.record.UseFirstHint);
        Assert.Equal(20, (int)g.Root.userdata.record.usedCoinCount);

        Assert.Equal(start, Play.Rows(g.Do("swipe 3 6 right", "wait 2", "show")));
        show = g.Do("swipe 0 5 down", "wait 2", "show");
        Assert.Equal("1", Play.Text(show, "turnSpend"));         // the count started again with the board
        Assert.DoesNotContain("hint_vert", show);

        g.Do("tap OnClickHint", "wait 1");
        Assert.Equal("StorePopup", g.Popup);
        Assert.Equal(coins + g.Quest("EnterStore").RewardCount, g.Coins);   // nothing spent; the first visit to the store is a quest
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void PauseAndTheBackKey()
    {
        var g = new Game();
        g.Open(0, 5);
        g.Do("key Escape", "wait 1");
        Assert.Equal("PausePopup", g.Popup);
        g.Do("tap OnClickResume", "wait 1");
        Assert.Null(g.Popup);
        Assert.Equal("PlayScene", g.Scene);
        g.Do("tap OnClickPause", "wait 1");
        Assert.Equal("PausePopup", g.Popup);
        g.Do("tap OnClickStage", "wait 2");
        Assert.Equal("LevelScene", g.Scene);
        g.Do("key Escape", "wait 2", "key Escape", "wait 2");
        Assert.Equal("MainScene", g.Scene);
        g.Do("key Escape", "wait 1");
        Assert.Equal("EXITPopup", g.Popup);
        g.Do("tap OnClickNo", "wait 1");
        Assert.Null(g.Popup);
        Assert.Equal("MainScene", g.Scene);
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void ClearingTheLastLevelClearsThePackageAndPaysItsReward()
    {
        var g = new Game();
        g.Open(0, 20);
        g.Solve();
        Assert.Equal("LevelClearPopup", g.Popup);
        int coins = g.Coins;                                    // quests for the package may have paid already
        var show = g.Do("tap OnClickNext", "wait 2", "show");
        Assert.Equal("PackageClearPopup", g.Popup);
        Assert.Contains("txt_complete \"Avocado Completed!\"", show);
        Assert.Contains("txt_coin \"+10\"", show);
        Assert.Equal(coins + 10, g.Coins);
        Assert.True(g.Root.packages[0].record.isClear);
        Assert.True(g.Root.packages[1].levels[0].record.opened);

        show = g.Do("tap OnClickOK", "wait 3", "show");
        Assert.Equal("PackageScene", g.Scene);
        Assert.Contains("episodeNameOpen \"Blackberry\"", show);
        Assert.Empty(g.Errors);

        g.Do(g.Package(0), "wait 2", "tap OnClick level20", "wait 3");  // a second clear: no package popup, no reward
        g.Solve();
        g.Do("tap OnClickNext", "wait 3");
        Assert.Equal("PackageScene", g.Scene);
        Assert.Equal(coins + 10, g.Coins);
        Assert.Empty(g.Errors);

        g = new Game();                                         // in Expert: the next Expert package
        g.Open(0, 20, expert: true);
        g.Solve();
        Assert.True(g.Root.ExpertPackages[1].levels[0].record.opened);
        Assert.False(g.Root.packages[1].levels[0].record.opened);
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void CheatKeysClearEveryEarlierLevelAndReplayTheWholeSolution()
    {
        var g = new Game();
        g.Open(1, 3, progress: false);
        g.Do("key S", "wait 1");
        var c0 = ((System.Array)g.Root.packages[0].levels).Cast<dynamic>().ToList();
        var c1 = g.Root.packages[1].levels;
        Assert.All(c0.Concat(new[] { c1[0], c1[1] }), l => Assert.True(l.record.opened && l.record.isClear && l.record.starCnt == 3));
        Assert.False(c1[2].record.isClear);
        Assert.False(c1[3].record.opened);
        Assert.Equal("66", Play.Text(g.Do("key Escape", "wait 1", "tap OnClickStage", "wait 2", "show"), "starCount"));   // the stars earned: 20 + 2 levels

        g = new Game();
        g.Open(0, 9, progress: false);
        var start = Play.Rows(g.Do("show"));
        var show = g.Do("key H", "wait 1", "show");
        Assert.Contains("hint_vert", show);                     // the first of its two hints: 0,5 down
        Assert.Equal(start, Play.Rows(g.Do("swipe 3 6 right", "wait 2", "show")));
        show = g.Do("swipe 0 5 down", "wait 2", "show");
        Assert.Contains("hint_hori", show);                     // then 0,6 right
        Assert.Equal(start, Play.Rows(g.Do("key H", "wait 1", "show")));   // again: from the start
        g.Solve();
        Assert.Equal("LevelClearPopup", g.Popup);
        Assert.Equal(0, g.Coins);
        Assert.Empty(g.Errors);
    }
}

/// <summary>Test helpers: reaching a level, playing its solution, reading the renderer's output.</summary>
static class Play
{
    static readonly string[] Ways = { "up", "right", "down", "left" };

    /// <summary>Opens level num of classic (or expert) package pkg as the game saves it, every earlier level of the mode cleared with 3 stars
    /// unless progress is false, then taps from the main menu to it.</summary>
    public static string Open(this Game g, int pkg, int num, bool expert = false, bool progress = true)
    {
        var packs = expert ? g.Root.ExpertPackages : g.Root.packages;
        for (int p = 0; p <= pkg; p++)
        {
            packs[p].record.opened = true;
            packs[p].SaveContext();
            for (int i = 0; i < (p < pkg ? 20 : num); i++)
            {
                var level = packs[p].levels[i];
                if (i == num - 1 && p == pkg) level.record.opened = true;
                else if (progress) { level.record.opened = level.record.isClear = true; level.record.starCnt = 3; }
                level.SaveContext();
            }
        }
        return g.Do(expert ? "tap OnClickExpert" : "tap OnClickClassic", "wait 2") + g.Do(g.Package(pkg), "wait 2", $"tap OnClick level{num}", "wait 3");
    }

    /// <summary>The command that taps package pkg on the package scene (pooled items, in no fixed order).</summary>
    public static string Package(this Game g, int pkg)
    {
        for (int n = 1; ; n++)
        {
            var item = g.Call("GameHost", "Find", "package#" + n);
            if (item == null || item.GetComponent("PackageHandler").package.index == pkg) return "tap OnClickPackage package#" + n;
        }
    }

    public static dynamic Quest(this Game g, string id)
        => ((System.Collections.IEnumerable)g.Get("PriveLio.Quest.QuestManager", "Quests")).Cast<dynamic>().Single(q => q.ID == id);

    /// <summary>Swipes the current level's hints in order, letting the board settle after each.</summary>
    public static string Solve(this Game g)
        => g.Do(((System.Array)g.Root.currentLevel.hint).Cast<dynamic>().SelectMany(h => new[] { $"swipe {h.x} {h.y} {Ways[h.hintType]}", "wait 2" }).Append("wait 2").ToArray());

    /// <summary>The board's 7 rows in the last show: a cell is its colour's letter (or .) and # for ivy, * for ice.</summary>
    public static string[] Rows(string show)
        => show.Split('\n').Where(l => l.StartsWith("  |")).TakeLast(7).Select(l => l.Trim().Trim('|').TrimEnd()).ToArray();

    /// <summary>The last text shown by the named text mesh.</summary>
    public static string Text(string show, string name)
        => Regex.Matches(show, name + " \"([^\"]*)\"").Last().Groups[1].Value;

    /// <summary>Stars shown on a screen ("[PlayScene]", "[LevelClearPopup]") in the last show.</summary>
    public static int Stars(string show, string screen)
    {
        var part = show.Substring(show.LastIndexOf(screen));
        int end = part.IndexOf("\n[", 1);
        return Regex.Matches(end < 0 ? part : part.Substring(0, end), @"\bstars\d\b").Count;
    }
}
