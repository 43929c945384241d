/*
 * Drives the level editor scene as its inspector would: fields on the conditions object are set by
 * name, its buttons are tapped with arguments, and tiles are painted with swipes on the board.
 * Each test runs in a new temp folder made the current directory, so the package files under
 * Assets/Data/text start empty and are removed in Dispose. The helpers read those JSON files back
 * and reduce them to short strings of tile columns and level numbers, so a reorder, copy or delete
 * is checked in one assert. Board reads the painted grid from the printed scene.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>The level editor (EditScene), driven as its inspector would; each test writes its files in a temp folder.</summary>
public class EditorServiceTests : IDisposable
{
    /// <summary>
    /// prev keeps the working directory to restore afterwards. dir gets a Guid, so each test
    /// instance writes into a folder no other test sees.
    /// </summary>
    readonly string prev = Directory.GetCurrentDirectory(), dir = Path.Combine(Path.GetTempPath(), "privelio-editor", Guid.NewGuid().ToString());
    readonly Game g;

    public EditorServiceTests()
    {
        Directory.CreateDirectory(dir);
        // The current directory is switched before Game is built, so the relative paths the editor
        // writes, and the File helper reads, land in the temp folder.
        Directory.SetCurrentDirectory(dir);
        g = new Game();
        // Every test starts on EditScene editing a package named Pkg.
        g.Do("open EditScene", "wait 1", "set conditions packageName Pkg");
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(prev);
        // Restores the directory first, then deletes the folder recursively with everything the
        // editor wrote.
        Directory.Delete(dir, true);
    }

    /// <summary>
    /// Reads Assets/Data/text/&lt;name&gt;.txt relative to the current directory and parses it as
    /// JSON. A package's levels live in &lt;pkg&gt;_package.
    /// </summary>
    static JsonNode File(string name) => JsonNode.Parse(System.IO.File.ReadAllText("Assets/Data/text/" + name + ".txt"));
    static JsonArray Levels(string pkg = "Pkg") => File(pkg + "_package").AsArray();
    // Per level, the column of its one tile in the top row ("012": level 1 has it at x 0, level 2 at x 1 ...).
    static string Tops(string pkg = "Pkg") => string.Concat(Levels(pkg).Select(l => l["map"][0].AsArray().Select(v => (int)v).ToList().FindIndex(v => v != 0)));
    /// <summary>
    /// Joins each level's num in file order, so three levels numbered in order read "123".
    /// </summary>
    static string Nums(string pkg = "Pkg") => string.Concat(Levels(pkg).Select(l => (int)l["num"]));
    /// <summary>
    /// Keeps only the printed lines that start with "  |", trimmed, one per board row; index 0 is
    /// the top row.
    /// </summary>
    string[] Board() => g.Do("show").Split('\n').Where(l => l.StartsWith("  |")).Select(l => l.Trim()).ToArray();
    /// <summary>
    /// The EditLevelConditions component on the object named conditions, read dynamically so its
    /// fields can be checked after a load.
    /// </summary>
    dynamic Conditions => g.Call("GameHost", "Find", "conditions").GetComponent(g.Type("EditLevelConditions"));

    // Three levels A, B, C with a red, green, blue tile at x 0, 1, 2 of the top row.
    void ThreeLevels(string pkg = "Pkg")
    {
        // For each level it picks a colour, paints one tile in the top row and saves; New starts
        // the next level.
        g.Do("set conditions packageName " + pkg, "tap OnClickRed", "swipe 0 0", "tap SaveLevel conditions 0",
            "tap New conditions 0", "tap OnClickGreen", "swipe 1 0", "tap SaveLevel conditions 1",
            "tap New conditions 0", "tap OnClickBlue", "swipe 2 0", "tap SaveLevel conditions 2");
        Assert.Equal("012", Tops(pkg));
    }

    [Fact]
    public void SaveWritesTheLevelAndLoadShowsItAgain()
    {
        // Swipe arguments are x then y, so red lands at x 2 and x 4 of row 3. Hints are separated
        // by " / ", each written as x,y and a letter.
        g.Do("tap OnClickRed", "swipe 2 3", "swipe 4 3", "set conditions move 2", "set conditions rewardCoin 5",
            "set conditions hints 2,3,r / 4,3,l", "tap SaveLevel conditions 0");
        var level = Assert.Single(Levels());
        Assert.Equal(1, (int)level["num"]);
        Assert.Equal(2, (int)level["moveCnt"]);
        Assert.Equal(5, (int)level["rewardCoin"]);
        // Red's stored value is taken from the BLOCKCOLOR enum so the map check does not rest on a
        // literal.
        int red = Convert.ToInt32(Enum.Parse(g.Type("BLOCKCOLOR"), "RED"));
        Assert.Equal(new[] { 0, 0, red, 0, red, 0, 0 }, level["map"][3].AsArray().Select(v => (int)v));
        // The second hint, written with l, is stored with hintType 3 and x 4.
        Assert.Equal(3, (int)level["hint"][1]["hintType"]);
        Assert.Equal(4, (int)level["hint"][1]["x"]);

        g.Do("set conditions move 3", "tap SaveLevel conditions 0");   // an update, not a second level
        Assert.Equal(3, (int)Assert.Single(Levels())["moveCnt"]);

        // The board and hints are wiped so that LoadLevel has to restore both from the file.
        g.Do("tap OnClickClear", "set conditions hints x");
        Assert.All(Board(), row => Assert.Equal("|. . . . . . . |", row));
        g.Do("tap LoadLevel conditions 1");
        Assert.Equal("|. . R . R . . |", Board()[3]);
        Assert.Equal("2,3,r / 4,3,l", (string)Conditions.hints);
        // 3 is the value from the update, not the first save's 2.
        Assert.Equal(3, (int)Conditions.move);
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void NewAppendsAndInsertPutsInAnEmptyLevel()
    {
        g.Do("tap OnClickRed", "swipe 0 0", "tap SaveLevel conditions 0", "tap New conditions 0");
        Assert.Equal("0-1", Tops());   // -1: no tile
        // New after one saved level appends level 2 and points levelIndex at it.
        Assert.Equal(2, (int)Conditions.levelIndex);
        Assert.Equal("|. . . . . . . |", Board()[0]);
        g.Do("tap Add conditions 0");
        // Add puts an empty level in front: "-10-1" reads as -1, 0, -1. Nums staying "123" shows
        // the levels are renumbered.
        Assert.Equal("-10-1", Tops());
        Assert.Equal("123", Nums());
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void SwapCopyAndDeleteRewriteThePackage()
    {
        ThreeLevels();
        // "012" becomes "021": the second and third levels trade places and the board shows the
        // blue one.
        g.Do("tap ChangeLevel conditions 1 2");
        Assert.Equal("021", Tops());
        Assert.Equal("|. . B . . . . |", Board()[0]);   // the changed level
        // "021" becomes "020", while the numbers stay 1, 2, 3.
        g.Do("tap CopyLevel conditions 2 0");   // the third gets a copy of the first
        Assert.Equal("020", Tops());
        Assert.Equal("|R . . . . . . |", Board()[0]);
        Assert.Equal("123", Nums());
        // Removing the first level leaves "20", and the board moves to the level that took its
        // place.
        g.Do("tap DeleteLevel conditions 0");
        Assert.Equal("20", Tops());
        Assert.Equal("|. . B . . . . |", Board()[0]);   // the level now at that place
        g.Do("tap LoadLevel conditions 2", "tap DeleteLevel conditions 1");   // the last one: the one before it is shown
        Assert.Equal("2", Tops());
        Assert.Equal("1", Nums());
        Assert.Equal("|. . B . . . . |", Board()[0]);
        // After the last level is deleted, the package file still exists and holds an empty array.
        g.Do("tap DeleteLevel conditions 0");   // the only one
        Assert.Empty(Levels());
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void NewPackageWritesItsFileAndListsItInPackages()
    {
        // The red tile painted before NewPackage does not carry into the new package's level.
        g.Do("tap OnClickRed", "swipe 0 0", "set conditions newPackageName Fresh", "tap NewPackage conditions",
            "set conditions newPackageName Second", "tap NewPackage conditions");
        var packages = File("packages").AsArray();
        Assert.Equal(new[] { "Fresh", "Second" }, packages.Select(p => (string)p["name"]));
        Assert.Equal(new[] { "Fresh", "Second" }, packages.Select(p => (string)p["key"]));
        // Both name and key come from newPackageName, and index follows creation order: 0, then 1.
        Assert.Equal(new[] { 0, 1 }, packages.Select(p => (int)p["index"]));
        var level = File("Fresh_package").AsArray().Single();
        Assert.Equal(1, (int)level["moveCnt"]);
        Assert.All(level["map"].AsArray().SelectMany(r => r.AsArray()), v => Assert.Equal(0, (int)v));   // New package starts empty
        Assert.All(Board(), row => Assert.Equal("|. . . . . . . |", row));
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void PortingCollectsLevelsIntoANewPackage()
    {
        ThreeLevels("Src");
        // Each porting entry names a package and a level number. Src_3 then Src_1 give tops "20"
        // and new numbers "12", while Nope_1 names a package with no file.
        g.Do("set conditions porting Src_3,Nope_1,Src_1", "set conditions portingPackage Dst", "tap Porting conditions");
        Assert.Equal("20", Tops("Dst"));
        Assert.Equal("12", Nums("Dst"));
        g.Do("set conditions packageName Dst", "tap LoadLevel conditions 1");   // the named package, not the last one written
        Assert.Equal("|. . B . . . . |", Board()[0]);
        // The error names the missing package file. The other levels are still written.
        Assert.Contains(g.Errors, e => e.Contains("Nope_package"));   // a missing package is reported and left out
    }

    [Fact]
    public void PlayTestSavesAndPlaysTheEditedLevel()
    {
        // Level 0 is saved first, then levelIndex 1 is chosen and row 6 is painted blue at x 3, 5
        // and 6 with one hint. Play saves this level and starts it.
        g.Do("tap SaveLevel conditions 0", "set conditions levelIndex 1", "tap OnClickBlue", "swipe 3 6", "swipe 5 6", "swipe 6 6",
            "set conditions hints 3,6,r", "tap OnClickPlay", "wait 2");
        Assert.Equal("PlayScene", g.Scene);
        Assert.Equal("|. . . B . B B |", Board()[6]);
        // Blue is stored as 1, and the map on disk matches the board played.
        Assert.Equal(new[] { 0, 0, 0, 1, 0, 1, 1 }, Levels().Single()["map"][6].AsArray().Select(v => (int)v));   // saved first
        // A hint written with r is stored with hintType 1.
        Assert.Equal(1, (int)g.Root.currentLevel.hint[0].hintType);
        Assert.Equal(1, (int)g.Root.currentLevel.num);
        // The swipe follows the hint, and the level-clear popup appears after the wait.
        g.Do("swipe 3 6 right", "wait 4");
        Assert.Equal("LevelClearPopup", g.Popup);
        Assert.Empty(g.Errors);
    }

    [Fact]
    public void BackKeyLeavesOnlyWhenTheAlertIsAnsweredYes()
    {
        // Escape opens an alert. "no" keeps EditScene and "yes" returns to MainScene.
        g.Do("key Escape", "answer no", "wait 1");
        Assert.Equal("EditScene", g.Scene);
        g.Do("key Escape", "answer yes", "wait 1");
        Assert.Equal("MainScene", g.Scene);
        Assert.Empty(g.Errors);
    }
}
