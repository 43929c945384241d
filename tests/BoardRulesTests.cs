using Xunit;

/// <summary>The board's rules, played on levels of the game's content (board rows as the renderer shows them, y=0 on top).</summary>
public class BoardRulesTests
{
    static string[] Rows(params string[] bottom)
    {
        var rows = new string[7];
        for (int y = 0; y < 7; y++) rows[y] = y < 7 - bottom.Length ? ". . . . . . ." : bottom[y - 7 + bottom.Length];
        return rows;
    }

    [Fact]
    public void RunsOfThreeClearRunsOfTwoStayAndBlocksFallWithoutRefill()
    {
        var g = new Game();
        g.Open(0, 7);                                           // . G O G / . O G O
        Assert.Equal(Rows(". O G G . . .", ". O G O . . ."), Play.Rows(g.Do("swipe 1 5 right", "wait 2", "show")));   // only runs of two
        g.Do("swipe 2 5 left", "wait 2", "swipe 2 5 down", "wait 2");   // back, then G G G over O O O
        Assert.Equal("LevelClearPopup", g.Popup);

        g = new Game();
        g.Open(0, 12);
        var show = g.Do("swipe 4 4 up", "wait 2", "show");      // B B B down column 4 clears, the G above falls to the floor
        Assert.Equal(Rows(". . . V . . .", ". . . G . . .", ". . . V . . .", ". . . V G G ."), Play.Rows(show));

        g = new Game();
        g.Open(0, 9);                                           // V . R / R V V R
        show = g.Do("swipe 0 5 down", "wait 2", "show");        // V V V clears, R falls into column 0 and 2: three blocks left, none new
        Assert.Equal(Rows("R . R R . . ."), Play.Rows(show));

        g = new Game();
        g.Open(0, 5);
        show = g.Do("swipe 1 3 right", "wait 2", "show");       // the top V moves over an empty column and drops onto the O
        Assert.Equal(Rows(". O . . . . .", ". O V . . . .", ". V O V . . ."), Play.Rows(show));
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void IvyCannotBeMovedAndClearsWhenMatched()
    {
        var g = new Game();
        g.Open(0, 13);
        var start = Rows(". . . V R V V", ". . . R#O R O", ". . . R R O R");
        Assert.Equal(start, Play.Rows(g.Do("show")));
        var show = g.Do("swipe 3 5 right", "wait 2", "swipe 4 5 left", "wait 2", "swipe 3 6 up", "wait 2", "show");
        Assert.Equal(start, Play.Rows(show));
        Assert.Equal("0", Play.Text(show, "turnSpend"));
        show = g.Do("swipe 3 4 right", "wait 2", "show");      // V V V in the row and R R# R down column 3
        Assert.Equal(Rows(". . . . O R O", ". . . . R O R"), Play.Rows(show));
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void IceCannotBeMovedAndLosesItsIceButStaysWhenMatched()
    {
        var g = new Game();
        g.Open(0, 15, expert: true);
        var start = Rows(". . . . B R O", ". . . . R B O", ". B . B B*O R");
        Assert.Equal(start, Play.Rows(g.Do("show")));
        var show = g.Do("swipe 4 6 left", "wait 2", "swipe 3 6 right", "wait 2", "swipe 4 5 down", "wait 2", "show");
        Assert.Equal(start, Play.Rows(show));
        Assert.Equal("0", Play.Text(show, "turnSpend"));
        show = g.Do("swipe 5 5 left", "wait 2", "show");       // B B B* down column 4: the two B go, the iced one stays plain
        Assert.Equal(Rows(". . . . . R O", ". . . . . R O", ". B . B B O R"), Play.Rows(show));
        g.Do("swipe 5 6 right", "wait 2", "swipe 1 6 right", "wait 2");   // the rest of the solution: that B now matches like any other
        Assert.Equal("LevelClearPopup", g.Popup);
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void EveryAcceptedSwapIsATurnAndUpIntoAnEmptyCellIsNotAccepted()
    {
        var g = new Game();
        g.Open(0, 9);                                           // moveCnt 2: V . R / R V V R
        var start = Play.Rows(g.Do("show"));
        var show = g.Do("swipe 1 6 up", "wait 2", "swipe 0 6 left", "wait 2", "swipe 5 6 left", "wait 2", "show");   // up into empty, off the edge, an empty cell
        Assert.Equal(start, Play.Rows(show));
        Assert.Equal("0", Play.Text(show, "turnSpend"));
        show = g.Do("swipe 0 5 down", "wait 2", "show");        // with a match
        Assert.Equal("1", Play.Text(show, "turnSpend"));
        show = g.Do("swipe 3 6 right", "wait 2", "show");       // into an empty cell, no match
        Assert.Equal(Rows("R . R . R . ."), Play.Rows(show));
        Assert.Equal("2", Play.Text(show, "turnSpend"));
        show = g.Do("swipe 4 6 left", "wait 2", "show");        // back onto an empty cell
        Assert.Equal("3", Play.Text(show, "turnSpend"));
        Assert.Null(g.Popup);
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void StarsFollowTheTurnsAgainstTheMoveCountAndOnlyABetterScoreIsSaved()
    {
        var g = new Game();
        g.Open(0, 5);                                           // moveCnt 1; 1,4 down swaps O with O: a turn that changes nothing
        var level = g.Root.packages[0].levels[4];
        var show = g.Do("swipe 1 4 down", "wait 2", "show");
        Assert.Equal(3, Play.Stars(show, "[PlayScene]"));
        g.Solve();
        show = g.Do("show");
        Assert.Equal(2, Play.Stars(show, "[LevelClearPopup]"));
        Assert.Contains("title \"Great!\"", show);
        Assert.Equal(2, (int)level.record.starCnt);

        g.Do("tap OnClickRetry", "wait 4");
        show = g.Do("swipe 1 4 down", "wait 2", "swipe 1 4 down", "wait 2", "show");
        Assert.Null(g.Popup);                                   // moveCnt+1 turns: still playing, two stars left
        Assert.Equal(2, Play.Stars(show, "[PlayScene]"));
        g.Solve();                                              // cleared on turn moveCnt+2: a clear, not a fail
        show = g.Do("show");
        Assert.Equal("LevelClearPopup", g.Popup);
        Assert.Equal(1, Play.Stars(show, "[LevelClearPopup]"));
        Assert.Contains("title \"Superb!\"", show);
        Assert.Equal(2, (int)level.record.starCnt);

        g.Do("tap OnClickRetry", "wait 4");
        g.Solve();
        Assert.Equal(3, Play.Stars(g.Do("show"), "[LevelClearPopup]"));
        Assert.Equal(3, (int)level.record.starCnt);
        Assert.Empty(g.Errors);
    }
}
