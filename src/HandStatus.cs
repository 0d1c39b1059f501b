/*
 * Sets the child Animator's integer Pose to 1 while this controller's index trigger is past half
 * travel and 0 otherwise, writing only when the value must change.
 */
using UnityEngine;

public class HandStatus : MonoBehaviour {

    Animator _anim;
    public bool primary;

	// Use this for initialization
	void Start () {
        _anim = GetComponentInChildren<Animator>();
        Debug.Log("Foo " + _anim);
		
	}
	
	// Update is called once per frame
	void Update () {
		if (OVRInput.Get(primary ? OVRInput.Axis1D.PrimaryIndexTrigger : OVRInput.Axis1D.SecondaryIndexTrigger) > 0.5f) {
            if (_anim.GetInteger("Pose") < 1) {
                _anim.SetInteger("Pose", 1);
            }
        } else {
            if (_anim.GetInteger("Pose") > 0) {
                _anim.SetInteger("Pose", 0);
            }
        }
	}
}
