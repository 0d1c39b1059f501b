/*
 * Runs a room puzzle: nine rooms each lead to four others through the four buttons, and the player
 * must pass through rooms 0, 3, 4, 7, 6 in order. A wrong room paints everything with the death
 * material, reaching the last paints it with win, and the next touch after either restarts at room
 * 0.
 */
using UnityEngine;

public class PortalController : MonoBehaviour {


    public GameObject floor;
    public GameObject[] walls;
    public GameObject[] buttons;
    public GameObject hand1;
    public GameObject hand2;

    public Material activeMaterial;
    public Material nonActiveMaterial;

    bool isTouched;

    public Material[] roomColors;
    public Material death;
    public Material win;
    public Material wallMat;

    Room[] rooms;
    int[] sequence;

    int seqPos;

    Room curRoom;

    bool doRestart;

    // Use this for initialization
    void Start () {
        rooms = LoadRooms();
        sequence = new int[] { 0, 3, 4, 7, 6 };
        RestartSequence();
    }

    private void RestartSequence() {
        doRestart = false;
        seqPos = 0;
        setColor(walls[0], wallMat);
        setColor(walls[1], wallMat);
        setColor(walls[2], wallMat);
        setColor(walls[3], wallMat);

        // Loading sequence[0] with seqPos at 0 counts as the first correct step.
        LoadRoom(sequence[0]);
    }

    private void LoadRoom(int roomIndex) {
        curRoom = rooms[roomIndex];
        // A correct room advances seqPos; entering the last room shows the win before the floor is
        // recolored.
        if (roomIndex == sequence[seqPos]) {
            seqPos++;
            if (seqPos == sequence.Length) {
                ShowWin();
                return;
            }
        } else {
            ShowLose();
            return;
        }

        setColor(floor, roomIndex);
        // Each button takes the color of its destination: in room 0, linked to 6, 1, 3, 2, the
        // third button shows room 3's color and is the correct next step.
        setColor(buttons[0], curRoom.connectedTo[0]);
        setColor(buttons[1], curRoom.connectedTo[1]);
        setColor(buttons[2], curRoom.connectedTo[2]);
        setColor(buttons[3], curRoom.connectedTo[3]);
    }

    private void ShowWin() {
        ShowEnd(win);
    }

    private void ShowLose() {
        ShowEnd(death);
    }

    private void ShowEnd(Material mat) {
        doRestart = true;
        setColor(floor, mat);
        setColor(buttons[0], mat);
        setColor(buttons[1], mat);
        setColor(buttons[2], mat);
        setColor(buttons[3], mat);
        setColor(walls[0], mat);
        setColor(walls[1], mat);
        setColor(walls[2], mat);
        setColor(walls[3], mat);

    }

    private void setColor(GameObject go, int colorIndex) {
        go.GetComponent<MeshRenderer>().material = roomColors[colorIndex];
    }

    private void setColor(GameObject go, Material mat) {
        go.GetComponent<MeshRenderer>().material = mat;
    }

    private Room[] LoadRooms() {
        return new Room[] {
            new Room(0,6,1,3,2),
            new Room(1,7,2,4,0),
            new Room(2,8,0,5,1),
            new Room(3,0,4,6,5),
            new Room(4,1,5,7,3),
            new Room(5,2,3,8,4),
            new Room(6,3,7,0,8),
            new Room(7,4,8,1,6),
            new Room(8,5,6,2,7)
        };
    }

	// Update is called once per frame
	void Update () {
        // direction ends as the index of the first button within 0.5 of either hand.
        bool anyTouched = false;
        int direction = 0;
        foreach (GameObject button in buttons) {
            if ((Vector3.Distance(button.transform.position, hand1.transform.position) < 0.5f) ||
                (Vector3.Distance(button.transform.position, hand2.transform.position) < 0.5f)) {
                anyTouched = true;
                break;
            }
            direction++;
        }

        // Acts only on the change from untouched to touched, so a hand resting on a button moves
        // the player once.
        if (anyTouched != isTouched) {
            isTouched = anyTouched;
            if (isTouched) {
                if (doRestart) {
                    RestartSequence();                    
                } else {
                    LoadRoom(curRoom.connectedTo[direction]);
                }
            }
        }

    }
}

/// <summary>
/// connectedTo lists destinations in the same order as the buttons array.
/// </summary>
class Room {
    public int index;
    public int[] connectedTo;

    public Room(int index, int c1, int c2, int c3, int c4) {
        this.index = index;
        this.connectedTo = new int[] { c1, c2, c3, c4 };
    }

}
