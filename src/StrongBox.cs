/*
 * Shows the key object and its text when the strong-box phase begins, and advances the story once
 * the key reports Taken. It hides both again on exit, and Start hides them until the phase begins.
 */
using UnityEngine;

public class StrongBox : MonoBehaviour {
    [Header("StrongBox - Settings")]
    public GameObject KeyObject;
    private Key myKey;

    public void EnterStrongBox()
    {
        KeyObject.SetActive(true);
        myKey.SetTextPresence(true);
    }

    public void UpdateStrongBox()
    {
        if (myKey.Taken) {
            StoryManager.Instance.NextPhase();
        }
    }

    public void ExitStrongBox()
    {
        myKey.SetTextPresence(false);
        KeyObject.SetActive(false);
    }
    
	// Use this for initialization
	void Start ()
    {
        myKey = KeyObject.GetComponent<Key>();
        myKey.SetTextPresence(false);
        KeyObject.SetActive(false);
    }
	
	// Update is called once per frame
	void Update ()
    {
	}
}
