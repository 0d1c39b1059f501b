/*
 * Turns downward hand strokes into walking: each frame both poles are moved onto the hands, and
 * the height each pole lost since the last frame pushes the character controller forward.
 */
using UnityEngine;

public class WalkingHands : MonoBehaviour
{
    public GameObject hand1;
    public GameObject hand2;
    public GameObject pole1;
    public GameObject pole2;

    float prevY1;
    float prevY2;

    public CharacterController controller;

    Vector3 curDir;

    bool wasGoing = false;

    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {
        prevY1 = pole1.transform.position.y;
        prevY2 = pole2.transform.position.y;

        pole1.transform.position = hand1.transform.position;
        pole2.transform.position = hand2.transform.position;

        // A positive value means the hand moved down since the last frame; drops of 0.02 or less
        // are not counted.
        float h1 = prevY1 - pole1.transform.position.y;
        float h2 = prevY2 - pole2.transform.position.y;
        float dist = 0f;

        OVRInput.GetDown(OVRInput.Button.One, OVRInput.Controller.All);

        if(h1 > 0.02f) {
            dist += h1;
        }
        if(h2 > 0.02){
            dist += h2;
        }

        if(dist > 0){
            // Movement follows hand1's forward direction flattened onto the ground, scaled by six:
            // a 0.05 drop of one hand moves the controller 0.3 units.
            Vector3 dir = hand1.transform.forward;
            dir.y = 0;
            dir = Vector3.Normalize(dir);
            controller.Move(dir * dist * 6f);
        }
    }
}
