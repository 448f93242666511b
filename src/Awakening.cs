using UnityEngine;

public class Awakening : MonoBehaviour
{
    [HeaderAttribute("Awakening - Settings")]
    public Vector3 InitialPlayerPosition;
    public int BCSLevelLimit = 1;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    /*
        ENTER PHASE
    */
    public void EnterAwakening()
    {
        // Phase entry puts the player at the start point.
        PlayerInstance.PlayerTransform.position = InitialPlayerPosition;
    }

    /*
        PHASE UPDATE
    */
    public void UpdateAwakening()
    {
        // Advances straight away, so this phase lasts a single update.
        StoryManager.Instance.NextPhase();
    }

    /*
        EXIT PHASE
    */
    public void ExitAwakening()
    {
    }
}
