using UnityEngine;

/// <summary>
/// Only holds indicator references and has no behaviour of its own.
/// </summary>
public class NextUp : MonoBehaviour {

    public GameObject[] indicators;

    // Use this for initialization
    void Start () {

    }

    // Update is called once per frame
    void Update () {

    }
}
