/*
 * A fresh run must land on MainScene with no recorded errors.
 */
using Xunit;

public class BootTests
{
    [Fact]
    public void BootsToTheMainMenu()
    {
        var game = new Game();
        Assert.Equal("MainScene", game.Scene);
        Assert.Empty(game.Errors);
    }
}
