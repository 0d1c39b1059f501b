using UnityEngine;

/// <summary>
/// An OVRPlayerController with no behaviour of its own.
/// </summary>
public class WalkingPlayerController : OVRPlayerController
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
