/*
 * Each frame, casts a ray forward from this object, filtered by RaycastLayerMask, and tracks the
 * Actionnable it hits as long as the hit lies within that Actionnable's own RaycastDistance.
 * Entering range calls OnActionnableNearBegin; staying in range calls OnActionnableNear each
 * frame. Leaving range, losing the hit, or switching targets calls OnActionnableNearEnd and then
 * OnActionnableTriggerReleased on the previous target. While a target is in range, its Key drives
 * the press, hold and release callbacks.
 */
using UnityEngine;

public class ActionTriggerer : MonoBehaviour {

    public LayerMask RaycastLayerMask;

    private Transform myTransform;
    /// <summary>
    /// Target in range as of the previous frame, or null; it is compared against each new hit to
    /// detect a change.
    /// </summary>
    private Actionnable lastActionnable;

    // Use this for initialization
    void Start () {
        myTransform = GetComponent<Transform>();
    }
	
	// Update is called once per frame
	void Update () {
        var hitInfo = new RaycastHit();

        //cast a ray forward from this object
        if (Physics.Raycast(myTransform.position, myTransform.forward, out hitInfo, Mathf.Infinity, RaycastLayerMask))
        {
            var actionnableFound = hitInfo.transform.GetComponent<Actionnable>();
            // A hit with no Actionnable while nothing is tracked needs no work.
            if (actionnableFound || lastActionnable != null)
            {
                // For example, a hit at 3.5 on a target whose RaycastDistance is 2 goes to the
                // else branch and ends the tracked target.
                if (actionnableFound && hitInfo.distance <= actionnableFound.RaycastDistance)
                {
                    if (lastActionnable != actionnableFound)
                    {
                        // The old target is ended and released before the new one begins, so at
                        // most one target is active.
                        if (lastActionnable)
                        {
                            lastActionnable.OnActionnableNearEnd();
                            lastActionnable.OnActionnableTriggerReleased();
                        }

                        lastActionnable = actionnableFound;
                        actionnableFound.OnActionnableNearBegin();
                    }
                    else
                    {
                        actionnableFound.OnActionnableNear();
                    }

                    // On the frame the key goes down, both Pressed and Down fire.
                    if (Input.GetKeyDown(actionnableFound.Key))
                    {
                        actionnableFound.OnActionnableTriggerPressed();
                    }



                    if (Input.GetKey(actionnableFound.Key))
                    {
                        actionnableFound.OnActionnableTriggerDown();
                    }

                    if (Input.GetKeyUp(actionnableFound.Key))
                    {
                        actionnableFound.OnActionnableTriggerReleased();
                    }
                }
                else if (lastActionnable != null)
                {
                    lastActionnable.OnActionnableNearEnd();
                    lastActionnable.OnActionnableTriggerReleased();
                    lastActionnable = null;
                }
            }
        }
        else if (lastActionnable != null)
        {
            lastActionnable.OnActionnableNearEnd();
            lastActionnable.OnActionnableTriggerReleased();
            lastActionnable = null;
        }
    }
}
