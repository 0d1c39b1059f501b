/*
 * Tracks one controller's grip on a climbing hold. Each frame it reads the index trigger, places a
 * hold indicator on the held hold and recomputes the palm direction toward rayObject. Hold reads
 * Grabbing, grabStart and palmDirection to judge the grip and writes failure text into reason.
 * MakeSound turns Hold.CloseToSlip into vibration and a red or green tint.
 */
using UnityEngine;

public class Hand : MonoBehaviour {
    public Hold hold;
    public Vector3 prevPos;
    public bool primary;
    public bool grabStart;
    public bool wasGrabbed;
    public GameObject holdIndicator;
    public string reason;
    public string label;
    public AudioSource grabSound;
    public AudioSource slipSound;
    public AudioSource slippingSound;
    public GameObject rayObject;
    public Vector3 palmDirection;

    /// <summary>
    /// Both tints are a quarter opaque: green while the grip is safe, red near a slip.
    /// </summary>
    Color goodColor = new Color(0.0f, 1.0f, 0.0f, 0.25f);
    Color dangerColor = new Color(1.0f, 0.0f, 0.0f, 0.25f);

    bool hadHold;
    Renderer statusRenderer;
    GameObject crimpHand;
    GameObject jugHand;
    MaterialPropertyBlock _propBlock;

    void Start() {
        Renderer[] allMesh = holdIndicator.transform.Find("Sphere").gameObject.GetComponentsInChildren<Renderer>();
        statusRenderer = allMesh[0];
        _propBlock = new MaterialPropertyBlock();
        crimpHand = holdIndicator.transform.Find("CrimpHand").gameObject;
        jugHand = holdIndicator.transform.Find("JugHand").gameObject;
    }

    // Update is called once per frame
    void Update() {
        // Runs first so the grab flags are fresh for the rest of the frame; hadHold then records
        // whether a hold was held, which MakeSound reads after hold is cleared.
        CheckGrabbedNow();

        hadHold = (hold != null);
        if (hadHold) {
            holdIndicator.SetActive(true);
            holdIndicator.transform.position = hold.transform.position;
            holdIndicator.transform.rotation = hold.meshTransform.rotation;

            // The crimp model is shown only for crimps; jugs and slopers share the jug model.
            if (hold.holdType == HoldType.CRIMP) {
                crimpHand.SetActive(true);
                jugHand.SetActive(false);
            }
            else {
                crimpHand.SetActive(false);
                jugHand.SetActive(true);
            }
        } else {
            holdIndicator.SetActive(false);
        }


        // Left unnormalised, since Hold only measures its angle against the hold's force
        // direction.
        palmDirection = rayObject.transform.position - transform.position;

    }

    public bool Grabbing() {
        return wasGrabbed;
    }

    public void CheckGrabbedNow() {
        bool prevGrabbed = wasGrabbed;
        // Pressed means past half travel; grabStart is true only on the frame it goes from
        // released to pressed.
        wasGrabbed = OVRInput.Get(primary ? OVRInput.Axis1D.PrimaryIndexTrigger : OVRInput.Axis1D.SecondaryIndexTrigger) > 0.5f;
        if (wasGrabbed && !prevGrabbed) {
            grabStart = true;
        }
        else {
            grabStart = false;
        }
    }

    public void MakeSound() {
        if (hold != null) {
            statusRenderer.GetPropertyBlock(_propBlock);
            // Nothing changes on the frame a grab starts; vibration and tint update from the next
            // frame on.
            if (!grabStart) {
                if (hold.CloseToSlip(this)) {
                    // Near a slip the vibration amplitude drops from 1.0 to 0.3 and the tint turns
                    // red.
                    OVRInput.SetControllerVibration(1.0f, 0.3f, primary ? OVRInput.Controller.LTouch : OVRInput.Controller.RTouch);
                    _propBlock.SetColor("_Color", dangerColor);
                    statusRenderer.SetPropertyBlock(_propBlock);
                    
                } else {
                    OVRInput.SetControllerVibration(1.0f, 1.0f, primary ? OVRInput.Controller.LTouch : OVRInput.Controller.RTouch);
                    _propBlock.SetColor("_Color", goodColor);
                    statusRenderer.SetPropertyBlock(_propBlock);
                }
            }
        } else {
            // Vibration stops unless a hold was held at the last Update and the trigger is still
            // down; grabbing at empty air plays the slip sound.
            if (!hadHold || !wasGrabbed) {
                OVRInput.SetControllerVibration(0.0f, 0.0f, primary ? OVRInput.Controller.LTouch : OVRInput.Controller.RTouch);
                if (grabStart) {
                    slipSound.Play();
                }
            }
        }
    }

    private void OnDrawGizmosSelected() {
        Gizmos.color = Color.red;
        Vector3 direction = palmDirection * 5.0f;
        Gizmos.DrawRay(transform.position, direction);
    }

}
