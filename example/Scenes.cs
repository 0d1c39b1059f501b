/*
 * Holds one builder per scene name. Each builder creates the scene's objects directly, with the
 * fields, tags and child names that the scene's scripts expect. Register stores the builders in
 * SceneManager.builders under the same names as the names list, which Program checks its argument
 * against, so a new scene needs an entry in both places. The builders share a few helpers: one
 * places and scales an object under a parent, others add a renderer, a collider whose box follows
 * the object's scale, or a Text. Prefab hands an object to PlayerLoop.MakePrefab and returns it,
 * so calls can be chained.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds each scene with the objects that its scripts' fields and look-ups need.
/// </summary>
public static class Scenes
{
    public static readonly List<string> names = new List<string> { "climb", "traps", "portal", "pacer", "walk", "sample" };

    public static void Register()
    {
        SceneManager.builders["climb"] = Climb;
        SceneManager.builders["traps"] = Traps;
        SceneManager.builders["portal"] = Portal;
        SceneManager.builders["pacer"] = PacerRoom;
        SceneManager.builders["walk"] = Walk;
        SceneManager.builders["sample"] = Sample;
    }

    /// <summary>
    /// The local position and scale are set after parenting, so they hold as given. A null parent
    /// makes a root object, and the scale is uniform.
    /// </summary>
    static GameObject Make(string name, Transform parent, float x, float y, float z, float scale = 1)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        go.transform.localScale = new Vector3(scale, scale, scale);
        return go;
    }

    static GameObject Paint(GameObject go, Material material)
    {
        go.AddComponent<MeshRenderer>().material = material;
        return go;
    }

    /// <summary>
    /// The collider has no size of its own; its box is the object's scaled box, so an object of
    /// scale 0.1 gets a 0.1-wide cube, either solid or a trigger.
    /// </summary>
    static Collider Box(GameObject go, bool trigger)
    {
        Collider c = go.AddComponent<Collider>();
        c.isTrigger = trigger;
        return c;
    }

    static Text Label(string name, Transform parent)
    {
        return Make(name, parent, 0, 0, 0).AddComponent<Text>();
    }

    static GameObject Prefab(GameObject go)
    {
        PlayerLoop.MakePrefab(go);
        return go;
    }

    /// <summary>
    /// Builds a hold with its child objects: a painted "default" mesh carrying a rayObject 0.1
    /// ahead, plus Horz, and Vert holding TraverseSign. The white material takes the hold's name,
    /// so Show reports it as Jug, Sloper or Crimp.
    /// </summary>
    static GameObject HoldPrefab(string name, HoldType type)
    {
        GameObject hold = Make(name, null, 0, 0, 0);
        hold.AddComponent<Hold>().holdType = type;
        GameObject mesh = Make("default", hold.transform, 0, 0, 0);
        Paint(mesh, Mat(name, 1, 1, 1));
        Make("rayObject", mesh.transform, 0, 0, 0.1f);
        Make("Horz", hold.transform, 0.1f, 0, 0);
        Make("TraverseSign", Make("Vert", hold.transform, 0, 0.1f, 0).transform, 0, 0, 0);
        return Prefab(hold);
    }

    /// <summary>
    /// The hand stands at x, 1.2 high and 0.3 forward. Its hold indicator is a separate root
    /// object, named after the hand name without its first four letters, so hand1 gets
    /// HoldIndicator1. One AudioSource serves the grab, slip and slipping sounds, so its play count
    /// adds up all three.
    /// </summary>
    static Hand MakeHand(string name, bool primary, float x, string label, string tip)
    {
        GameObject go = Make(name, null, x, 1.2f, 0.3f);
        Hand hand = go.AddComponent<Hand>();
        hand.primary = primary;
        hand.label = label;
        hand.rayObject = Make("rayObject", go.transform, 0, 0, 0.1f);
        hand.holdIndicator = Make("HoldIndicator" + name.Substring(4), null, 0, 0, 0);
        Paint(Make("Sphere", hand.holdIndicator.transform, 0, 0, 0), Mat("indicator", 1, 1, 1));
        Make("CrimpHand", hand.holdIndicator.transform, 0, 0, 0);
        Make("JugHand", hand.holdIndicator.transform, 0, 0, 0);
        hand.grabSound = go.AddComponent<AudioSource>();
        hand.slipSound = hand.grabSound;
        hand.slippingSound = hand.grabSound;
        go.AddComponent<HandStatus>().primary = primary;
        go.AddComponent<Animator>();
        // Make's scale argument makes the finger tip a solid 0.02-wide box, 0.04 in front of the
        // hand and tagged FingerTip.
        GameObject fingerTip = Make(tip, go.transform, 0, 0, 0.04f, 0.02f);
        fingerTip.tag = "FingerTip";
        Box(fingerTip, false);
        return hand;
    }

    /// <summary>
    /// Route asset names in menu order. Each is loaded from Resources into routeJsons at the same
    /// index.
    /// </summary>
    static readonly string[] routes = {
        "Getting Started", "Yellow and Red Holds", "Slippery Slopers", "Careful Crimps", "Dyno-mite", "Full Send", "Intro To Overhangs"
    };

    /// <summary>
    /// The climbing wall: the area with its wall and route, the tracked head and hands, the
    /// watch and texts, and the route menu with its six touch buttons.
    /// </summary>
    static void Climb()
    {
        GameObject head = Make("head", null, 0, 1.7f, 0.2f, 0.2f);
        head.tag = "Head";
        Box(head, false);
        // The hands come first because the area, the route selector and the wrist watch all refer
        // to them. hand1 is the primary, left hand.
        Hand hand1 = MakeHand("hand1", true, -0.3f, "left hand", "FingerTip1");
        Hand hand2 = MakeHand("hand2", false, 0.3f, "right hand", "FingerTip2");

        GameObject areaObject = Make("ClimbingArea", null, 0, 0, 0);
        ClimbingArea area = areaObject.AddComponent<ClimbingArea>();
        areaObject.AddComponent<AudioSource>();
        Make("Env", areaObject.transform, 0, 0, 0);
        // Setting localScale after Make replaces its uniform scale. With the area at the origin,
        // the wall's trigger box spans x -3 to 3, y 0 to 12 and z 0.6 to 0.8.
        GameObject wall = Make("Wall", areaObject.transform, 0, 6, 0.7f);
        wall.transform.localScale = new Vector3(6, 12, 0.2f);
        wall.AddComponent<Wall>().climbingArea = area;
        Box(wall, true);
        area.hand1 = hand1;
        area.hand2 = hand2;
        area.head = head;
        // The area starts with an empty hold list; the jug, sloper and crimp prefabs are built for
        // it below.
        area.holds = new Hold[0];
        area.prefabJug = HoldPrefab("Jug", HoldType.JUG);
        area.prefabSloper = HoldPrefab("Sloper", HoldType.SLOPER);
        area.prefabCrimp = HoldPrefab("Crimp", HoldType.CRIMP);
        // The instruction and extra-wall prefabs get their tags and named children first. These
        // are an InstructionText label, and a trigger ExtraWallPanel with its own Wall that has no
        // climbing area set. Prefab is called on each only after that.
        area.prefabInstruction = Make("Instruction", null, 0, 0, 0);
        area.prefabInstruction.tag = "Instruction";
        Label("InstructionText", area.prefabInstruction.transform);
        Prefab(area.prefabInstruction);
        area.prefabExtraWall = Make("ExtraWall", null, 0, 0, 0);
        area.prefabExtraWall.tag = "ExtraWall";
        GameObject extraWall = Make("ExtraWallPanel", area.prefabExtraWall.transform, 0, 0, 0);
        extraWall.AddComponent<Wall>();
        Box(extraWall, true);
        Prefab(area.prefabExtraWall);
        area.finish = Make("Finish", areaObject.transform, 0, 0, 0);
        area.finishDone = Make("FinishDone", areaObject.transform, 0, 0, 0);
        area.victory = Make("Victory", null, 0, 0, 0).AddComponent<AudioSource>();
        area.highScoreText = Label("HighScores", null);
        // The wrist watch is a child of the left hand, so it moves with it; the other texts are
        // root objects.
        area.wristWatch = Label("WristWatch", hand1.transform);
        area.climberNameText = Label("ClimberName", null);
        area.completed = Make("Completed", null, 0, 1.5f, 0.4f);
        Label("CompletedText", area.completed.transform);
        area.headStickPad = Make("HeadStickPad", null, 0, 0, 0);

        GameObject selectorObject = Make("RouteSelector", null, -1, 1.2f, 0.3f);
        RouteSelector selector = selectorObject.AddComponent<RouteSelector>();
        area.routeSelector = selector;
        selector.climbingArea = area;
        selector.hand1 = hand1.gameObject;
        selector.hand2 = hand2.gameObject;
        selector.changeSound = selectorObject.AddComponent<AudioSource>();
        selector.routeName = Label("RouteName", selectorObject.transform);
        selector.routeRating = Label("RouteRating", selectorObject.transform);
        selector.routePoints = Label("RoutePoints", selectorObject.transform);
        selector.routeDescription = Label("RouteDescription", selectorObject.transform);
        selector.routeJsons = new TextAsset[routes.Length];
        for (int i = 0; i < routes.Length; i++)
        {
            selector.routeJsons[i] = Resources.Load<TextAsset>(routes[i]);
        }
        // The four route buttons sit at y 0.3, 0.15, 0 and -0.15 on the selector. Previous and
        // next use indices -1 and -2 at y -0.3, with x -0.1 and 0.1. TouchButton takes y before x,
        // unlike Make.
        selector.buttonTexts = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            selector.buttonTexts[i] = TouchButton(selector, "RouteButton" + i, "Button" + i + "Text", i, 0.3f - 0.15f * i, 0);
        }
        selector.prevText = TouchButton(selector, "PrevButton", "PrevText", -1, -0.3f, -0.1f);
        selector.nextText = TouchButton(selector, "NextButton", "NextText", -2, -0.3f, 0.1f);
    }

    /// <summary>
    /// Each touch button is a painted 0.1 trigger cube under the selector, with a Button and a
    /// RouteButton that knows its index and selector. Its label is returned, so the selector's text
    /// fields and the button share one Text.
    /// </summary>
    static Text TouchButton(RouteSelector selector, string name, string textName, int index, float y, float x)
    {
        GameObject go = Make(name, selector.transform, x, y, 0, 0.1f);
        Paint(go, Mat(name, 1, 1, 1));
        Box(go, true);
        go.AddComponent<Button>();
        RouteButton button = go.AddComponent<RouteButton>();
        button.index = index;
        button.routeSelector = selector;
        button.text = Label(textName, go.transform);
        return button.text;
    }

    /// <summary>
    /// Colours are opaque, and the name is what Show prints for the material.
    /// </summary>
    static Material Mat(string name, float r, float g, float b)
    {
        return new Material { name = name, color = new Color(r, g, b, 1) };
    }

    static GameObject Shape(string name, Transform parent, float x, float y, float z, Material material)
    {
        return Paint(Make(name, parent, x, y, z), material);
    }

    /// <summary>
    /// The trap room: six coloured buttons around the head, four walls and a floor, the four
    /// traps and the menu.
    /// </summary>
    static void Traps()
    {
        GameObject room = Make("Room", null, 0, 0, 0);
        Sequencer seq = room.AddComponent<Sequencer>();
        // Here the head and hands are bare positioned objects, without colliders or scripts.
        seq.head = Make("head", null, 0, 1.6f, 0);
        seq.hand1 = Make("hand1", null, 0, 1.2f, 0);
        seq.hand2 = Make("hand2", null, 0, 1.2f, 0);
        seq.buttonShapes = new[] {
            Shape("Front", room.transform, 0, 1.2f, 0.6f, Mat("red", 1, 0, 0)),
            Shape("Back", room.transform, 0, 1.2f, -0.6f, Mat("orange", 1, 0.5f, 0)),
            Shape("Left", room.transform, -0.6f, 1.2f, 0, Mat("yellow", 1, 1, 0)),
            Shape("Right", room.transform, 0.6f, 1.2f, 0, Mat("blue", 0, 0, 1)),
            Shape("Up", room.transform, 0, 2.3f, 0, Mat("green", 0, 1, 0)),
            Shape("Down", room.transform, 0, 0.3f, 0, Mat("purple", 0.5f, 0, 0.5f))
        };
        seq.nextIndicator = Shape("NextIndicator", room.transform, 0, 2, 1, Mat("indicator", 1, 1, 1));
        seq.goodTouch = Make("GoodTouch", room.transform, 0, 0, 0);
        seq.walls = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            // The walls and the floor start without a material and all sit at the room's origin.
            // Until a material or a _Color block is set on them, Show reports "material none" and
            // white.
            seq.walls[i] = Shape("Wall" + i, room.transform, 0, 0, 0, null);
        }
        seq.floor = Shape("Floor", room.transform, 0, 0, 0, null);
        seq.death = Mat("death", 1, 0, 0);
        seq.win = Mat("win", 0, 1, 0);
        seq.wallMat = Mat("wall", 0.5f, 0.5f, 0.5f);
        seq.codeText = Label("Code", room.transform);
        seq.status = Label("Status", room.transform);
        // The crusher and the bomb start 4.5 above the floor, and the water just below it at
        // -0.01.
        seq.traps = new Trap[] {
            Make("Crusher", room.transform, 0, 4.5f, 0).AddComponent<CrusherTrap>(),
            Make("Water", room.transform, 0, -0.01f, 0).AddComponent<WaterTrap>(),
            Make("GoingUp", room.transform, 0, 0, 0).AddComponent<GoingUpTrap>(),
            Make("Bomb", room.transform, 1, 4.5f, 1).AddComponent<BombTrap>()
        };
        seq.mainMenu = Make("MainMenu", room.transform, 0, 1.5f, 1);
        seq.levelDropDown = Make("LevelDropdown", seq.mainMenu.transform, 0, 0, 0).AddComponent<Dropdown>();
        seq.nextLevelButton = Make("NextLevelButton", seq.mainMenu.transform, 0, -0.2f, 0);
        seq.soloPlay = Make("SoloPlay", seq.mainMenu.transform, 0, 0.2f, 0).AddComponent<Toggle>();
        // Solo play starts on; a pick command with any word but 1 turns it off.
        seq.soloPlay.isOn = true;
    }

    /// <summary>
    /// The portal room: a floor, four walls and four buttons around the hands.
    /// </summary>
    static void Portal()
    {
        GameObject room = Make("Portal", null, 0, 0, 0);
        PortalController portal = room.AddComponent<PortalController>();
        portal.hand1 = Make("hand1", null, 0, 1.2f, 0);
        portal.hand2 = Make("hand2", null, 0, 1.2f, 0);
        portal.floor = Shape("Floor", room.transform, 0, 0, 0, null);
        portal.walls = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            portal.walls[i] = Shape("Wall" + i, room.transform, 0, 0, 0, null);
        }
        // The four buttons stand 0.8 from the centre at height 1.2, in the order +z, +x, -z, -x.
        portal.buttons = new[] {
            Shape("Button0", room.transform, 0, 1.2f, 0.8f, null),
            Shape("Button1", room.transform, 0.8f, 1.2f, 0, null),
            Shape("Button2", room.transform, 0, 1.2f, -0.8f, null),
            Shape("Button3", room.transform, -0.8f, 1.2f, 0, null)
        };
        portal.roomColors = new Material[9];
        for (int i = 0; i < 9; i++)
        {
            // The nine room colours fade from green to red with blue fixed at half: room0 is (0,
            // 1, 0.5), room4 is (0.5, 0.5, 0.5) and room8 is (1, 0, 0.5).
            portal.roomColors[i] = Mat("room" + i, i / 8f, 1 - i / 8f, 0.5f);
        }
        portal.death = Mat("death", 1, 0, 0);
        portal.win = Mat("win", 0, 1, 0);
        portal.wallMat = Mat("wall", 0.5f, 0.5f, 0.5f);
    }

    /// <summary>
    /// The pacer: the player's rig with the Pacer, the tracked head and two boxes on the floor.
    /// </summary>
    static void PacerRoom()
    {
        // The rig carrying the Pacer is also its player. The head stands 1.6 high, and the boxes
        // sit on the floor 1.2 in front and 1.2 behind.
        GameObject rig = Make("Player", null, 0, 0, 0);
        Pacer pacer = rig.AddComponent<Pacer>();
        pacer.player = rig;
        pacer.head = Make("head", null, 0, 1.6f, 0);
        pacer.box1 = Make("box1", null, 0, 0, 1.2f);
        pacer.box2 = Make("box2", null, 0, 0, -1.2f);
    }

    /// <summary>
    /// Walking with the hands: two hands, two poles and the player's character controller.
    /// </summary>
    static void Walk()
    {
        // The CharacterController goes on Player, not on the Walker that holds WalkingHands. Its
        // Move shifts Player's position by the motion given.
        GameObject player = Make("Player", null, 0, 0, 0);
        GameObject walker = Make("Walker", null, 0, 0, 0);
        WalkingHands walking = walker.AddComponent<WalkingHands>();
        walking.controller = player.AddComponent<CharacterController>();
        player.AddComponent<WalkingPlayerController>();
        walking.hand1 = Make("hand1", null, -0.3f, 1.2f, 0.2f);
        walking.hand2 = Make("hand2", null, 0.3f, 1.2f, 0.2f);
        walking.pole1 = Make("pole1", null, 0, 0, 0);
        walking.pole2 = Make("pole2", null, 0, 0, 0);
    }

    /// <summary>
    /// The Unity sample utilities: a camera switch, a reset button, a menu loader, a target placed
    /// with the mouse on a floor seen by the main camera, and a trigger box.
    /// </summary>
    static void Sample()
    {
        // Three cameras share one spot, 2 high and 2 back, and only the first starts active.
        CameraSwitch cameras = Make("CameraSwitch", null, 0, 0, 0).AddComponent<CameraSwitch>();
        cameras.objects = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            cameras.objects[i] = Make("Camera" + (i + 1), null, 0, 2, -2);
            cameras.objects[i].AddComponent<Camera>();
            cameras.objects[i].SetActive(i == 0);
        }
        cameras.text = Label("CameraName", null);
        Make("ResetButton", null, 0, 0, 0).AddComponent<LevelReset>();
        GameObject menu = Make("Menu", null, 0, 1.5f, 1);
        Label("MenuTitle", menu.transform).text = "Menu";
        // The menu is made a prefab before MenuSceneLoader gets it as menuUI.
        Make("MenuLoader", null, 0, 0, 0).AddComponent<MenuSceneLoader>().menuUI = Prefab(menu);
        // With Unity's convention, a 45 degree pitch tilts the forward axis down. The centre of
        // the 800 by 600 view, (400, 300), then aims along (0, -0.71, 0.71) from (0, 5, -5). That
        // ray meets the floor's top face at the origin.
        GameObject main = Make("MainCamera", null, 0, 5, -5);
        main.tag = "MainCamera";
        main.transform.eulerAngles = new Vector3(45, 0, 0);
        main.AddComponent<Camera>();
        GameObject floor = Make("Floor", null, 0, -0.5f, 0);
        floor.transform.localScale = new Vector3(20, 1, 20);
        // The floor is a solid 20 by 20 slab; its centre at -0.5 and height 1 put its top face at
        // y 0.
        Box(floor, false);
        // The target is a solid 0.5 cube at (-3, 1.5, 0), and the trigger box is a unit cube at
        // (0, 1.5, 0).
        GameObject target = Make("Target", null, -3, 1.5f, 0, 0.5f);
        target.AddComponent<UnityStandardAssets.SceneUtils.PlaceTargetWithMouse>();
        Box(target, false);
        GameObject box = Make("TriggerBox", null, 0, 1.5f, 0);
        Box(box, true);
        box.AddComponent<TriggerTest>().name = "TriggerBox";
    }
}
