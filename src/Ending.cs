using UnityEngine;

/// <summary>
/// Final phase: locks doors, shows the nose, and once the look detector fires starts the ending and
/// heartbeat.
/// </summary>
public class Ending : MonoBehaviour
{
    /*
        Nose Trick
    */
    [HeaderAttribute("Ending - Settings")]
    public Door[] DoorsToLock;
    public LookDetector triggerExit;
    public GameObject Nose;
    private NoseTrick NoseScript;
    private AudioSource heartbeat;
    private bool sylelixDetection = false;


    /*
        Start Values
    */
	void Start ()
    {
        Nose.SetActive(false);
        NoseScript = Nose.GetComponent<NoseTrick>();
        heartbeat = GetComponent<AudioSource>();
	}

	// Update is called once per frame
	void Update () {}


    /*
        ENTER PHASE
    */
    public void EnterEnding()
    {
        Nose.SetActive(true);
        // Doors lock as the phase starts, keeping the player in.
        for (int i = 0; i < DoorsToLock.Length; i++)
        {
            DoorsToLock[i].LockDoor();
        }
    }

    /*
        PHASE UPDATE
    */
    public void UpdateEnding()
    {
        CheckTriggerExit();
    }

    /*
        EXIT PHASE
    */
    public void ExitEnding()
    {
    }


    /*
        NOSE TRICK
    */
    private void CheckTriggerExit()
    {
        // Fires once, on the first frame the exit is detected.
        if (!sylelixDetection && triggerExit.GetIsMoveDetected())
        {
            sylelixDetection = true;
            ClownFearSystem.Instance.SetEnding(true);
            NoseScript.LaunchNose();
            heartbeat.Play();
        }
    }
}
