/*
 * Runs the portal, pacer, walk and sample scenes through Play by moving the head and hands,
 * pressing keys, clicking and sending messages. It then checks positions and rotations, material
 * names, which objects are active and the text shown. In the portal scene, material names serve as
 * its state, read through Floor.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The jobs of the portal, pacer, walk and sample scenes, then the portal's wrong room
// and restart, the pacer's boxes and walking's threshold.
public class RoomTests
{
    /// <summary>
    /// Touch points for buttons 0 to 3, at height 1.2 and 0.8 out to the front, right, back and
    /// left.
    /// </summary>
    static readonly string[] buttons = { "0 1.2 0.8", "0.8 1.2 0", "0 1.2 -0.8", "-0.8 1.2 0" };

    static void Press(Play p, int button)
    {
        // Each touch ends with a frame back at the centre, so the next press starts away from
        // every button.
        p.Do("move hand1 " + buttons[button] + "\nrun 1\nmove hand1 0 1.2 0\nrun 1");
    }

    static string Floor()
    {
        return Play.Get<Renderer>("Floor").material.name;
    }

    [Fact]
    public void ThePortalSequenceWins()
    {
        Play p = new Play("portal");
        p.Do("run 1");
        Assert.Equal("room0", Floor());
        Assert.Equal("room3", Play.Get<Renderer>("Button2").material.name);
        // From room0, buttons 2, 1, 2 reach room7. Button 3 then wins and turns the walls to win
        // as well as the floor.
        foreach (int b in new[] { 2, 1, 2 })
        {
            Press(p, b);
        }
        Assert.Equal("room7", Floor());
        Press(p, 3);
        Assert.Equal("win", Floor());
        Assert.Equal("win", Play.Get<Renderer>("Wall2").material.name);
    }

    [Fact]
    public void AWrongRoomLosesAndATouchRestarts()
    {
        Play p = new Play("portal");
        p.Do("run 1");
        // Button 0 first is a wrong room. Any further press starts over at room0 with plain walls.
        Press(p, 0);
        Assert.Equal("death", Floor());
        Press(p, 1);
        Assert.Equal("room0", Floor());
        Assert.Equal("wall", Play.Get<Renderer>("Wall0").material.name);
    }

    static Transform Rig()
    {
        return Play.Get<Transform>("Player");
    }

    [Fact]
    public void TheBoxesAndSpaceMoveAndTurnThePlayer()
    {
        Play p = new Play("pacer");
        // The head entering the box at z 1.2 moves the rig 2.5 along x and turns it to 180°.
        p.Do("run 1\nmove head 0 1.6 1.2\nrun 1");
        Assert.Equal(new Vector3(2.5f, 0, 0).ToString(), Rig().position.ToString());
        Assert.Equal(180, Rig().eulerAngles.y, 2);
        p.Do("move head 0 1.6 -1.2\nrun 1\nkey space\nrun 1");
        // 7.5 is three steps of 2.5: the first box, the box at z -1.2, and space.
        Assert.Equal(7.5f, Rig().position.x, 3);
    }

    [Fact]
    public void ABoxCountsAgainOnlyAfterTheHeadLeftIt()
    {
        Play p = new Play("pacer");
        // Stepping back only to z 0.7 and in again adds nothing.
        p.Do("run 1\nmove head 0 1.6 1.2\nrun 1\nmove head 0 1.6 0.7\nrun 1\nmove head 0 1.6 1.2\nrun 1");
        Assert.Equal(2.5f, Rig().position.x, 3);
        // Stepping back to z 0.5 does leave the box, so the next entry counts, giving 5.
        p.Do("move head 0 1.6 0.5\nrun 1\nmove head 0 1.6 1.2\nrun 1");
        Assert.Equal(5, Rig().position.x, 3);
    }

    [Fact]
    public void AHandDropMovesTheWalkerAlongHandOnesFacing()
    {
        Play p = new Play("walk");
        // A 90° yaw turns hand one's forward to +x, so the walker moves 0.3 along x.
        p.Do("run 1\nturn hand1 0 90 0\nmove hand2 0.3 1.15 0.2\nrun 1");
        Assert.Equal(new Vector3(0.3f, 0, 0).ToString(), Play.At("Player").ToString());
        Assert.NotNull(Play.Get<WalkingPlayerController>("Player"));
    }

    [Fact]
    public void ADropOfTwoHundredthsOrLessIsNoStep()
    {
        Play p = new Play("walk");
        // Both hands at y 1.185 leave the player where it was.
        p.Do("run 1\nmove hand1 -0.3 1.185 0.2\nrun 1\nmove hand2 0.3 1.185 0.2\nrun 1");
        Assert.Equal(Vector3.zero.ToString(), Play.At("Player").ToString());
    }

    [Fact]
    public void NextCameraLeavesOneActiveAndWraps()
    {
        Play p = new Play("sample");
        Assert.Contains("CameraName: Camera1\n", p.Do("run 1"));
        Assert.Contains("CameraName: Camera2\n", p.Do("send CameraSwitch NextCamera\nrun 1"));
        Assert.False(Host.Find("Camera1").activeSelf);
        Assert.True(Host.Find("Camera2").activeSelf);
        // Two more steps from Camera2 wrap round to Camera1.
        Assert.Contains("CameraName: Camera1\n", p.Do("send CameraSwitch NextCamera\nsend CameraSwitch NextCamera\nrun 1"));
    }

    [Fact]
    public void TheResetButtonLoadsTheFirstSceneAgain()
    {
        Play p = new Play("sample");
        // The reset reloads the scene, undoing the camera switch.
        p.Do("run 1\nsend CameraSwitch NextCamera\nsend ResetButton OnPointerClick\nrun 1");
        Assert.True(Host.Find("Camera1").activeSelf);
        Assert.Equal("Camera1", Play.Get<Text>("CameraName").text);
    }

    [Fact]
    public void TheMenuLoaderPutsACopyOfTheMenuInTheScene()
    {
        new Play("sample").Do("run 1");
        Assert.Equal("Menu", Play.Get<Text>("Menu/MenuTitle").text);
    }

    [Fact]
    public void AClickPlacesTheTargetAndItEntersTheTrigger()
    {
        Play p = new Play("sample");
        StringWriter log = new StringWriter();
        TextWriter stderr = Console.Error;
        Console.SetError(log);
        // Standard error is redirected only while the commands run, because the trigger message is
        // written there. It is restored before the checks.
        p.Do("run 1\nclick 400 300\nrun 2");
        Console.SetError(stderr);
        // The click at screen point (400, 300) places the target at (0, 1.5, 0).
        Assert.Equal(new Vector3(0, 1.5f, 0).ToString(), Play.At("Target").ToString());
        Assert.Contains("TriggerBox was entered!", log.ToString());
    }
}
