/*
 * Moves this object 2.5 along x and turns it half round whenever the head steps into either box or
 * space is pressed.
 */
using UnityEngine;

public class Pacer : MonoBehaviour {

    public GameObject head;
    public GameObject box1;
    public GameObject box2;
    public GameObject player;

    BoxTrigger trigger1;
    BoxTrigger trigger2;

    // Use this for initialization
    void Start () {
        trigger1 = new BoxTrigger(head, box1);
        trigger2 = new BoxTrigger(head, box2);

    }
	
	// Update is called once per frame
	void Update () {
        bool box1Clicked = trigger1.check();
        bool box2Clicked = trigger2.check();

        if (box1Clicked || box2Clicked || Input.GetKeyDown("space")) {
            Vector3 pos = transform.position;
            transform.position = new Vector3(pos.x + 2.5f, pos.y, pos.z);
            transform.Rotate(0, 180, 0);
        }
	}
}

public class BoxTrigger {

    GameObject box;
    GameObject head;

    bool inBox;

    public BoxTrigger(GameObject head, GameObject box) {
        this.head = head;
        this.box = box;
    }

    /// <summary>
    /// Fires once on entry: the head must come within 0.45, then move beyond 0.60 before it can
    /// fire again, so standing on the edge does not fire every frame.
    /// </summary>
    public bool check() {
        if (inBox) {
            if (distance() > 0.60f) {
                inBox = false;
            }
        }
        else {
            if (distance() < 0.45f) {
                inBox = true;
                return true;
            }
        }

        return false;
    }

    public float distance() {
        Vector3 boxPos = box.transform.position;
        Vector3 headPos = head.transform.position;

        float xDiff = boxPos.x - headPos.x;
        // Measured on the floor plane; this difference is along z, and height is ignored.
        float yDiff = boxPos.z - headPos.z;

        return Mathf.Sqrt(xDiff * xDiff + yDiff * yDiff);
    }
}
