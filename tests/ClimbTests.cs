/*
 * Exercises the climb scene end to end. Each test builds the scene with a new Play and feeds it
 * typed commands such as run, move, turn, trigger, press, key and send. It then checks the printed
 * "Name: text" lines, components fetched by object name, and world positions. A grip followed by a
 * hand movement moves the ClimbingArea, so most checks read the area's position. ToTheTop is the
 * full ascent that the finish tests and LeaderboardTests replay.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The climb scene's jobs, then the rules they rest on.
public class ClimbTests
{
    // Getting Started from the first grip to the finish, as the README climbs it.
    public const string ToTheTop = @"run 1
move hand2 0.3 1.3 0.5
trigger right 1
run 2
move hand2 0.3 0.8 0.5
run 1
move hand1 -0.3 1.3 0.5
trigger left 1
run 2
trigger right 0
run 1
move hand1 -0.3 0.8 0.5
run 1
move hand2 0.3 1.3 0.5
trigger right 1
run 2
move hand1 -0.3 0.3 0.5
move hand2 0.3 0.8 0.5
run 1
trigger left 0
run 1
move hand1 0 1.5 0.5
run 1";

    /// <summary>
    /// World height of the climbing area. A grip pulled down by 0.5 (hand y from 1.3 to 0.8) reads
    /// -0.5 here.
    /// </summary>
    static float AreaY()
    {
        return Play.At("ClimbingArea").y;
    }

    [Fact]
    public void StartShowsTheSavedNameAndGettingStarted()
    {
        string shown = new Play("climb").Do("run 1");
        // The name is read back after the first run, so the check holds for whatever name the
        // scene stored in the prefs.
        string name = PlayerPrefs.GetString("climberName");
        Assert.Contains("ClimberName: " + name + "\n", shown);
        Assert.Contains("RouteName: Getting Started\nRouteRating: 5.5\nRoutePoints: --:--\n", shown);
        Assert.Contains("Button3Text: Careful Crimps\n", shown);
        Assert.Contains("InstructionText: Grip with the trigger, then pull down\n", shown);
        // Getting Started, the route shown at start, has five holds. The added-hold test relies on
        // this when it expects six.
        Assert.Equal(5, Play.Get<ClimbingArea>("ClimbingArea").holds.Length);
        // A second Host in the same working and prefs folders shows the same name, so the name
        // outlives the scene that saved it.
        Assert.Contains("ClimberName: " + name + "\n", new Host("climb").Command("run 1"));
    }

    [Fact]
    public void AGripMovesTheAreaWithTheHandAndRunsTheWatch()
    {
        Play p = new Play("climb");
        // hand2 answers to the right trigger. The hold at (0.3, 1.3, 0.5) is the first grip of
        // ToTheTop.
        p.Do("run 1\nmove hand2 0.3 1.3 0.5\ntrigger right 1\nrun 3");
        Assert.True(Host.Find("HoldIndicator2").activeSelf);
        // The colour is set through the sphere renderer's property block, not its material.
        Assert.Equal(new Color(0, 1, 0, 0.25f), Play.Get<Renderer>("HoldIndicator2/Sphere").block["_Color"]);
        Assert.Equal(new Vector3(1, 1, 0), OVRInput.vibration[OVRInput.Controller.RTouch]);
        p.Do("move hand2 0.3 0.8 0.5\nrun 1");
        // Lowering the gripping hand from 1.3 to 0.8 lowers the area by the same 0.5.
        Assert.Equal(-0.5f, AreaY(), 3);
        Assert.Contains("WristWatch:  0:01", p.Do("run 20"));
    }

    [Fact]
    public void LettingGoDropsTheAreaBackWithASplash()
    {
        Play p = new Play("climb");
        // The area stays at -0.5 for 25 frames before the release. The 60 frames after that are
        // enough for it to fall back to 0 with exactly one splash.
        p.Do("run 1\nmove hand2 0.3 1.3 0.5\ntrigger right 1\nrun 2\nmove hand2 0.3 0.8 0.5\nrun 25\ntrigger right 0\nrun 60");
        Assert.Equal(0, AreaY(), 3);
        Assert.Equal(1, Play.Get<AudioSource>("ClimbingArea").plays);
        Assert.Equal(" 0:00", Play.Get<Text>("WristWatch").text);
    }

    [Fact]
    public void APullToTheLeftDriftsOnToTheLeftUnderWater()
    {
        Play p = new Play("climb");
        p.Do("run 1\nmove hand1 0.3 1.3 0.5\ntrigger left 1\nrun 2\nmove hand1 0.3 0.8 0.5\nrun 1");
        // The right hand takes over at x 0.8 and the left lets go. The right then moves 0.3 to the
        // left and releases too.
        p.Do("move hand2 0.8 0.8 0.5\ntrigger right 1\nrun 2\ntrigger left 0\nrun 1\nmove hand2 0.5 0.8 0.5\ntrigger right 0\nrun 3");
        // The area ends beyond -0.5 even though the last move was only 0.3, so it keeps going the
        // same way after the release.
        Assert.True(Play.At("ClimbingArea").x < -0.5f);
    }

    [Fact]
    public void AHeadOffTheWallOnASloperTellsWhyYouFell()
    {
        Play p = new Play("climb");
        p.Do("run 1\nmove hand2 0.3 1.3 0.5\ntrigger right 1\nrun 2\nmove hand2 0.3 0.8 0.5\nrun 1");
        // Only the left hand holds, on the hold the message calls a sloper, when the head moves
        // back to z -0.3, away from the wall.
        p.Do("move hand1 -0.3 1.3 0.5\ntrigger left 1\nrun 2\ntrigger right 0\nrun 1\nmove head 0 1.7 -0.3");
        string shown = p.Do("run 60");
        Assert.Contains("CompletedText: You fell because Your head was too far away from the wall on a sloper!\n", shown);
        Assert.True(Host.Find("Completed").activeSelf);
        // The message panel hides again within the next 100 frames.
        p.Do("run 100");
        Assert.False(Host.Find("Completed").activeSelf);
    }

    [Fact]
    public void TheHeadInTheWallDropsBothHolds()
    {
        Play p = new Play("climb");
        // Moving the head to z 0.55, past the holds' z of 0.5, drops the grip.
        p.Do("run 1\nmove hand2 0.3 1.3 0.5\ntrigger right 1\nrun 2\nmove head 0 1.7 0.55\nrun 2");
        Assert.Null(Play.Get<Hand>("hand2").hold);
    }

    [Fact]
    public void TheFinishSavesTheBestTimeAndTheAreaRisesBack()
    {
        Play p = new Play("climb");
        string shown = p.Do(ToTheTop);
        // With no saved time beforehand, the 0.5 s ascent counts as a new best and is shown with
        // tenths.
        Assert.Contains("CompletedText: NICE JOB!\nYOU COMPLETED\nGetting Started\nIn  0:00.5\nNew Best Time!\n", shown);
        Assert.Contains("RoutePoints:  0:00.5\n", shown);
        Assert.Equal(1, Play.Get<AudioSource>("Victory").plays);
        // The best time is stored in the prefs under the route's id, the same key LeaderboardTests
        // uses.
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("7d3c59a0-0001-4c1e-8f00-climbingwall", -1), 3);
        p.Do("run 60");
        Assert.Equal(0, AreaY(), 3);
    }

    [Fact]
    public void ASlowerFinishIsNoNewBestTime()
    {
        Play p = new Play("climb");
        // A stored 0.2 s beats the 0.5 s ascent, so neither the message nor the stored value
        // changes.
        PlayerPrefs.SetFloat("7d3c59a0-0001-4c1e-8f00-climbingwall", 0.2f);
        string shown = p.Do(ToTheTop);
        Assert.Contains("In  0:00.5\n", shown);
        Assert.DoesNotContain("New Best Time!", shown);
        Assert.Equal(0.2f, PlayerPrefs.GetFloat("7d3c59a0-0001-4c1e-8f00-climbingwall", -1), 3);
    }

    [Fact]
    public void TheRouteMenuLoadsPagesAndHighlights()
    {
        Play p = new Play("climb");
        p.Do("run 1");
        // The touch at (-1, 1.35, 0.26) loads another route, marks that button red in both label
        // and renderer, and turns Env to 90° about y.
        string shown = p.Do("move hand1 -1 1.35 0.26\nrun 1");
        Assert.Contains("RouteName: Yellow and Red Holds\n", shown);
        Assert.Equal(new Color(1, 0, 0, 1), Play.Get<Text>("Button1Text").color);
        Assert.Equal(new Color(1, 0, 0, 1), Play.Get<Renderer>("RouteButton1").material.color);
        Assert.Equal(90, Play.Get<Transform>("Env").eulerAngles.y, 2);
        p.Do("move hand1 -0.3 1.2 0.3\nrun 1");
        // Once the hand has left, the button goes back to blue.
        Assert.Equal(new Color(0, 0, 1, 1), Play.Get<Renderer>("RouteButton1").material.color);
        // The touch at (-0.9, 0.9, 0.26) brings up other names. After the hand leaves, the button
        // at (-1, 1.2, 0.26) picks the third name; the fourth label is empty.
        shown = p.Do("move hand1 -0.9 0.9 0.26\nrun 1\nmove hand1 -0.3 1.2 0.3\nrun 1\nmove hand1 -1 1.2 0.26\nrun 1");
        Assert.Contains("Button0Text: Dyno-mite\nButton1Text: Full Send\nButton2Text: Intro To Overhangs\nButton3Text: \n", shown);
        Assert.Contains("RouteName: Intro To Overhangs\n", shown);
        Assert.Equal(new Vector3(0, 3.5f, 0.9f).ToString(), Play.At("ExtraWall").ToString());
        Assert.Equal(3, Play.Get<ClimbingArea>("ClimbingArea").holds.Length);
    }

    [Fact]
    public void TheHeadStickMovesTheAreaAndItDriftsBack()
    {
        Play p = new Play("climb");
        // Holding button one shows the pad. With the head at x 0.2 for 10 frames, the area reaches
        // x -0.6, moving opposite to the head.
        p.Do("run 1\npress one\nrun 1\nmove head 0.2 1.7 0.2\nrun 10");
        Assert.True(Host.Find("HeadStickPad").activeSelf);
        float x = Play.At("ClimbingArea").x;
        Assert.Equal(-0.6f, x, 2);
        p.Do("release one\nmove head 0 1.7 0.2\nrun 1");
        Assert.False(Host.Find("HeadStickPad").activeSelf);
        // After a grip and a release, 30 frames bring the area's x back to 0.
        p.Do("move hand2 0.3 1.3 0.5\ntrigger right 1\nrun 2\ntrigger right 0\nrun 30");
        Assert.Equal(0, Play.At("ClimbingArea").x, 3);
    }

    [Fact]
    public void AnAddedHoldIsSavedAndLoadedBack()
    {
        Play p = new Play("climb");
        p.Do("run 1");
        ClimbingArea area = Play.Get<ClimbingArea>("ClimbingArea");
        // A ray forward from (0, 2, 0.3) finds the wall point for the new hold.
        Assert.True(Physics.Raycast(new Ray(new Vector3(0, 2, 0.3f), Vector3.forward), out RaycastHit hit));
        area.AddHold(area.prefabCrimp, hit);
        p.Do("run 1\nsend ClimbingArea SaveRoute\nsend ClimbingArea LoadRoute Getting Started\nrun 1");
        Hold added = area.holds.Single(h => h.holdType == HoldType.CRIMP && h.transform.position.y == 2);
        // The hold comes back from the saved file at (0, 2, 0.6), pitched 90° about x.
        Assert.Equal(new Vector3(0, 2, 0.6f).ToString(), added.transform.position.ToString());
        Assert.Equal(90, added.transform.eulerAngles.x, 3);
        Assert.Equal(6, area.holds.Length);
        // Play copied the route files into its temporary folder and made it the working folder, so
        // SaveRoute writes that copy.
        Assert.Contains("\"name\":\"Getting Started\"", File.ReadAllText("Assets/Resources/Getting Started.txt"));
    }

    [Fact]
    public void ARouteSavedAwayFromTheOriginLoadsItsInstructionInPlace()
    {
        Play p = new Play("climb");
        p.Do("run 1\npress one\nrun 1\nmove head 0.2 1.7 0.2\nrun 10\nrelease one\nrun 1");
        Vector3 before = Play.At("ClimbingArea/Instruction");
        // The head stick first moves the area, so the route is saved away from the origin.
        p.Do("send ClimbingArea SaveRoute\nsend ClimbingArea LoadRoute Getting Started\nrun 1");
        Assert.Equal(before.ToString(), Play.At("ClimbingArea/Instruction").ToString());
    }

    [Fact]
    public void SetScoresShowsThePointsOfTheLoadedRoute()
    {
        new Play("climb").Do("run 1");
        Play.Get<RouteSelector>("RouteSelector").SetScores(new ScoreKeeper());
        // 207 takes the rating points that RulesTests checks (5.1 → 100, 5.2 → 120, 5.3 → 144, 5.4
        // → 172) one step further, to Getting Started's 5.5.
        Assert.Equal("(Points 207)", Play.Get<Text>("RoutePoints").text);
    }

    [Fact]
    public void TheTriggerSetsTheHandPose()
    {
        Play p = new Play("climb");
        // The pose follows the trigger on the very first frame.
        p.Do("trigger left 1\nrun 1");
        Assert.Equal(1, Play.Get<Animator>("hand1").GetInteger("Pose"));
        p.Do("trigger left 0\nrun 1");
        Assert.Equal(0, Play.Get<Animator>("hand1").GetInteger("Pose"));
    }

    [Fact]
    public void AHoldRefusesAFarHandATurnedPalmAndAnOldGrip()
    {
        Play p = new Play("climb");
        // From y 1.5 the hold is out of reach.
        p.Do("run 1\nmove hand2 0.3 1.5 0.5\ntrigger right 1\nrun 2");
        Assert.Null(Play.Get<Hand>("hand2").hold);
        // Arriving at the hold with the trigger already down does not grip.
        p.Do("move hand2 0.3 1.3 0.5\nrun 2");
        Assert.Null(Play.Get<Hand>("hand2").hold);
        // A palm turned 90° about y fails without recording a reason.
        p.Do("trigger right 0\nrun 1\nturn hand2 0 90 0\ntrigger right 1\nrun 2");
        Assert.Null(Play.Get<Hand>("hand2").hold);
        Assert.Null(Play.Get<Hand>("hand2").reason);
        p.Do("trigger right 0\nrun 1\nturn hand2 0 0 0\ntrigger right 1\nrun 2");
        Assert.NotNull(Play.Get<Hand>("hand2").hold);
        Hold jug = Play.Get<Hand>("hand2").hold;
        Assert.Equal(1, jug.GripStrength(Play.Get<Hand>("hand2")), 3);
        // Turning the palm while holding drops the grip and records why.
        p.Do("turn hand2 0 90 0\nrun 1");
        Assert.Null(Play.Get<Hand>("hand2").hold);
        Assert.Equal("Your right hand rotated too much!", Play.Get<Hand>("hand2").reason);
        p.Do("trigger right 0\nrun 1\nturn hand2 0 0 0\ntrigger right 1\nrun 2");
        Assert.NotNull(Play.Get<Hand>("hand2").hold);
        // Moving 0.3 sideways from the hold drops it.
        p.Do("move hand2 0.6 1.3 0.5\nrun 1");
        Assert.Null(Play.Get<Hand>("hand2").hold);
        Assert.Equal("Your right hand moved too far from the hold!", Play.Get<Hand>("hand2").reason);
    }

    [Fact]
    public void TwoHandsNeverShareOneHold()
    {
        Play p = new Play("climb");
        // Both hands close on one hold in the same frame. hand1 gets it and hand2 gets nothing.
        p.Do("run 1\nmove hand1 0.3 1.3 0.5\nmove hand2 0.3 1.3 0.5\ntrigger left 1\ntrigger right 1\nrun 2");
        Assert.NotNull(Play.Get<Hand>("hand1").hold);
        Assert.Null(Play.Get<Hand>("hand2").hold);
    }

    [Fact]
    public void StaticHoldsStayAndTwoHoldHoldsNeedBothHands()
    {
        Play p = new Play("climb");
        // The hold at (-0.7, 1.3) is static. Pulling it down 0.2 keeps the grip but leaves the
        // area at 0.
        p.Do("run 1\nmove hand1 -0.7 1.3 0.5\ntrigger left 1\nrun 2\nmove hand1 -0.7 1.1 0.5\nrun 1");
        Assert.NotNull(Play.Get<Hand>("hand1").hold);
        Assert.Equal(0, AreaY(), 3);
        // hand2 alone on the hold near y 2.3, pulled down 0.1, does not move the area either.
        p.Do("trigger left 0\nrun 1\nmove hand2 0.3 2.3 0.5\ntrigger right 1\nrun 2\nmove hand2 0.3 2.2 0.5\nrun 1");
        Assert.NotNull(Play.Get<Hand>("hand2").hold);
        Assert.Equal(0, AreaY(), 3);
        // With hand1 also gripping, hand2's further 0.2 pull (2.2 to 2.0) lowers the area to -0.2.
        p.Do("move hand1 0.3 1.3 0.5\ntrigger left 1\nrun 2\nmove hand2 0.3 2.0 0.5\nrun 1");
        Assert.Equal(-0.2f, AreaY(), 3);
    }

    [Fact]
    public void ARouteWithoutAFinishHeightTakesTheDefaultFinish()
    {
        new Play("climb").Do("run 1");
        Play.Get<ClimbingArea>("ClimbingArea").LoadRoute(new TextAsset("{\"name\":\"Flat\",\"holds\":[],\"instructions\":[],\"extraWalls\":[]}"));
        // The route JSON has no finish height, so the finish takes this default position.
        Assert.Equal(new Vector3(0, 10.173f, 0.54f).ToString(), Play.At("Finish").ToString());
    }
}
