/*
 * Each test drives one user-visible job of the block puzzle game and checks its printed output.
 * Most tests start the game program through Player, sometimes after seeding save files in its data
 * folder. They then split the output into one step per command and read the board and slots back
 * out of those steps. A few tests build ads, language and pool objects directly instead. Player
 * instances share nothing, so each test starts from an empty data folder unless it saves files
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityBox.Factory;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// One test a job of the game, run through the start program as a user runs it.
public class JobTests
{
    /// <summary>
    /// Ten rows of ten dots, the form Player.Board returns for a board with no filled cell.
    /// </summary>
    private static readonly string[] emptyBoard = Enumerable.Repeat("..........", 10).ToArray();

    [Fact]
    public void StartReachesMenuAfterSplashAndPlayOpensANewGame()
    {
        using Player player = new Player();
        // steps[0] is what the game printed at start-up and steps[i] is what it printed after
        // command i, so a single command gives two steps.
        string[] steps = player.Play("tap play");

        // IndexOf returns -1 if the menu header never appears, and Substring then throws, so this
        // also checks that the menu is reached.
        string beforeMenu = steps[0].Substring(0, steps[0].IndexOf("== Menu =="));
        Assert.Contains("[ads] initSDK", beforeMenu);
        Assert.Contains("[ads] showSplash", beforeMenu);
        Assert.Contains("[analytics] session started", beforeMenu);
        Assert.Contains("== Game ==", steps[1]);
        Assert.Equal(emptyBoard, Player.Board(steps[1]));
        // A new game must fill all three slots.
        Assert.DoesNotContain("empty", Player.Slots(steps[1]));
    }

    [Fact]
    public void PolicyAgreeIsRememberedDisagreeQuitsAndLinksOpenTheirAddresses()
    {
        using Player player = new Player();
        string[] steps = player.Play("tap privacy;tap terms;tap agree");
        Assert.Contains("policy prompt: shown", steps[0]);
        Assert.Contains("[browser] open https://example.com/privacy", steps[1]);
        Assert.Contains("[browser] open https://example.com/terms", steps[2]);
        Assert.Contains("policy prompt: hidden", steps[3]);
        // A second start in the same data folder no longer shows the prompt, which shows the
        // agreement was stored on disk.
        Assert.Contains("policy prompt: hidden", player.Play("quit")[0]);

        using Player other = new Player();
        steps = other.Play("tap disagree;tap play");
        // Disagreeing ends the program, so no prompt follows and "tap play" leaves no step of its
        // own.
        Assert.Equal(2, steps.Length);
        Assert.DoesNotContain("==", steps[1]);
    }

    [Fact]
    public void MenuShowsSavedLabelsAndBannerOpensSettingsAndLeaderboardAndPlays()
    {
        using Player player = new Player();
        // Files are written before the run, so the menu labels must come from disk.
        player.Save(new ScoreData { highScore = 40 }, "ScoreData");
        player.Save(new StarData { starNum = 7 }, "StarData");
        string[] steps = player.Play("tap settings;tap close;tap leaderboard;tap play");
        Assert.Contains("[ads] showBanner banner-1", steps[0]);
        Assert.Contains("high score: 40  stars: 7  settings: closed", steps[0]);
        Assert.Contains("settings: open", steps[1]);
        Assert.Contains("settings: closed", steps[2]);
        Assert.Contains("[leaderboard]", steps[3]);
        Assert.Contains("== Game ==", steps[4]);
    }

    [Fact]
    public void RewardVideoGivesTenStarsInMenuAndGameSavedAtOnce()
    {
        using Player player = new Player();
        Assert.Contains("stars: 10", player.Play("tap video")[1]);
        // A fresh start already shows 10 stars, so the reward was stored as soon as it was given.
        // The in-game video then takes the count from 10 to 20.
        string[] steps = player.Play("tap play;tap video");
        Assert.Contains("stars: 10", steps[0]);
        Assert.Contains("stars: 20", steps[2]);
    }

    [Fact]
    public void SavedGameIsRestoredWithShapesKeepingSlotAndLayoutOverTwoStarts()
    {
        using Player player = new Player();
        // Bottom rows hold an L of three blue cells, one of them a star. Shapes -1, 4 and 3 leave
        // slot 0 empty.
        string[] rows = emptyBoard.Take(8).Concat(new[] { "B.........", "BB*......." }).ToArray();
        // SaveBoard packs the two real shapes into entries 0 and 1 and records slots 1 and 2 in
        // shapeSlotIndex. Slot 0 stays empty only if the game places shapes by that index and not
        // by entry order.
        player.SaveBoard(rows, -1, 4, 3);
        player.Save(new ScoreData { currentScore = 12 }, "ScoreData");
        player.Save(new StarData { starNum = 3 }, "StarData");
        // A second start checks that loading and re-saving does not change the stored game.
        for (int start = 0; start < 2; start++)
        {
            string[] steps = player.Play("tap play");
            Assert.Equal(rows, Player.Board(steps[1]));
            Assert.Contains("score: 12  stars: 3", steps[1]);
            string[] slots = Player.Slots(steps[1]);
            Assert.Equal("empty", slots[0]);
            Assert.Matches("^[R*]{2}/[R*]{2}$", slots[1]);
            Assert.Matches("^[R*]{3}$", slots[2]);
        }
    }

    [Fact]
    public void DropThatFitsFillsAndScoresAndOneThatDoesNotGoesBack()
    {
        using Player player = new Player();
        // The drop at x 1, y 1 lands on the second row from the bottom, since SaveBoard reads row
        // 9 - y. Its two cells give a score of 2. Both drops of slot 1 are expected to miss.
        string[] steps = player.Play("tap play;drag 0 1 1;drag 1 0 0;drag 1 9 9");
        string[] filled = emptyBoard.Take(8).Concat(new[] { ".RR.......", ".........." }).ToArray();
        Assert.Equal(filled, Player.Board(steps[2]));
        Assert.Contains("score: 2 ", steps[2]);
        Assert.Equal("empty", Player.Slots(steps[2])[0]);
        // Steps 3 and 4 are the missed drops. The board, the score and the slot-1 shape must all
        // stay as they were.
        foreach (string missed in steps.Skip(3))
        {
            Assert.Equal(filled, Player.Board(missed));
            Assert.Contains("score: 2 ", missed);
            Assert.Equal("CC/CC", Player.Slots(missed)[1]);
        }
    }

    [Fact]
    public void RowAndColumnClearTogetherWithComboAndStar()
    {
        using Player player = new Player();
        // The top row lacks its last cell, and the second row lacks its first cell while holding a
        // star. Column 0 is full except in that second row.
        string[] rows = new[] { "BBBBBBBBB.", ".BBBB*BBBB" }.Concat(Enumerable.Repeat("B.........", 8)).ToArray();
        player.SaveBoard(rows, 0, 2, 4);
        // The first drop completes the top row, giving score 11. The second drop fills the gap
        // where the second row and column 0 cross, so both clear at once. The score reaches 53 and
        // the star is counted only after "wait 1".
        string[] steps = player.Play("tap play;drag 0 9 9;drag 1 0 8;wait 1", seed: 2);
        // The second drop needs a two-cell vertical shape in slot 1.
        Assert.Equal("R/R", Player.Slots(steps[1])[1]);
        Assert.Contains("score: 11  stars: 0", steps[2]);
        Assert.Equal(emptyBoard, Player.Board(steps[3]));
        Assert.Contains("score: 53  stars: 1", steps[4]);
    }

    [Fact]
    public void ThreeNewShapesComeOnceAllThreeArePlaced()
    {
        using Player player = new Player();
        // Three drops along the bottom row at x 0, 2 and 5. Slots stay empty until the third shape
        // is placed, and then all three are refilled.
        string[] steps = player.Play("tap play;drag 0 0 0;drag 1 0 2;drag 2 0 5");
        Assert.Equal(new[] { "empty", "empty" }, Player.Slots(steps[3]).Take(2));
        Assert.DoesNotContain("empty", Player.Slots(steps[4]));
    }

    [Fact]
    public void GameOverShowsScoreAndBestDropsTheBoardAndKeepsTheHigherBest()
    {
        using Player player = new Player();
        // The full board leaves only three empty cells at the bottom left.
        string[] rows = Enumerable.Repeat("BBBBBBBBBB", 8).Concat(new[] { ".BBBBBBBBB", "..BBBBBBBB" }).ToArray();
        player.SaveBoard(rows, 0, 4, 4);
        player.Save(new ScoreData { currentScore = 39 }, "ScoreData");
        // One more cell takes the score from 39 to 40. The two shapes left do not fit, so the game
        // ends, and the new best becomes 40.
        Assert.Contains("game over: shown (score 40, best 40)", player.Play("tap play;drag 0 0 0")[2]);
        // After a game over the stored board is dropped, so the next start shows an empty board.
        Assert.Equal(emptyBoard, Player.Board(player.Play("tap play")[1]));

        // The stored score file is loaded and edited so that best stays 40 while current drops to
        // 9. The board is saved again because the game over removed it.
        ScoreData score = player.Load<ScoreData>("ScoreData");
        score.currentScore = 9;
        player.Save(score, "ScoreData");
        player.SaveBoard(rows, 0, 4, 4);
        string[] steps = player.Play("tap play;drag 0 0 0;tap menu");
        // 10 is below 40, so the best is kept.
        Assert.Contains("game over: shown (score 10, best 40)", steps[2]);
        Assert.Contains("high score: 40", steps[3]);
    }

    [Fact]
    public void PauseRestartAndMenuEachShowTheirInterstitial()
    {
        using Player player = new Player();
        // Steps are 1 play, 2 drag, 3 pause, 4 resume, 5 pause, 6 restart, 7 pause and 8 menu. The
        // drag gives a nonzero score, so the reset to 0 on restart shows.
        string[] steps = player.Play("tap play;drag 0 0 0;tap pause;tap resume;tap pause;tap restart;tap pause;tap menu");
        Assert.Contains("[ads] showInterstitial pause-1", steps[3]);
        // The pause interstitial is loaded again in the same step in which it is shown.
        Assert.Contains("[ads] loadInterstitial pause-1", steps[3]);
        Assert.Contains("pause: shown", steps[3]);
        Assert.Contains("pause: hidden", steps[4]);
        Assert.Contains("[ads] showInterstitial restart-1", steps[6]);
        Assert.Contains("score: 0 ", steps[6]);
        Assert.Equal(emptyBoard, Player.Board(steps[6]));
        Assert.DoesNotContain("empty", Player.Slots(steps[6]));
        Assert.Contains("[ads] showInterstitial menu-1", steps[8]);
        Assert.Contains("== Menu ==", steps[8]);
    }

    [Fact]
    public void InterstitialNotLoadedYetCallsBackDismissed()
    {
        AdsConfig config = ScriptableObject.CreateInstance<AdsConfig>();
        config.interstitialIds = new[] { "pause-1" };
        GameObject ads = new GameObject("AdsManager", typeof(WDManager), typeof(AdsManager));
        WDManager provider = ads.GetComponent<WDManager>();
        // Reflection sets the private config and provider fields, so the ads manager can be built
        // without a scene.
        typeof(AdsProviderBase).GetField("config", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(provider, config);
        typeof(AdsManager).GetField("provider", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(ads.GetComponent<AdsManager>(), provider);
        AdsManager.Init();
        List<AdsStatus> heard = new List<AdsStatus>();
        // No interstitial has been loaded yet. The callback must still be called exactly once,
        // with Dismissed.
        AdsManager.ShowInterstitial(heard.Add, 0);
        Assert.Equal(new[] { AdsStatus.Dismissed }, heard);
    }

    [Fact]
    public void RefreshIsFreeFirstThenCostsStarsAndNeedsEnough()
    {
        using Player player = new Player();
        // Steps are 1 play, 2 free refresh, 3 refresh with 0 stars against price 2, 4 video for 10
        // stars, and 5 paid refresh. After the paid refresh, 10 - 2 leaves 8 stars and the price
        // becomes 6.
        string[] steps = player.Play("tap play;tap refresh;tap refresh;tap video;tap refresh");
        Assert.Contains("stars: 0  refresh price: 0", steps[1]);
        Assert.NotEqual(Player.Slots(steps[1]), Player.Slots(steps[2]));
        Assert.Contains("stars: 0  refresh price: 2", steps[2]);
        // Without enough stars the refresh changes nothing.
        Assert.Equal(Player.Slots(steps[2]), Player.Slots(steps[3]));
        Assert.Contains("stars: 0  refresh price: 2", steps[3]);
        Assert.NotEqual(Player.Slots(steps[4]), Player.Slots(steps[5]));
        Assert.Contains("stars: 8  refresh price: 6", steps[5]);
    }

    [Fact]
    public void QuitSavesWhatTheNextStartShows()
    {
        using Player player = new Player();
        // The run ends when its input runs out. The next start in the same folder must show the
        // board, score and slots from that moment.
        string[] before = player.Play("tap play;drag 0 0 0");
        Assert.Equal("CC/CC", Player.Slots(before[2])[1]);
        string[] after = player.Play("tap play");
        Assert.Equal(Player.Board(before[2]), Player.Board(after[1]));
        Assert.Contains("score: 2 ", after[1]);
        string[] slots = Player.Slots(after[1]);
        Assert.Equal("empty", slots[0]);
        Assert.Equal("CC/CC", slots[1]);
        Assert.Matches("^[P*]{2}$", slots[2]);
    }

    [Fact]
    public void AnalyticsSessionStopsOnBackgroundStartsAgainOnForegroundAndStopsOnQuit()
    {
        using Player player = new Player();
        // Steps 1 to 3 follow background, foreground and quit.
        string[] steps = player.Play("background;foreground;quit");
        Assert.Contains("[analytics] session stopped", steps[1]);
        Assert.Contains("[analytics] session started", steps[2]);
        Assert.Contains("[analytics] session stopped", steps[3]);
    }

    [Fact]
    public void TallScreenMovesTheTopBarAndCameraSizeFollowsTheScreen()
    {
        using Player player = new Player();
        // The camera size grows with screen height, and 11.04 × 2340 / 1920 is about 13.46. Only
        // the taller screen moves the top bar.
        Assert.Contains("camera size: 13.46  top bar offset: -100", player.Play("tap play", screen: "1080x2340")[1]);
        Assert.Contains("camera size: 11.04  top bar offset: 0", player.Play("tap play")[1]);
    }

    [Fact]
    public void LanguageInfoBuildsItsDictionaryAfterLoad()
    {
        LanguageInfo info = ScriptableObject.CreateInstance<LanguageInfo>();
        info.infos = new List<LanguageSet> { new LanguageSet { key = "play", value = "Play" }, new LanguageSet { key = "best", value = "Best" },
            new LanguageSet { key = "best", value = "Best" } }; // the inspector's copy of the last entry
        // Unity calls this after loading the asset. Here the test calls it directly.
        info.OnAfterDeserialize();
        Assert.Equal("Best", info.dic["best"]);
        // The duplicate key adds no second entry.
        Assert.Equal(2, info.dic.Count);
    }

    [Fact]
    public void PoolHandsBackTheItemReclaimedFirst()
    {
        ObjectFactory factory = ScriptableObject.CreateInstance<ObjectFactory>();
        Star prefab = Engine.Prefab(new GameObject("Star", typeof(Star))).GetComponent<Star>();
        // The private prefab field is set by reflection, since the factory normally gets it from
        // the editor.
        typeof(ObjectFactory).GetField("prefab", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(factory, prefab);
        Star first = factory.Get<Star>();
        Star second = factory.Get<Star>();
        second.Recycle();
        first.Recycle();
        // Recycled items come back in reverse order: the last one recycled is handed out first.
        Assert.Same(second, factory.Get<Star>());
        Assert.Same(first, factory.Get<Star>());
        // Once the pool is empty, Get creates a new instance.
        Assert.NotSame(first, factory.Get<Star>());

        // A reclaimed item goes with its scene; the pool then hands out a live one.
        first.Recycle();
        Engine.AddScene("Menu", () => { });
        SceneManager.LoadScene("Menu");
        Engine.RunFrame();
        // Unity's bool conversion is false for a destroyed object. The star recycled before the
        // scene load was destroyed with the scene, and Get must not return it.
        Assert.True(factory.Get<Star>());
    }
}
