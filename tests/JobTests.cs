using System.Linq;
using Xunit;

public class JobTests
{
    [Fact]
    public void StartReachesMenuAfterSplashAndPlayOpensANewGame()
    {
        using Player player = new Player();
        string output = player.Play("tap play");

        string beforeMenu = output.Substring(0, output.IndexOf("== Menu =="));
        Assert.Contains("[ads] initSDK", beforeMenu);
        Assert.Contains("[ads] showSplash", beforeMenu);
        Assert.Contains("[analytics] session started", beforeMenu);
        string[] game = Player.Screen(output, "tap play");
        Assert.Equal("== Game ==", game[0]);
        Assert.All(Player.Board(game), row => Assert.Equal("..........", row));
        Assert.Equal(3, game.Count(l => l.StartsWith("slot ") && !l.EndsWith("empty")));
    }
}
