/*
 * Drives the trap scene through Play's text commands (move, run, pick, send) and then checks scene
 * objects by name. Each test builds its own Play. Level picks a dropdown index and sends SetLevel,
 * so a test must call it before touching any button. Touch moves a hand onto a button spot and
 * back to the centre, with one run step after each move.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The trap room's job, then each trap's death rule, the level choice and clamp, the
// bomb's speed and a touch that counts only when it begins.
public class TrapTests
{
    /// <summary>
    /// Button spots indexed 0 to 5 in the order Front, Back, Left, Right, Up, Down, the same order
    /// as the renderer names in the first test.
    /// </summary>
    static readonly string[] at = { "0 1.2 0.6", "0 1.2 -0.6", "-0.6 1.2 0", "0.6 1.2 0", "0 2.3 0", "0 0.3 0" };

    static string Touch(Play p, int button, string hand = "hand1")
    {
        // Moving back to the centre lifts the hand off, so a later Touch on the same spot starts a
        // new touch; the returned text is the output of both runs.
        return p.Do("move " + hand + " " + at[button] + "\nrun 1\nmove " + hand + " 0 1.2 0\nrun 1");
    }

    static Play Level(int level)
    {
        Play p = new Play("traps");
        // The dropdown index is zero-based, while the status text reports it plus one.
        p.Do("run 1\npick LevelDropdown " + level + "\nsend Room SetLevel\nrun 1");
        return p;
    }

    [Fact]
    public void TouchingTheSequenceBeatsTheLevel()
    {
        Play p = new Play("traps");
        Assert.True(Host.Find("MainMenu").activeSelf);
        p.Do("run 1\npick SoloPlay 0\npick LevelDropdown 0\nsend Room SetLevel\nrun 1");
        Assert.False(Host.Find("MainMenu").activeSelf);
        Assert.Equal("wall", Play.Get<Renderer>("Floor").material.name);
        Assert.Equal(0.001f, Play.Get<Transform>("NextIndicator").localScale.x);
        string shown = "";
        foreach (int b in new[] { 4, 5, 0, 2, 1, 3, 4, 5, 1 })
        {
            // Before each touch, the indicator must already show the colour of the button that
            // comes next.
            Assert.Equal(Play.Get<Renderer>(new[] { "Front", "Back", "Left", "Right", "Up", "Down" }[b]).material.color, Play.Get<Renderer>("NextIndicator").material.color);
            shown += Touch(p, b);
        }
        Assert.Contains("Status: You beat level 1\n", shown);
        Assert.Equal("win", Play.Get<Renderer>("Wall3").material.name);
        p.Do("send Room NextLevel\nrun 1");
        Assert.Equal("WT01", Play.Get<Text>("Code").text);
    }

    /// <summary>
    /// Each row gives a level, the button that starts it and the commands that should kill; run 5
    /// first shows that no death happens yet.
    /// </summary>
    [Theory]
    [InlineData(0, 4, "move head 0 3.2 0\nrun 25")]
    [InlineData(1, 0, "move head 0 -0.5 0\nrun 70")]
    [InlineData(2, 0, "run 120")]
    [InlineData(3, 0, "move head 1 4.5 1\nrun 2")]
    public void EachTrapKillsByItsOwnRule(int level, int first, string deadly)
    {
        Play p = Level(level);
        Touch(p, first);
        Assert.DoesNotContain("You died", p.Do("run 5"));
        Assert.Contains("Status: You died on level " + (level + 1) + "\n", p.Do(deadly));
        Assert.Equal("death", Play.Get<Renderer>("Floor").material.name);
    }

    [Fact]
    public void TheLevelChoosesTrapAndDifficultyAndIsClamped()
    {
        Level(6);
        Assert.Equal("GU02", Play.Get<Text>("Code").text);
        Assert.False(Host.Find("Crusher").activeSelf);
        Level(8);
        Assert.Equal("CT03", Play.Get<Text>("Code").text);
        // Level 40 is beyond the dropdown's range and is clamped to a BT03 code.
        Level(40);
        Assert.Equal("BT03", Play.Get<Text>("Code").text);
    }

    [Fact]
    public void TheBombIsFasterOnTheHardestDifficulty()
    {
        float[] moved = new float[2];
        int i = 0;
        foreach (int level in new[] { 7, 11 })
        {
            Play p = Level(level);
            Touch(p, 0);
            Vector3 start = Play.At("Bomb");
            p.Do("run 20");
            moved[i++] = Vector3.Distance(start, Play.At("Bomb"));
        }
        // Over 20 run steps, level 7 moves the bomb 0.3 and level 11 moves it 0.5, compared to two
        // decimals.
        Assert.Equal(0.3f, moved[0], 2);
        Assert.Equal(0.5f, moved[1], 2);
    }

    [Fact]
    public void AHandAlreadyOnTheTargetCountsOnlyWhenATouchBegins()
    {
        Play p = Level(0);
        // hand2 rests on Down before Up is touched, so it is already there when Down becomes the
        // next button.
        p.Do("move hand2 " + at[5] + "\nrun 1");
        Touch(p, 4);
        p.Do("run 5");
        Assert.Equal(new Color(0.5f, 0, 0.5f, 1), Play.Get<Renderer>("NextIndicator").material.color);
        Touch(p, 1);
        Assert.Equal(Play.Get<Renderer>("Front").material.color, Play.Get<Renderer>("NextIndicator").material.color);
    }
}
