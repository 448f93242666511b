using UnityEngine;

public class MoveDetectorChild : MonoBehaviour {

    private bool IsInCollision;

    /// <summary>
    /// There is no count of colliders, so when two overlap, the first exit clears the flag while
    /// the other is still inside.
    /// </summary>
    void OnTriggerEnter() { IsInCollision = true; }
    void OnTriggerExit() { IsInCollision = false; }
    public bool GetIsInCollision() { return IsInCollision; }

    // Use this for initialization
    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update ()
    {
    }
}
