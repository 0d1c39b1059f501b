/*
 * Models a climbing hold and judges whether a Hand still grips it. GetHoldInfo fills a flat
 * HoldInfo record and SetHoldInfo applies one; forceDirection and moveVector are set only in
 * SetHoldInfo. UpdateTolerances sizes distance and angle limits from the hold type and the scale
 * of the 'default' mesh child, and IsGrabbed, CloseToSlip and GripStrength measure a hand against
 * them, with wider maxDistsAfter limits once the hand holds this hold.
 */
using UnityEngine;

/// <summary>
/// x, y, z and rx, ry, rz are the hold's world transform; size is the uniform scale and rotation
/// the local z angle of the 'default' child.
/// </summary>
[System.Serializable]
public class HoldInfo {
    public HoldType holdType;
    public float size;
    public HoldMovability movability;
    public HoldDirection direction;
    public float x;
    public float y;
    public float z;
    public float rx;
    public float ry;
    public float rz;
    public float rotation;
}

public enum HoldType { JUG, SLOPER, CRIMP }

public enum HoldMovability { NONE, STATIC, TWO_HOLDS }

public enum HoldDirection { HORIZONTAL, VERTICAL }


public class Hold : MonoBehaviour {

    public HoldType holdType;
    public HoldMovability movability;
    Vector3 maxDists;
    Vector3 maxDistsAfter;
    Vector3 forceDirection;
    float maxDist = 0.1f;
    public Vector3 moveVector;
    float rotationTolerance;
    float rotationToleranceAfter;

    public Transform meshTransform;

    public HoldDirection direction;

    float rotation;

    // Use this for initialization
    void Start() {
        // Adding 720 before the modulo keeps the result within 0 to 360 even for a negative angle.
        rotation = (transform.eulerAngles.z + 720.0f) % 360;
        UpdateTolerances();

    }

    public HoldInfo GetHoldInfo() {
        HoldInfo temp = new HoldInfo();

        temp.holdType = holdType;
        
        meshTransform = transform.Find("default");

        // Only the x scale is stored; SetHoldInfo writes it back to all three axes.
        temp.size = meshTransform.localScale.x;

        temp.movability = movability;
        temp.direction = direction;

        Vector3 tempPos = transform.position;

        temp.x = tempPos.x;
        temp.y = tempPos.y;
        temp.z = tempPos.z;

        Vector3 tempRot = transform.eulerAngles;
        
        temp.rx = tempRot.x;
        temp.ry = tempRot.y;
        temp.rz = tempRot.z;

        // Update this right before saving because we're cheating and rotating it directly...hacky!
        rotation = transform.Find("default").localEulerAngles.z;
        temp.rotation = rotation;

        return temp;
    }

    public void SetHoldInfo(HoldInfo hi) {
        holdType = hi.holdType;
        direction = hi.direction;
        movability = hi.movability;   

        transform.position = new Vector3(hi.x, hi.y, hi.z);

        rotation = hi.rotation;

        meshTransform = transform.Find("default");
        // Spin and scale go on the child; the scale must be set before UpdateTolerances reads it.
        meshTransform.localEulerAngles = new Vector3(0.0f, 0.0f, rotation);

        meshTransform.localScale = new Vector3(hi.size, hi.size, hi.size);


        transform.eulerAngles = new Vector3(hi.rx, hi.ry, hi.rz);

        // Read after the parent rotation is applied, so this and the move vector follow the hold's
        // final orientation.
        forceDirection = (transform.Find("default/rayObject").position - transform.position);

        if (direction == HoldDirection.HORIZONTAL) {
            moveVector = Vector3.Normalize(transform.Find("Horz").position - transform.position);
        } else {
            moveVector = Vector3.Normalize(transform.Find("Vert").position - transform.position);
        }
        
        UpdateTolerances();
        OnValidate();
    }

    void UpdateTolerances() {
        meshTransform = transform.Find("default");
        // Limits grow with mesh size: a jug at scale 2 allows 0.30 along x before the grab and
        // 0.50 after.
        float scale = meshTransform.localScale.x;

        // Jugs and slopers get the same limits; crimps are tighter in distance and angle.
        if (holdType == HoldType.JUG) {
            maxDists = new Vector3(0.15f, 0.10f, 0.10f) * scale;
            maxDistsAfter = new Vector3(0.25f, 0.20f, 0.20f) * scale;
            rotationTolerance = 80.0f;
            rotationToleranceAfter = 80.0f;
        } else if (holdType == HoldType.SLOPER) {
            maxDists = new Vector3(0.15f, 0.10f, 0.10f) * scale;
            maxDistsAfter = new Vector3(0.25f, 0.20f, 0.20f) * scale;
            rotationTolerance = 80.0f;
            rotationToleranceAfter = 80.0f;
        } else if (holdType == HoldType.CRIMP) {
            maxDists = new Vector3(0.10f, 0.10f, 0.10f) * scale;
            maxDistsAfter = new Vector3(0.20f, 0.10f, 0.15f) * scale;
            rotationTolerance = 50.0f;
            rotationToleranceAfter = 50.0f;
        }
    }
    // Update is called once per frame
    void Update() {

    }

    public float GripStrength(Hand hand) {
        Vector3 pos = hand.transform.position;
        Vector3 pos2 = transform.position;
        // Each axis gives 1 with the hand centred, 0 at the after-grab limit and below 0 beyond
        // it: a jug at scale 1 with an x offset of 0.1 gives (0.25 - 0.1) / 0.25 = 0.6.
        float pos_x_strength = (maxDistsAfter.x - Mathf.Abs(pos.x - pos2.x)) / maxDistsAfter.x;
        float pos_y_strength = (maxDistsAfter.y - Mathf.Abs(pos.y - pos2.y)) / maxDistsAfter.y;
        float pos_z_strength = (maxDistsAfter.z - Mathf.Abs(pos.z - pos2.z)) / maxDistsAfter.z;


        float angle_to_hand_z = (hand.transform.eulerAngles.z + 720.0f) % 360;
        float rot_diff = Mathf.Abs(angle_to_hand_z - rotation);
        // Takes the shorter way round: a hand at 350 and a hold at 10 degrees differ by 20, giving
        // (80 - 20) / 80 = 0.75 for a jug.
        if (rot_diff > 180.0f) {
            rot_diff = 360.0f - rot_diff;
        }
        float rot_strength = (rotationToleranceAfter - rot_diff) / rotationToleranceAfter;

        float minDelta = pos_x_strength;
        if (pos_y_strength < minDelta) {
            minDelta = pos_y_strength;
        }
        if (pos_z_strength < minDelta) {
            minDelta = pos_z_strength;
        }
        // The weakest of the four margins is returned.
        if (rot_strength  < minDelta) {
            minDelta = rot_strength;
        }
        return minDelta;
    }

    public bool CloseToSlip(Hand hand) {
        Vector3 pos = hand.transform.position;
        Vector3 pos2 = transform.position;

        // Near a slip once half of either allowance is used: for a jug at scale 1, a distance over
        // 0.125 or a palm angle over 40 degrees.
        float limit = 0.5f;

        // How much time left on grasp strength
        if ((Vector3.Distance(pos, pos2) / maxDistsAfter.x) > limit) {
            return true;
        }

        // How much time left on rotation angle
        if ((Vector3.Angle(forceDirection, hand.palmDirection) / rotationTolerance) > limit) {
            return true;
        }

        return false;
    }

    public bool IsGrabbed(Hand hand, Vector3 head) {

        // Decides both whether the wider after-grab limits apply and whether a failure message is
        // written.
        bool isGrabbing = (hand.hold == this);

        // Releasing the trigger always fails and clears the message, so a deliberate release gives
        // no reason.
        if (!hand.Grabbing()) {
            if (isGrabbing) {
                hand.reason = null;
            }
            return false;
        }

        // A new hold is taken only on the frame the grab starts; sweeping past with the trigger
        // held does not catch it.
        if (!isGrabbing && !hand.grabStart) {
            return false;
        }

        Vector3 pos = hand.transform.position;
        Vector3 pos2 = transform.position;

        Vector3 deltas = (hand.hold == this) ? maxDistsAfter : maxDists;

        // Sloper head check -- must keep head near the wall!
        if (holdType == HoldType.SLOPER && Mathf.Abs(pos2.z - head.z) > 0.4) {
            if (isGrabbing) {
                hand.reason = "Your head was too far away from the wall on a sloper!";
            }
            return false;
        }

        // Check hand position to see if it's close enough
        if (Vector3.Distance(pos, pos2) > deltas.x) {
            if (isGrabbing) {
                hand.reason = "Your " + hand.label + " moved too far from the hold!";
            }
            return false;
        }
        
        // Check hand rotation angle to see if grip is good enough
        if (Vector3.Angle(forceDirection, hand.palmDirection) > rotationTolerance) {
            if (isGrabbing) {
                hand.reason = "Your " + hand.label + " rotated too much!";
            }
            return false;
        }

        // Success clears any earlier message; this method never sets hand.hold.
        hand.reason = null;
        return true;
    }

    public void OnValidate() {
        // White marks NONE, red STATIC and yellow TWO_HOLDS; a property block recolors the first
        // renderer without changing the shared material.
        Color c = Color.white;

        if (movability == HoldMovability.STATIC) {
            c = Color.red;
        } else if (movability == HoldMovability.TWO_HOLDS) {
            c = Color.yellow;
        }

        Renderer[] allMesh = transform.Find("default").GetComponentsInChildren<Renderer>();

        if (allMesh != null && allMesh.Length > 0) {
            MaterialPropertyBlock _propBlock = new MaterialPropertyBlock();
            Renderer _meshRenderer = allMesh[0];
            _meshRenderer.GetPropertyBlock(_propBlock);
            _propBlock.SetColor("_Color", c);
            _meshRenderer.SetPropertyBlock(_propBlock);
        }

        // The traverse sign is shown only on horizontal holds.
        if (direction == HoldDirection.HORIZONTAL) {
            transform.Find("Vert/TraverseSign").gameObject.SetActive(true);
        } else {
            transform.Find("Vert/TraverseSign").gameObject.SetActive(false);
        }
    }
}
