/*
 * Sets a flag when any collider enters its trigger; after that, every CheckPhaseEnd call advances
 * the story.
 */
using UnityEngine;

public class PhaseTest : MonoBehaviour {

    private bool phaseEnd = false;

    public void CheckPhaseEnd()
    {
        if (phaseEnd)
        {
            StoryManager.Instance.NextPhase();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        phaseEnd = true;
    }
}
