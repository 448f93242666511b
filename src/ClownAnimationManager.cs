/*
 * Mirrors ClownState into the Animator's bool parameters every frame. Other scripts change the
 * clown's pose only by setting ClownState, and this component turns it into the matching set of
 * Walking, Crawl, Look, Crouch, Dance and Screamer bools. Those parameter names must exist in the
 * Animator controller.
 */
using UnityEngine;

public class ClownAnimationManager : MonoBehaviour
{
    [Header("ClownAnimationManager - Settings")]
    public eCLOWNANIMSTATE ClownState;
    private Animator myAnimator;

    public static ClownAnimationManager Instance;

    /// <summary>
    /// Screamer follows the state; each case clears the other flags so only one pose bool stays on.
    /// </summary>
    void UpdateAnimState()
    {
        myAnimator.SetBool("Screamer", ClownState == eCLOWNANIMSTATE.eSCREAMER);
        switch (ClownState)
        {
            // Idle clears every pose bool, the same as the default case, so only the base
            // animation plays.
            case eCLOWNANIMSTATE.eIDLE:
                myAnimator.SetBool("Walking", false);
                myAnimator.SetBool("Crawl", false);
                myAnimator.SetBool("Look", false);
                myAnimator.SetBool("Crouch", false);
                myAnimator.SetBool("Dance", false);
                break;
            case eCLOWNANIMSTATE.eWALKING:
                myAnimator.SetBool("Walking", true);
                myAnimator.SetBool("Crawl", false);
                myAnimator.SetBool("Look", false);
                myAnimator.SetBool("Crouch", false);
                myAnimator.SetBool("Dance", false);
                break;
            case eCLOWNANIMSTATE.eSCREAMER:
                myAnimator.SetBool("Screamer", true);
                myAnimator.SetBool("Walking", false);
                myAnimator.SetBool("Crawl", false);
                myAnimator.SetBool("Look", false);
                myAnimator.SetBool("Crouch", false);
                myAnimator.SetBool("Dance", false);
                break;
            case eCLOWNANIMSTATE.eCRAWLING:
                myAnimator.SetBool("Crawl", true);
                myAnimator.SetBool("Walking", false);
                myAnimator.SetBool("Look", false);
                myAnimator.SetBool("Crouch", false);
                myAnimator.SetBool("Dance", false);
                break;
            case eCLOWNANIMSTATE.eLOOKING:
                myAnimator.SetBool("Crawl", false);
                myAnimator.SetBool("Walking", false);
                myAnimator.SetBool("Look", true);
                myAnimator.SetBool("Crouch", false);
                myAnimator.SetBool("Dance", false);
                break;
            case eCLOWNANIMSTATE.eDANCING:
                myAnimator.SetBool("Crawl", false);
                myAnimator.SetBool("Walking", false);
                myAnimator.SetBool("Look", false);
                myAnimator.SetBool("Crouch", false);
                myAnimator.SetBool("Dance", true);
                break;
            case eCLOWNANIMSTATE.eCROUCHING:
                myAnimator.SetBool("Crawl", false);
                myAnimator.SetBool("Walking", false);
                myAnimator.SetBool("Look", false);
                myAnimator.SetBool("Crouch", true);
                myAnimator.SetBool("Dance", false);
                break;
            default:
                myAnimator.SetBool("Walking", false);
                myAnimator.SetBool("Crawl", false);
                myAnimator.SetBool("Look", false);
                myAnimator.SetBool("Crouch", false);
                myAnimator.SetBool("Dance", false);
                break;
        }
    }

	private void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start ()
    {
        // Uses the Animator on this object if there is one, otherwise the first one found among
        // its children.
        myAnimator = GetComponent<Animator>();
        if (!myAnimator)
        {
            myAnimator = GetComponentInChildren<Animator>();
        }
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Runs every frame, so any direct SetBool on these parameters by other code is
        // overwritten.
        UpdateAnimState();
    }
}
