/*
 * On each left mouse click, casts a ray from the main camera through the cursor and moves this
 * object to the hit point, pushed out along the surface normal by surfaceOffset. It then sends
 * SetTarget with its transform to setTargetOn, if one is set. Clicks that hit nothing are ignored.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace UnityStandardAssets.SceneUtils
{
    public class PlaceTargetWithMouse : MonoBehaviour
    {
        public float surfaceOffset = 1.5f;
        public GameObject setTargetOn;


        private void Update ()
        {
            if (Input.GetMouseButtonDown(0))
            {
                RaycastHit hit;
                if (!Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
                    return;

                transform.position = hit.point + (hit.normal*surfaceOffset);

                if (setTargetOn != null)
                {
                    setTargetOn.SendMessage("SetTarget", transform);
                }
            }
        }
    }
}
