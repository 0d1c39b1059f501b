/*
 * Checks the timer, time format, rating points, streak score, status file, leaderboard entry and
 * name generator directly, with no scene. The assembly attribute turns off parallel running for
 * every test class. Play needs this because it changes the process's working folder and
 * environment variables.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The rules that the climbing jobs rest on and that need no scene.
public class RulesTests
{
    /// <summary>
    /// Each test gets a new prefs folder, so status files saved and loaded here start fresh.
    /// </summary>
    public RulesTests()
    {
        string dir = Path.Combine(Path.GetTempPath(), "climb-tests-" + System.Guid.NewGuid());
        System.Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dir);
    }

    [Fact]
    public void TimerCountsOnlyWhileRunning()
    {
        CountDownTimer timer = new CountDownTimer();
        // Each Update advances a running timer by the one second set here.
        Time.deltaTime = 1;
        timer.Update();
        // Before Start nothing is counted.
        Assert.Equal(0, timer.timeLeft);
        timer.Start();
        timer.Update();
        timer.Stop();
        // Stop holds it at 1, and UnPause resumes from there to 2.
        timer.Update();
        Assert.Equal(1, timer.timeLeft);
        timer.UnPause();
        timer.Update();
        Assert.Equal(2, timer.timeLeft);
        // Reset sets it to 0 and stops it, so the next Update adds nothing.
        timer.Reset();
        timer.Update();
        Assert.Equal(0, timer.timeLeft);
    }

    [Fact]
    public void FormatTimePadsAndShowsTenths()
    {
        // 75.37 s is 1 min 15 s with tenths .3, and minutes pad to two characters with a space.
        // Without tenths, 5.9 s drops to 5 rather than rounding.
        Assert.Equal(" 1:15.3", CountDownTimer.FormatTime(75.37f, true));
        Assert.Equal(" 0:05", CountDownTimer.FormatTime(5.9f, false));
        Assert.Equal("12:00.0", CountDownTimer.FormatTime(720, true));
    }

    [Fact]
    public void RatingPointsGrowByAFifthFromOneHundred()
    {
        ScoreKeeper keeper = new ScoreKeeper();
        // Each grade step multiplies by 1.2 and truncates: 100, 120, 144, then 172.8 gives 172. An
        // unknown rating throws.
        Assert.Equal(100, keeper.RatingPoints("5.1"));
        Assert.Equal(120, keeper.RatingPoints("5.2"));
        Assert.Equal(172, keeper.RatingPoints("5.4"));
        Assert.Throws<KeyNotFoundException>(() => keeper.RatingPoints("5.16a"));
    }

    static GameStatus Streak(params string[] ratings)
    {
        GameStatus gs = new GameStatus();
        foreach (string rating in ratings)
        {
            gs.AddCompletedRoute(new CompletedRoute { routeName = "r" + rating, rating = rating, uuid = "u" + rating, completed = true });
        }
        return gs;
    }

    [Fact]
    public void StreakScoreAddsABonusOnlyForAHarderRoute()
    {
        ScoreKeeper keeper = new ScoreKeeper();
        // 5.3 after 5.2 is harder and adds a bonus of 7; the reverse order adds none.
        Assert.Equal(120 + 144 + 7, keeper.CalculateScore(Streak("5.2", "5.3")));
        Assert.Equal(144 + 120, keeper.CalculateScore(Streak("5.3", "5.2")));
    }

    [Fact]
    public void GameStatusSurvivesSaveAndLoad()
    {
        ScoreKeeper keeper = new ScoreKeeper();
        GameStatus gs = Streak("5.2", "5.11b");
        gs.previousHigh = 7;
        gs.currentScore = 9;
        keeper.Save(gs);
        GameStatus loaded = keeper.Load();
        Assert.Equal(new List<string> { "u5.2", "u5.11b" }, loaded.streak);
        Assert.Equal("5.11b", loaded.completedRoutes["u5.11b"].rating);
        Assert.Equal(7, loaded.previousHigh);
        Assert.Equal(9, loaded.currentScore);
    }

    [Fact]
    public void AFileWithAnotherHeaderLoadsEmpty()
    {
        using (BinaryWriter writer = new BinaryWriter(File.Create(Application.persistentDataPath + "/gs.gd")))
        {
            // A header other than the one ScoreKeeper writes makes Load return an empty status
            // instead of failing.
            writer.Write("GS0");
            writer.Write(5);
        }
        GameStatus loaded = new ScoreKeeper().Load();
        Assert.Empty(loaded.streak);
        Assert.Equal(0, loaded.previousHigh);
    }

    [Fact]
    public void PlayerScoreRoundsCleansAndSignsItsTime()
    {
        PlayerScore score = new PlayerScore("A/B| C", "cid7", 12.34f);
        Assert.Equal(1234, score.roundedTime);
        // The slash and pipe are removed and the space becomes an underscore.
        Assert.Equal("AB_C", score.cleanName);
        // A fixed base minus the rounded time, so a faster time gives a larger score.
        Assert.Equal(1688047781 - 1234, score.fakeScore);
        Assert.Equal("38938", PlayerScore.CheckSum("cid7", 1234, "A B"));
        // The checksum uses the name with the slash and pipe removed but the space kept.
        Assert.Equal(PlayerScore.CheckSum("cid7", 1234, "AB C"), score.checkSum);
    }

    [Fact]
    public void ClimbingNamesHaveFourParts()
    {
        string name = new ClimbingNameGenerator().CreateName();
        // A first word, a second word, then a particle (some joined to the surname with no space)
        // and the surname.
        Assert.Matches(new Regex("^[A-Za-z]+ [A-Za-z]+ (De |Le |Mac|El |Della |Fitz|Von )[A-Za-z]+$"), name);
    }
}
