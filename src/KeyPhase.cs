/*
 * Runs a key-pickup phase with the Candle component: Start hides the key, EnterKeyPhase shows it
 * with its prompt, UpdateKeyPhase advances the story once the key is taken, and ExitKeyPhase hides
 * it and shows a message.
 */
using UnityEngine;

public class KeyPhase : MonoBehaviour
{
    /*
        KeyPhase
    */
    [HeaderAttribute("KeyPhase - Settings")]
    public GameObject KeyObject;
    private Candle myKey;


    /*
        Start Values
    */
	void Start ()
    {
        myKey = KeyObject.GetComponent<Candle>();
        myKey.SetTextPresence(false);
        KeyObject.SetActive(false);
	}

	// Update is called once per frame
	void Update () {}


    /*
        ENTER PHASE
    */
    public void EnterKeyPhase()
    {
    KeyObject.SetActive(true);
        myKey.SetTextPresence(true);
    }

    /*
        PHASE UPDATE
    */
    public void UpdateKeyPhase()
    {
        // Polled each call, so the phase ends right after pickup.
        if (myKey.Taken) StoryManager.Instance.NextPhase();
    }

    /*
        EXIT PHASE
    */
    public void ExitKeyPhase()
    {
        myKey.SetTextPresence(false);
        KeyObject.SetActive(false);
        ShowMessage.Instance.DisplayMessage("Now I can get out of here", 2f);
    }
}
