/*
 * Runs the climbing wall by moving the wall rather than the player: each frame it moves the wall
 * from the gripping hand's motion, gravity, water buoyancy or a head-tilt drag, then works out
 * which hold each hand has. Routes are read from and written to JSON text holding holds,
 * instruction signs, extra walls, the finish marker and environment placement. Reaching the finish
 * stops the timer and stores a per-route best time in PlayerPrefs under the route UUID. Records
 * also go to a leaderboard client, whose callbacks fill the high-score text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ClimbingArea : MonoBehaviour, LeaderBoardCallBack
{
    public Hand hand1;
    public Hand hand2;
    public GameObject head;
    public Hold[] holds;
    /// <summary>
    /// Vertical wall speed in units per second, kept between frames so a released grip turns into a
    /// fall or rise; velocityX and velocityZ hold the sideways drift used under water.
    /// </summary>
    private float velocity = 0;
    private float velocityX = 0;
    private float velocityZ = 0;
    public GameObject prefabJug;
    public GameObject prefabSloper;
    public GameObject prefabCrimp;
    public GameObject prefabInstruction;
    public GameObject prefabExtraWall;
    public GameObject finish;
    public GameObject finishDone;
    public AudioSource victory;
    public Text debugText;
    public Text highScoreText;

    /// <summary>
    /// Trace codes written by MoveWall and shown only in debugText. moveState is 0 with no hold, 5
    /// for hand1 only, 6 for hand2 only, and 3 or 4 with both (hand1 higher or not). moveAction
    /// names the movement branch: 1 grip, 2 landed, 3 falling, 4 under water, 5 surfaced, -1 at
    /// rest.
    /// </summary>
    private int moveState;
    private int moveAction;
    private int frame;
    /// <summary>
    /// Trace codes from CheckHolds for the debug overlay; ch keeps the last step reached in the
    /// most recent call.
    /// </summary>
    private int ch1 = 0;
    private int ch2 = 0;
    private int ch = 0;
    private GameObject[] instructs;

    public  string routeDescription;
    public  string secretKey;
    public  string publicKey;
    public RouteSelector routeSelector;
    public string routeUUID;
    public GameObject completed;
    /// <summary>
    /// True from reaching the finish until the rising wall is back at height zero; while true,
    /// CheckRedPoint returns at once and MoveWall ignores grips.
    /// </summary>
    public bool redpointed = false;
    /// <summary>
    /// Any nonzero value makes the next MoveWall drop the wall by that amount and start the finish
    /// ascent.
    /// </summary>
    public float redpointTest = 0;
    public string routeName = "Test123";
    public int routeRating = 5;
    public char routeLetter = 'a';
    private bool headInWall = false;
    /// <summary>
    /// Zero means no fall message is showing; otherwise it is seconds since the message appeared
    /// plus 0.1, and the message hides once this passes 5.
    /// </summary>
    public float showReason = 0;
    public Text wristWatch;
    CountDownTimer timer = new CountDownTimer();
    private AudioSource splash;
    ScoreKeeper scoreKeeper;
    public GameObject headStickPad;
    /// <summary>
    /// Cleared by the head-stick drag so the wall stays where it was dragged; set again whenever a
    /// hand holds, which turns the drift back to the origin on.
    /// </summary>
    bool autoReturn = true;
    public string climberName;
    public Text climberNameText;
    /// <summary>
    /// PlayerPrefs key under which the generated climber name persists across runs.
    /// </summary>
    private string NAME_KEY = "climberName";
    public string climberID;
    LeaderBoardClient lbc;

	// Use this for initialization
	void Start ()
	{
	    scoreKeeper = new ScoreKeeper();
	    holds = GetComponentsInChildren<Hold>();
	    splash = GetComponent<AudioSource>();

	    lbc = new LeaderBoardClient(this, this);

        // The player's name forever
	    climberName = PlayerPrefs.GetString(NAME_KEY);
        // An empty stored name means first run: a random name is generated once and saved, so
        // later runs reuse it.
        if (climberName == null || climberName.Equals(""))
	    {
	        ClimbingNameGenerator cng = new ClimbingNameGenerator();
            climberName = cng.CreateName();
            PlayerPrefs.SetString(NAME_KEY, climberName);
        }
        climberNameText.text = climberName;

        // The player's unique id forever
        climberID = "cid" + SystemInfo.deviceUniqueIdentifier;
        LoadRoute("Getting Started"); // If we went back to climbing area from route editor
        // Start followed by Reset leaves the timer stopped at zero; it first runs when MoveWall
        // sees a grip and calls UnPause.
        timer.Start();
	    timer.Reset();
	    
	    // The head-stick pad only appears while button One is held.
	    headStickPad.SetActive(false);
    }
	
	// Update is called once per frame
	void Update ()
	{
	    // The overlay is optional; with no debugText assigned, the frame counter also stops
	    // advancing.
	    if (debugText != null)
	    {
            frame++;
            debugText.text = "h1=" + (hand1.hold != null) + ";\nh2=" + (hand2.hold != null) 
                + ";\nms=" + moveState 
                + ";\nma=" + moveAction
                + "';\nch1=" + ch1
                + ";\nch2=" + ch2
                + "; ch=" + ch
                + "\nframe=" + frame;
        }

	    // Pressing K submits a fixed score of 10000 through LeaderboardManager.
	    if (Input.GetKeyDown("k"))
	    {
	        LeaderboardManager lm = new LeaderboardManager();
	        lm.SubmitMatchScores(10000);
	    }
        

        // Order matters: MoveWall reads the holds chosen last frame and each hand's prevPos from
        // last frame, so it runs before CheckHolds changes the holds and before prevPos is
        // overwritten with this frame's position.
        ch1 = 0;
        ch2 = 0;
        MoveWall();
        ch1 = 1;
        ch2 = 1;
        // Each hand passes the other hand's current hold as skipHold, so a free hand won't pick
        // the hold the other hand is on; ch1 and ch2 become 1 plus the returned trace code.
        ch1 += CheckHolds(hand1, hand2.hold);
        ch2 += CheckHolds(hand2, hand1.hold);
        hand1.MakeSound();
        hand2.MakeSound();
        hand1.prevPos = hand1.transform.position;
        hand2.prevPos = hand2.transform.position;
        // The finish test runs after this frame's wall move, so hand-to-finish distances use the
        // updated wall.
        CheckRedPoint();

	    timer.Update();
	    MoveHeadStick();

        wristWatch.text = timer.DisplayValue(false);
    }

    /// <summary>
    /// Checks if you have completed the route and creates score if so
    /// </summary>
    public void CheckRedPoint()
    {
        if (redpointed)
	    {
	        return;
	    }

        Vector3 pos = finish.transform.position;
        // Either hand within 0.25 units of the finish marker counts as completing the route.
        if (Vector3.Distance(pos, hand1.transform.position) < 0.25 || Vector3.Distance(pos, hand2.transform.position) < 0.25)
        {
            timer.Stop();
            // timeLeft holds time counted up since the timer last ran from zero, so a smaller
            // value is better.
            float currentTime = timer.timeLeft;
            // -1 is the never-completed default. With 42.3 saved, a run of 39.8 is a new record,
            // while 45.0 only shows the completion message.
            float savedTime = PlayerPrefs.GetFloat(routeUUID, -1);
            bool record = false;
            if (savedTime == -1 || currentTime < savedTime)
            {
                PlayerPrefs.SetFloat(routeUUID, currentTime);
                PlayerPrefs.Save();

                routeSelector.SetBestTime(currentTime);
                record = true;

                // Also update in dreamlo the path that this user set a new record
                lbc.UpdateHighScore(routeUUID, climberName, climberID, currentTime, secretKey);
            }

            finishDone.SetActive(true);
            finish.SetActive(false);
            victory.Play();
            redpointed = true;
            // Zeroing the speed makes the finish ascent in MoveWall start from rest.
            velocity = 0;

            completed.SetActive(true);
            string message = "NICE JOB!\nYOU COMPLETED\n" + routeName + "\nIn " + timer.DisplayValue(true);
            if (record)
            {
                message = message + "\nNew Best Time!";
            }
            // The first Text under completed carries the message.
            completed.GetComponentsInChildren<Text>()[0].text = message;
        }
    }

    public void MoveHeadStick()
    {
        // Pressing button One anchors the head's current position and shows the pad half a unit
        // below it; releasing hides the pad and stops the drag.
        if (OVRInput.GetDown(OVRInput.Button.One, OVRInput.Controller.Active))
        {
            headStickPad.SetActive(true);
            // autoReturn false keeps the wall where it was dragged until a hold is next gripped.
            autoReturn = false;
            headStick = true;
            headAnchor = head.transform.position;
            headStickPad.transform.position = new Vector3(headAnchor.x, headAnchor.y - .5f, headAnchor.z);
        }
        else if (OVRInput.GetUp(OVRInput.Button.One, OVRInput.Controller.Active))
        {
            headStick = false;
            headStickPad.SetActive(false);
        }

        if(headStick)
        {
            Vector3 pos = head.transform.position;
            float x = pos.x -headAnchor.x;
            float z = pos.z - headAnchor.z;

            float dis = Mathf.Sqrt(x * x + z * z);
            // A 0.05 dead zone ignores small head sway. Beyond it the wall moves horizontally
            // against the head's offset at six times the offset per second: a head 0.2 units
            // forward of the anchor moves the wall 1.2 units per second the other way.
            if(dis > 0.05f)
            {
                dis *= -6f;
                Vector3 transVect = dis * Vector3.Normalize(new Vector3(x, 0, z));

                transform.Translate(transVect * Time.deltaTime);
            }

        }
    }

    private bool headStick;
    private Vector3 headAnchor;

    /// <summary>
    /// Updates hand.hold and returns a trace code: 2 when not grabbing (hold cleared), 4 when the
    /// current hold is kept, 11 when it is lost, and 10 after any search for a new hold, found or
    /// not. IsGrabbed is judged with the head position.
    /// </summary>
    public int CheckHolds(Hand hand, Hold skipHold)
    {
        ch = 1;
        if (hand.Grabbing())
        {
            ch = 3;
            Vector3 pos = head.transform.position;
            // A hand already on a hold keeps it only while IsGrabbed still accepts it; once lost,
            // the hand stays empty this frame and searches again next frame.
            if (hand.hold != null)
            {
                ch = 4;
                if (!hand.hold.IsGrabbed(hand, pos))
                {
                    ch = 5;
                    hand.hold = null;
                    ch = 11;
                }
            }
            else
            {
                ch = 6;
                // The first hold in the array that IsGrabbed accepts wins, skipping the other
                // hand's hold.
                foreach (Hold h in holds)
                {
                    if (h == skipHold)
                    {
                        ch = 7;
                    }
                    else {
                        ch = 12;
                        if (h.IsGrabbed(hand, pos))
                        {
                            ch = 8;
                            hand.hold = h;
                            ch = 9;
                            break;
                        }
                        ch = 13;
                    }
                }
                ch = 10;
            }
        }
        else
        {
            hand.hold = null;
            ch = 2;
        }
        return ch;
    }
    /**
     * clears all the holds from this wall 
     */
    public void ClearHolds(bool immediate= false)
    {

        // In immediate mode an empty array is refilled from child Holds, so holds present in the
        // hierarchy but not recorded are destroyed as well.
        if(immediate && holds.Length == 0)
        {
            holds = GetComponentsInChildren<Hold>();
        }

        foreach (Hold hold in holds)
        {
            // DestroyImmediate removes objects at once; Destroy defers removal to the end of the
            // frame.
            if (immediate)
            {
                DestroyImmediate(hold.gameObject);
            }
            else if (hold != null && hold.gameObject != null)
            {
                Destroy(hold.gameObject);
            }
        }
        // Emptied right away so nothing iterates destroyed holds before they are removed.
        holds = new Hold[0];

            // Get rid of all instructions
        foreach (GameObject instr in GameObject.FindGameObjectsWithTag("Instruction"))
        {
            if (immediate)
            {
                DestroyImmediate(instr);
            }
            else
            {
                Destroy(instr);
            }

        }

        foreach (GameObject wall in GameObject.FindGameObjectsWithTag("ExtraWall"))
        {
            // Each extra wall's link back to this area is cleared before the wall is destroyed.
            wall.GetComponentsInChildren<Wall>()[0].climbingArea = null;
            if (immediate)
            {
                DestroyImmediate(wall);
            }
            else
            {
                Destroy(wall);
            }
        }

        // Re-arms the finish: shows the unreached marker, hides the reached one and clears
        // redpointed.
        finishDone.SetActive(false);
        finish.SetActive(true);
        redpointed = false;
    }

    /// <summary>
    /// The argument is a Resources path, not necessarily a UUID: Start passes "Getting Started",
    /// and SaveRoute names files after the route name.
    /// </summary>
    public void LoadRoute(string uuid, bool immediate = false)
    {
        TextAsset ta = Resources.Load<TextAsset>(uuid);
        LoadRoute(ta, immediate);
    }
    /**
     * Loads holds from the specified file
     */
    public void LoadRoute(TextAsset targetFile, bool immediate = false)
    {
        // Hides any finish or fall message before the old route is cleared.
        completed.SetActive(false);
        ClearHolds(immediate);
        Debug.Log(targetFile);

        // The text is JSON in the shape SaveRoute writes.
        Route route = JsonUtility.FromJson<Route>(targetFile.text);
        Debug.Log("Route " + route.name);

        SetHolds(route.holds);

        int count = 0;
        foreach (Instruction instr in route.instructions)
        {
            // The position stays in the world when parented, as it was saved and as holds load.
            GameObject thingy = Instantiate(prefabInstruction, new Vector3(instr.x, instr.y, instr.z), Quaternion.identity);
            thingy.GetComponentsInChildren<Text>()[0].text = instr.text;
            // Passing true keeps the saved world position when parenting.
            thingy.transform.SetParent(gameObject.transform, true);
            count++;
        }

        foreach (ExtraWall ewall in route.extraWalls)
        {
            GameObject thingy = Instantiate(prefabExtraWall, new Vector3(ewall.x, ewall.y, ewall.z), Quaternion.identity);
            thingy.transform.SetParent(gameObject.transform, true);
            // Scale and rotation are applied after parenting, as local scale and world euler
            // angles, matching what SaveRoute records.
            thingy.transform.localScale = new Vector3(ewall.sx, ewall.sy, ewall.sz);
            thingy.transform.eulerAngles = new Vector3(ewall.rx, ewall.ry, ewall.rz);
            // Each extra wall gets a link back to this area; ClearHolds clears it again.
            thingy.GetComponentsInChildren<Wall>()[0].climbingArea = this;
            count++;
        }

        Vector3 finishPosition = new Vector3(route.finishX, route.finishY, route.finishZ);
        // A finish height of exactly 0 is treated as unset and replaced by a fixed default
        // position.
        if (finishPosition.y == 0)
        {
            finishPosition = new Vector3(0, 10.173f, .54f);
        }
        finish.transform.position = finishPosition;
        finishDone.transform.position = finishPosition;

        // The level stats
        routeName = route.name;
        routeRating = route.rating;
        routeLetter = route.letter;
        routeUUID = route.uuid;
        // A route with no uuid gets a fresh GUID, which then keys its best time in PlayerPrefs.
        if (routeUUID == null)
        {
            routeUUID = System.Guid.NewGuid().ToString();
        }
        routeDescription = route.description;
        secretKey = route.skey;
        publicKey = route.gkey;

        routeSelector.SetRoute(route);

        // Make environment rotate to correct location
        Transform trans = transform.Find("Env");
        // The child named "Env" is placed at the saved x and z with y 0, and turned only about the
        // vertical axis.
        trans.position = new Vector3(route.envX, 0, route.envZ);
        trans.eulerAngles = new Vector3(0, route.envRotation, 0);

        if (scoreKeeper == null)
        {
            scoreKeeper = new ScoreKeeper();
        }

        // Here an unsolved route reports 0 to the selector, while the check below uses -1 to
        // detect one.
        routeSelector.SetBestTime(PlayerPrefs.GetFloat(routeUUID, 0));

        // Update the local best
        highScoreText.text = "Loading leaderboard";
        float bestTime = PlayerPrefs.GetFloat(routeUUID, -1);
        // With a local best, the client syncs it first and the list follows through
        // UpdateHighScoreEvent; otherwise the top 10 are fetched directly.
        if (bestTime != -1)
        {
            // Get the your score, which will update dreamlo to have the right time
            // It will then return list
            lbc.SyncHighScore(routeUUID, climberName, climberID, bestTime, publicKey, secretKey);
        }
        else
        {
            // Just Get the list from Dreamlo, since you haven't solved it yet
            lbc.RetrieveGlobalHighScoreList(publicKey, 10);
        }
    }

    /**
     * Saves holds to a file
     */
    public void SaveRoute()
    {
        // Snapshots the current scene into a Route; holds are re-read from children so ones placed
        // by AddHold are included.
        Route route = new Route();
        route.uuid = routeUUID;
        holds = GetComponentsInChildren<Hold>();

        route.instructions = new List<Instruction>();
        // Instructions and extra walls are found by tag across the whole scene, and their world
        // positions are stored.
        foreach (GameObject instr in GameObject.FindGameObjectsWithTag("Instruction"))
        {
            string txt = instr.GetComponentsInChildren<Text>()[0].text;
            Instruction instruction = new Instruction();
            instruction.text = txt;
            Vector3 pos = instr.transform.position;
            instruction.x = pos.x;
            instruction.y = pos.y;
            instruction.z = pos.z;
            Debug.Log(txt);
            route.instructions.Add(instruction);
        }

        route.extraWalls = new List<ExtraWall>();
        foreach (GameObject wall in GameObject.FindGameObjectsWithTag("ExtraWall"))
        {
            ExtraWall extraWall = new ExtraWall();
            Vector3 pos = wall.transform.position;
            extraWall.x = pos.x;
            extraWall.y = pos.y;
            extraWall.z = pos.z;

            Vector3 rot = wall.transform.eulerAngles;
            extraWall.rx = rot.x;
            extraWall.ry = rot.y;
            extraWall.rz = rot.z;

            Vector3 scale = wall.transform.localScale;
            extraWall.sx = scale.x;
            extraWall.sy = scale.y;
            extraWall.sz = scale.z;

            route.extraWalls.Add(extraWall);
        }

        route.name = routeName;
        route.rating = routeRating;
        route.letter = routeLetter;
        route.description = routeDescription;

        route.holds = new List<HoldInfo>();
        foreach (Hold hold in holds)
        {
            route.holds.Add(hold.GetHoldInfo());
        }


        Vector3 finishPosition = finish.transform.position;
        route.finishX = finishPosition.x;
        route.finishY = finishPosition.y;
        route.finishZ = finishPosition.z;

        Transform trans = transform.Find("Env");
        route.envX = trans.position.x;
        route.envZ = trans.position.z;
        route.envRotation = trans.eulerAngles.y;

        // Secret keys for leaderboard
        route.skey = secretKey;
        route.gkey = publicKey;

        // File.Create replaces any existing file with the same route name.
        using (FileStream fs = File.Create("Assets/Resources/" + routeName + ".txt"))
        {
            using (StreamWriter writer =
                new StreamWriter(fs))
            {
                writer.Write(JsonUtility.ToJson(route));
            }
        }
    }
    /**
     * Adds holds to the wall for iniital loading
     */
    public void SetHolds(List<HoldInfo> his)
    {
        float max = 0;
        // The array is sized to the list and filled in list order.
        holds = new Hold[his.Count];
        int count = 0;
        foreach (HoldInfo hi in his)
        {
            GameObject thingy = null;
            if (hi.holdType == HoldType.SLOPER)
            {
                thingy = Instantiate(prefabSloper, new Vector3(0, 0, 0), Quaternion.identity);
            }
            else if (hi.holdType == HoldType.CRIMP)
            {
                thingy = Instantiate(prefabCrimp, new Vector3(0, 0, 0), Quaternion.identity);
            }
            else if (hi.holdType == HoldType.JUG)
            {
                thingy = Instantiate(prefabJug, new Vector3(0, 0, 0), Quaternion.identity);
            }
            Hold hold = thingy.GetComponent<Hold>();
            hold.SetHoldInfo(hi);
            if(hi.y > max)
            {
                max = hi.y;
            }
            thingy.transform.parent = gameObject.transform;
            holds[count] = hold;
            count++;
        }
    }

    /**
     * Called from the route editor to add a hold
     */
    public void AddHold(GameObject go, RaycastHit hit)
    {

        // The new hold is placed at the ray hit point, parented to the wall, then turned 90
        // degrees about X from the hit surface's rotation. It is not added to holds; SaveRoute
        // re-reads children.
        GameObject newHoldObj = Instantiate(go, hit.point, hit.collider.gameObject.transform.rotation);

        newHoldObj.transform.parent = gameObject.transform;

        Vector3 rot = hit.collider.gameObject.transform.eulerAngles;
        newHoldObj.transform.eulerAngles = new Vector3(rot.x + 90, rot.y, rot.z);
        Hold hold = newHoldObj.GetComponent<Hold>();
        hold.OnValidate();

    }

    /**
     * Moves the wall
     */
    public void MoveWall()
    {
        // Head in wall reset
        if (headInWall)
        {
            // A head-in-wall report from HeadInWall drops both holds on the next frame, so the
            // climber falls.
            headInWall = false;
            hand1.hold = null;
            hand2.hold = null;
        }

        // Show a message for a bit, then clear it
        if (showReason > 0)
        {
            // showReason starts at 0.1 when a fall message appears, so the message stays about 4.9
            // seconds.
            showReason = showReason + Time.deltaTime;
            if (showReason > 5)
            {
                completed.SetActive(false);
                showReason = 0;
            }
        }

        moveState = 0;
        moveAction = 0;

        // Figure out the state of the holds
        Hand whichHand = null;
        // With both hands on holds the higher hand drives the movement; with one, that hand does,
        // and the free hand's old fall reason is cleared.
        if (hand1.hold != null)
        {
            moveState = 1;
            if (hand2.hold != null)
            {
                moveState = 2;
                if (hand1.transform.position.y > hand2.transform.position.y)
                {
                    moveState = 3;
                    whichHand = hand1;
                }
                else
                {
                    moveState = 4;
                    whichHand = hand2;
                }
            }
            else
            {
                moveState = 5;
                whichHand = hand1;
                hand2.reason = null;
            }
        }
        else if (hand2.hold != null)
        {
            moveState = 6;
            whichHand = hand2;
            hand1.reason = null;
        }

        float movY = 0;

        // Test for a redpoint: A route was completed
        if (redpointTest != 0)
        {
            redpointed = true;
            transform.Translate(0, -redpointTest, 0);
            redpointTest = 0;
        }

        // If some joker has redpointed it, show them.  Everyone redpoints 
        if (redpointed)
        {
            // Finish ascent: upward speed grows by 1.5 per second and is capped at 1 while the
            // wall is above -10. Once the wall passes height 0 it snaps to exactly 0, the timer
            // resets and normal play resumes.
            velocity = velocity + 1.5f * Time.deltaTime;
            if (velocity > 1 && transform.position.y > -10)
            {
                velocity = 1;
            }
            movY = velocity * Time.deltaTime;
            transform.Translate(0, movY, 0); // Slowly Move the wall
            if (transform.position.y > 0)
            {
                timer.Reset(); // Wrist watch stops
                transform.Translate(0, -transform.position.y, 0);
                redpointed = false;
                completed.SetActive(false);
            }
        } // Here is the real meat:  Movement of the wall when you are grabbing or falling
        else if (whichHand != null)
        {
            autoReturn = true;
            timer.UnPause();
            // NONE holds always move the wall; TWO_HOLDS holds move it only while both hands hold
            // two different holds; any other case leaves the wall still and zeroes the speeds.
            if (whichHand.hold.movability == HoldMovability.NONE || 
                (whichHand.hold.movability == HoldMovability.TWO_HOLDS && hand1.hold != null 
                && hand2.hold != null && hand1.hold != hand2.hold))
            {

                // The hand's motion since last frame, projected on the hold's moveVector, moves
                // the wall by the same amount. With deltaTime 0.02, a 0.1 rise gives velocity 5
                // and a 0.1 drop gives -5, capped to -4; these speeds carry on after release.
                Vector3 dis = Vector3.Project(whichHand.transform.position - whichHand.prevPos, whichHand.hold.moveVector);
                velocity = dis.y / Time.deltaTime;
                velocityX = dis.x / Time.deltaTime;
                velocityZ = dis.z / Time.deltaTime;
                // Speeds are kept for the fall or water drift once the hold is let go. Vertical
                // speed is only capped downward; sideways speed is capped at 4 either way.
                if (velocity < -4)
                {
                    velocity = -4;
                }
                if (Mathf.Abs(velocityX) > 4)
                {
                    velocityX = velocityX > 0 ? 4 : -4;
                }

                if (Mathf.Abs(velocityZ) > 4)
                {
                    velocityZ = velocityZ > 0 ? 4 : -4;
                }
                transform.Translate(dis);
            }
            else
            {
                velocity = 0;
                velocityX = 0;
                velocityZ = 0;
            }
            // Marks a grip-driven frame.
            moveAction = 1;
        }// *Here is the real meat:  Gravity (falling when no hold)
        else if (transform.position.y > 0)
        {
            // Above the water line with no grip the wall falls, the timer resets and drift stops.
            // Upward speed is cut at 12 per second, downward speed grows at 9 per second until it
            // reaches -2, and above height 20 upward speed is zeroed. From rest with deltaTime
            // 0.02, velocity becomes -0.18 and the wall drops 0.0036.
            Debug.Log("UNDER WATER!");
            timer.Reset();
            velocityX = 0;
            velocityZ = 0;
            if (velocity > -2)
            {
                if (transform.position.y > 20 && velocity > 0)
                {
                    velocity = 0;
                }

                // Add gravity, if you are still going up, have mercy
                if (velocity > 0)
                {
                    velocity -= 12f * Time.deltaTime;
                }
                else
                {
                    velocity -= 9f * Time.deltaTime;
                }
            }

            float y = velocity * Time.deltaTime;
            // A step that would cross 0 lands exactly at 0, ends the fall and shows why the hands
            // let go.
            if ((transform.position.y + y) <= 0) // It will go under water
            {
                if (transform.position.y != 0)
                {
                    transform.Translate(0, -transform.position.y, 0); // Set it to zero
                    moveAction = 2;
                }

                // Show any reasons they fell
                string reason = null;
                // The two hands' reasons are joined with " and " unless they are the same text;
                // each is cleared once read.
                if (hand1.reason != null)
                {
                    reason = hand1.reason;
                    hand1.reason = null;
                }
                if (hand2.reason != null)
                {
                    if (reason != null)
                    {
                        if (reason != hand2.reason)
                        {
                            reason = reason + " and " + hand2.reason;
                        }
                    }
                    else
                    {
                        reason = hand2.reason;
                    }

                    hand2.reason = null;
                }

                if (reason != null)
                {
                    completed.SetActive(true);
                    completed.GetComponentsInChildren<Text>()[0].text = "You fell because " + reason;
                    // Starts the message countdown handled at the top of MoveWall.
                    showReason = 0.1f;
                }

                velocity = 0;

            }
            else
            {
                transform.Translate(0, y, 0);
                moveAction = 3;
            }
        }
        else if (transform.position.y < 0) // We are under water, slow down
        {
            // Below the water line buoyancy raises upward speed by 9.8 per second, while sideways
            // drift decays toward zero at 9.8 per second without changing sign; velocityX 4
            // reaches 0 after about 0.41 seconds.
            velocity = velocity + 9.8f * Time.deltaTime;
            if (velocityX != 0)
            {
                if (velocityX > 0)
                {
                    velocityX = velocityX - 9.8f * Time.deltaTime;
                    if (velocityX < 0)
                    {
                        velocityX = 0;
                    }
                }
                else
                {
                    velocityX = velocityX + 9.8f * Time.deltaTime;
                    if (velocityX > 0)
                    {
                        velocityX = 0;
                    }
                }
            }
            
            if (velocityZ != 0)
            {
                if (velocityZ > 0)
                {
                    velocityZ = velocityZ - 9.8f * Time.deltaTime;
                    if (velocityZ < 0)
                    {
                        velocityZ = 0;
                    }
                }
                else
                {
                    velocityZ = velocityZ + 9.8f * Time.deltaTime;
                    if (velocityZ > 0)
                    {
                        velocityZ = 0;
                    }
                }
            }

            float y = velocity * Time.deltaTime;
            // The surfacing step plays the splash and moves only vertically.
            if ((transform.position.y + y) >= 0) // It will go above water
            {
                splash.Play();
                transform.Translate(0, y, 0);
            }
            else
            {
                transform.Translate(velocityX * Time.deltaTime, y, velocityZ * Time.deltaTime);
            }
            moveAction = 4;
            // A wall landing exactly on 0 gets a 0.1 lift.
            if (transform.position.y == 0) // Now the wall is above water, bump it slightly so it looks relaxed
            {
                transform.Translate(0, .1f, 0);
                moveAction = 5;
            }
        }
        else 
        {
            // At height 0 with no grip the wall drifts back toward x=z=0 at 1 unit per second and
            // snaps home within 0.25 units; after a head-stick drag it stays put until a grip sets
            // autoReturn again.
            if (transform.position.x != 0 || transform.position.z != 0)
            {
                if (autoReturn)
                {
                    if (transform.position.magnitude < .25f)
                    {
                        transform.Translate(-transform.position.x, 0, -transform.position.z);
                    }
                    else
                    {
                        Vector3 dis = -1 * transform.position.normalized;
                        transform.Translate(dis * Time.deltaTime);
                    }
                }
            }
            else
            {
                moveAction = -1;
            }

        }
    }

    /// <summary>
    /// Only sets a flag; the holds are dropped at the start of the next MoveWall.
    /// </summary>
    public void HeadInWall()
    {
        headInWall = true;
    }

    /// <summary>
    /// Leaderboard callback after a score update; it ignores the outcome and requests the top 10
    /// for the current route's public key.
    /// </summary>
    public void UpdateHighScoreEvent(string routeUUID, string climberName, string deviceid, float time, string privateKey, bool success)
    {
        // Now that we have updated our score, sync the list to know your place
        lbc.RetrieveGlobalHighScoreList(publicKey, 10);
    }


    /// <summary>
    /// Builds one line per entry: rank padded to two characters, time from FormatTime with tenths,
    /// then name, for example " 3.  1:15.4 Quick Sam MacCrag"; ranks from 10 up get no pad.
    /// </summary>
    public void RetrieveGlobalHighScoreListEvent(string publicKey, List<PlayerScore> highScores)
    {
        string message = "";
        
        int count = 1;
        foreach (PlayerScore ps in highScores)
        {
            string places = "" + count;
            if (count < 10)
            {
                places = " " + places;
            }

            message = message + places + ". " + CountDownTimer.FormatTime(ps.time, true) + " " + ps.playerName + "\n";

            count++;
        }

        // An empty list shows "No High Scores yet".
        if (message.Equals(""))
        {
            message = "No High Scores yet";
        }

        highScoreText.text = message;
    }
}
