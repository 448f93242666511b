/*
 * Reports a detection for one frame when the child trigger zone is occupied and a raycast has
 * marked this object since the previous Update.
 */
using UnityEngine;

public class MoveDetector : MonoBehaviour {

    //main
    private bool isMoveDetected = false;
    private bool zoneCollision = false;
    private bool targetCollision = false;
    private MoveDetectorChild myChild;

    public bool GetIsMoveDetected() { return isMoveDetected; }

    public void SetRaycastTargetToTrue() { targetCollision = true; }
	// Use this for initialization
	void Start ()
    {
        myChild = GetComponentInChildren<MoveDetectorChild>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        isMoveDetected = false;
        zoneCollision = myChild.GetIsInCollision();
        if (zoneCollision && targetCollision) { isMoveDetected = true; }

        // Clearing the mark means that, without a new raycast hit, the next Update reports
        // nothing.
        targetCollision = false;
    }
}
