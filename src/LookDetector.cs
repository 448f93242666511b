/*
 * Reports a detection for one frame when the child trigger zone is occupied and a raycast has
 * marked this object as a target since the previous Update. The collider used as the raycast
 * target is enabled only while the zone is occupied and the detector is awake.
 */
using UnityEngine;

public class LookDetector : MonoBehaviour
{
    //main
    private bool isMoveDetected = false;
    private bool zoneCollision = false;
    private bool targetCollision = false;
    private MoveDetectorChild myChild;
    private bool Sleep = false;

    public bool GetIsMoveDetected() { return isMoveDetected; }

    public void SetRaycastTargetToTrue() { targetCollision = true; }

    void UpdateTargetColliderState()
    {
        // While the collider is disabled the raycast cannot hit this object, so no detection can
        // happen.
        if (zoneCollision && !Sleep) { GetComponent<BoxCollider>().enabled = true; }
        else { GetComponent<BoxCollider>().enabled = false; }
    }

    public void GoToSleep()
    {
        GetComponent<BoxCollider>().enabled = false;
        myChild.enabled = false;
        Sleep = true;
    }

    public void WakeUpNow()
    {
        // The collider is enabled here even if the zone is empty, and the next Update corrects it.
        GetComponent<BoxCollider>().enabled = true;
        myChild.enabled = true;
        Sleep = false;
    }

    // Use this for initialization
    void Start ()
    {
        myChild = GetComponentInChildren<MoveDetectorChild>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // This uses the zone state from the previous frame, because zoneCollision is refreshed
        // after this call.
        UpdateTargetColliderState();
        isMoveDetected = false;
        zoneCollision = myChild.GetIsInCollision();
        if (zoneCollision && targetCollision) { isMoveDetected = true; }

        // Clearing the mark means each raycast hit counts for only one Update.
        targetCollision = false;
    }
}
