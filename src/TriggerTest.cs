using UnityEngine;

/// <summary>
/// Logs the name field whenever a collider enters this trigger.
/// </summary>
public class TriggerTest : MonoBehaviour
{
    
    public string name;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void OnTriggerEnter(Collider other){
        Debug.Log(name + " was entered!");
        
    }
}
