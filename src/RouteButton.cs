/*
 * A route-selection button: red while either hand is within 0.05 of it, blue otherwise, and a
 * fingertip collider entering it sends its index to routeSelector and enlarges the returned label.
 */
using UnityEngine;
using UnityEngine.UI;

public class RouteButton : MonoBehaviour
{

    
    public bool isTouched;

    Color touchedColor = new Color(1.0f, 0, 0, 1.0f);
    Color notTouchedColor = new Color(0, 0, 1.0f, 1.0f);

    /// <summary>
    /// Starts black so the first Update always applies one of the two colors.
    /// </summary>
    Color current = new Color(0,0,0, 1.0f);

    public Text text;
    public int index;

    public RouteSelector routeSelector;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
     // Its rising-edge result is ignored here; only the refreshed isTouched is used.
     WasTouched(routeSelector.hand1, routeSelector.hand2);
     if (isTouched) {
            if (current != touchedColor) {
                GetComponent<Renderer>().material.color = touchedColor;
                current = touchedColor;         
            }
        }
        else {
            if (current != notTouchedColor) {
                GetComponent<Renderer>().material.color = notTouchedColor;
                current = notTouchedColor;
            }
        }
    }


    public bool WasTouched(GameObject hand1, GameObject hand2){

        bool prevTouched = isTouched;
        isTouched =  (Vector3.Distance(transform.position, hand1.transform.position) < 0.05f    ||
                      Vector3.Distance(transform.position, hand2.transform.position) < 0.05f);

        if (isTouched && !prevTouched){
            return true;
        }
        return false;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag != "FingerTip")
            return;

        // The previous label is enlarged, then replaced by the label InputRouteButton returns;
        // leaving shrinks only the current label back to 45.
        if (text != null){
            text.fontSize = 55;
        }
        text = routeSelector.InputRouteButton(index);
        Debug.Log(index + " was entered!");
        if (text != null){
            text.fontSize = 55;
        }
        Debug.Log(other.tag);
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.tag != "FingerTip")
            return;
        Debug.Log(index + " was left!");
        if (text != null){
            text.fontSize = 45;
        }
    }
}
