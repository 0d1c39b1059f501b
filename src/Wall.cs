/*
 * Calls the climbing area's HeadInWall when a collider tagged "Head" enters this wall's trigger;
 * all other colliders are ignored.
 */
using UnityEngine;

public class Wall : MonoBehaviour
{
    public ClimbingArea climbingArea;
    
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerEnter(Collider other)
    {
        if(other.tag != "Head"){
            return;
        }

        if(climbingArea != null) {
            climbingArea.HeadInWall();
        }
    }
}
