/*
 * Each test feeds scripted input lines to UnityPlayer.Main, captures everything it prints and
 * checks substrings or counts in that text. Main resets the engine's static state on each call.
 * The constructor deletes PlayerPrefs.txt, so no saved name or gun carries over between tests,
 * though Run calls within one test share the file. Positions follow the stubs: 60 frames a second
 * and 108 screen pixels to a world unit.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

// Each test types input lines into the game and reads what it prints. The engine's state is static,
// so the tests stay in this one class, which xunit never runs in parallel.
public class GameTests
{
    /// <summary>
    /// Join waits for the connection, creates or joins the room and waits for the game scene; Shoot
    /// holds the button for one frame, as 0.01 × 60 = 0.6 rounds to 1.
    /// </summary>
    const string Join = "wait 0.1\nclick CreateRoomButton\nwait 0.1\n", Shoot = "hold Mouse0\nwait 0.01\nrelease Mouse0\n";

    public GameTests() => File.Delete("PlayerPrefs.txt");

    static string Run(string input)
    {
        var output = new StringWriter();
        Console.SetOut(output);
        Console.SetIn(new StringReader(input));
        UnityPlayer.Main();
        return output.ToString();
    }

    /// <summary>
    /// Counts occurrences: "axa".Split("a") gives three pieces, so 2.
    /// </summary>
    static int Count(string output, string text) => output.Split(text).Length - 1;

    [Fact]
    public void Connecting() => Assert.StartsWith("[1] Вы подключены к eu\n", Run("wait 0.1"));

    [Fact]
    public void Quitting() => Assert.EndsWith("[1] Вы отключены от сервера\n", Run("wait 0.1"));

    [Fact]
    public void SavedNameIsShownOnTheNextLaunch()
    {
        // The second Run reads back the name the first one saved to PlayerPrefs.txt.
        Run("type Alpha\nclick SaveName");
        Assert.Contains("InputName: Alpha\n", Run("show"));
    }

    [Fact]
    public void GunButtonsLogTheirGun()
    {
        string output = Run("click SaveDeagle\nclick SaveVector\nclick SaveAK\nclick SaveM249\nclick SaveBarret\nclick SaveGrenade\nclick SaveCrossbow");
        // Cutting at the first line that starts with "[1] Вы" keeps only the gun logs printed
        // before it.
        Assert.Equal("[1] Deagle\n[1] Vector\n[1] AK\n[1] M249\n[1] Barret\n[1] Grenade\n[1] Crossbow\n", output.Remove(output.IndexOf("[1] Вы")));
    }

    [Fact]
    public void RoomIsJoinedOnceConnected()
    {
        string output = Run("type Alpha\nclick SaveName\nclick CreateRoomButton\n" + Join + "show");
        Assert.StartsWith("[1] Вы подключены к eu\n[1] Создана комната с именем Room\n[1] Вы подключились к комнате\n", output);
        Assert.Contains("PlayerName: Alpha\n", output);
    }

    [Fact]
    public void PlayerSpawnsWithTheSavedGun()
    {
        string output = Run("click SaveDeagle\n" + Join + "show\n" + Shoot + "show");
        Assert.Contains("Player (0.00, 0.00, 0.00)\nMagazineText: 10/10\nTextHealth: HP: 100\nTextScore: SCORE: 0\nPingText: PING:0\nFPSText: FPS: 60\n", output);
        Assert.Contains("DeagleBullet (", output);
    }

    [Fact]
    public void GunAimsAtTheCursor() => Assert.Contains("AKBullet (0.71, 0.71, 0.00)\n", Run(Join + "mouse 1068 648\nwait 0.05\n" + Shoot + "show"));

    [Fact]
    public void MovingTakesTheCameraAlong()
    {
        // 0.5 s is 30 frames and the player ends at 4.50, so it moves 9 units a second; the bullet
        // is again offset by (0.71, 0.71).
        string output = Run(Join + "axis 1 0\nwait 0.5\naxis 0 0\nmouse 1068 648\nwait 0.05\n" + Shoot + "show");
        Assert.Contains("Player (4.50, 0.00, 0.00)\nAKBullet (5.21, 0.71, 0.00)\n", output);
    }

    [Fact]
    public void BulletsFireEveryFifthOfASecondAndGoAtTheWallOrAfterTwoSeconds()
    {
        // Holding for 0.5 s fires three shots, one per 0.2 s, leaving 7 of 10; the bullets are
        // gone two seconds later, so only the first show lists them.
        string output = Run(Join + "hold Mouse0\nwait 0.5\nrelease Mouse0\nshow\nwait 2\nshow");
        Assert.Contains("MagazineText: 7/10\n", output);
        Assert.Equal(3, Count(output, "AKBullet ("));
        output = Run("click SaveGrenade\n" + Join + "mouse 960 1080\nwait 0.05\n" + Shoot + "wait 0.5\nshow");
        Assert.DoesNotContain("Grenade (", output);
        Assert.Equal(1, Count(output, "Explosion ("));
        Assert.DoesNotContain("Explosion (0.00, 0.00, 0.00)\n", output);
    }

    [Fact]
    public void ReloadingHalvesTheSpeedForASecond()
    {
        // While reloading, the player covers 2.25 in 0.5 s, half of the 4.5 seen when moving
        // normally, and stays there for the second show; after the reload another 0.5 s adds a
        // full 4.5, giving 6.75.
        string output = Run(Join + Shoot + "hold R\nwait 0.1\naxis 1 0\nwait 0.5\naxis 0 0\nshow\nwait 0.5\nshow\naxis 1 0\nwait 0.5\nshow");
        Assert.Equal(2, Count(output, "Player (2.25, 0.00, 0.00)\n"));
        Assert.Contains("MagazineText: 9/10\n", output);
        Assert.Contains("Player (6.75, 0.00, 0.00)\n", output);
        Assert.Contains("MagazineText: 10/10\n", output);
        output = Run(Join + "hold Mouse0\nwait 2.5\nrelease Mouse0\nshow\nwait 1\nshow");
        Assert.Contains("MagazineText: 0/10\n", output);
        Assert.Contains("MagazineText: 10/10\n", output);
    }

    [Fact]
    public void ZonesChangeScoreAndHealth()
    {
        // 0.3 s at 9 units a second ends at x = 2.7. The stub counts a touch while |dx| × 2 < 1 +
        // 2, and 4 − 2.7 = 1.3 < 1.5, so the player stands in ScoreZone; the second run does the
        // same at DeadZone.
        string output = Run(Join + "axis 1 0\nwait 0.3\naxis 0 0\nwait 1\naxis -1 0\nwait 0.3\naxis 0 0\nhold Tab\nwait 1.1\nshow");
        Assert.Contains("TextHealth: HP: 100\nTextScore: SCORE: 62\n", output);
        Assert.Contains("Score1: 62\n", output);
        output = Run(Join + "axis -1 0\nwait 0.3\naxis 0 0\nwait 0.5\naxis 1 0\nwait 0.3\naxis 0 0\nshow\nwait 2\nshow");
        Assert.Contains("TextHealth: HP: 70\n", output);
        Assert.Contains("TextHealth: HP: 74\n", output);
    }

    [Theory]
    [InlineData("axis -1 0\nwait 0.3\naxis 0 0\nwait 3")]
    [InlineData("click LeaveRoom\nwait 0.1")]
    public void DyingOrLeavingReturnsToTheMenu(string lines)
    {
        string output = Run(Join + lines + "\nshow\nclick CreateRoomButton\nwait 0.1");
        Assert.Contains("InputName: \n", output);
        Assert.Equal(2, Count(output, "[1] Вы подключились к комнате\n"));
    }

    [Fact]
    public void PlayersSeeEachOther()
    {
        // Each world prints its own player and its copy of the other, so each position appears
        // once per show.
        string output = Run(Join + "player 2\n" + Join + "axis 0 1\nwait 0.3\naxis 0 0\nwait 0.1\nshow\nplayer 1\nshow");
        Assert.Equal(2, Count(output, "Player (0.00, 0.00, 0.00)\n"));
        Assert.Equal(2, Count(output, "Player (0.00, 2.70, 0.00)\n"));
    }

    [Theory]
    [InlineData("AK", "HP: 90")]
    [InlineData("Deagle", "HP: 70")]
    [InlineData("Vector", "HP: 95")]
    [InlineData("M249", "HP: 93")]
    [InlineData("Crossbow", "HP: 80")]
    [InlineData("Barret", "InputName")]
    [InlineData("Grenade", "InputName")]
    public void BulletsHurtByTheirTag(string gun, string shown)
    {
        // Player 2 moves to y = 2.7, and the cursor at 832 maps to (832 − 540) / 108 = 2.7 above
        // player 1, straight at player 2; a killed player 2 is back in the menu, which shows
        // InputName.
        Assert.Contains(shown, Run("click Save" + gun + "\n" + Join + "player 2\n" + Join
            + "axis 0 1\nwait 0.3\naxis 0 0\nplayer 1\nmouse 960 832\nwait 0.05\n" + Shoot + "wait 0.15\nplayer 2\nshow"));
    }

    [Fact]
    public void LeaderboardRanksByScore()
    {
        // The bare type line empties the name field, so player 2 plays unnamed, then moves into
        // ScoreZone and ranks above Alpha.
        string output = Run("type Alpha\nclick SaveName\n" + Join + "player 2\ntype\nclick SaveName\n" + Join
            + "axis 1 0\nwait 0.3\naxis 0 0\nwait 1\nhold Tab\nwait 1\nshow");
        Assert.Contains("Name1: unnamed\nScore1: 98\nName2: Alpha\nScore2: 0\n", output);
    }

    [Fact]
    public void EleventhPlayerFindsTheRoomFull()
    {
        string output = Run(string.Concat(Enumerable.Range(1, 11).Select(i => "player " + i + "\n" + Join)) + "show");
        Assert.Contains("[11] Не удалось создать комнату \n", output);
        Assert.DoesNotContain("[11] Вы подключились", output);
        Assert.Contains("InputName: \n", output);
    }

    [Fact]
    public void LeavingAndDyingRemoveThePlayerEverywhere()
    {
        // Four player lines in all: player 1 alone after player 2 leaves, both after it rejoins,
        // player 1 alone after it dies; only the middle show has a second leaderboard name.
        string output = Run(Join + "player 2\n" + Join + "click LeaveRoom\nwait 0.1\nplayer 1\nhold Tab\nwait 1\nshow\n"
            + "player 2\nclick CreateRoomButton\nwait 0.1\nplayer 1\nwait 1.1\nshow\n"
            + "player 2\naxis -1 0\nwait 0.3\naxis 0 0\nwait 3\nplayer 1\nwait 1.1\nshow");
        Assert.Equal(4, Count(output, "Player ("));
        Assert.Equal(1, Count(output, "Name2:"));
    }
}
