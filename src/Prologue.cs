/*
 * Holds the callbacks for the prologue phases: each phase has SetActive, SetInactive and CheckEnd
 * methods. CheckEnd calls StoryManager.NextPhase when its condition is met. During awakening, the
 * player is held at NathanAwakeningPosition while the camera vignette fades out over 2.5 seconds.
 * The phone phase waits for the call to end, and the post-it phase moves on as soon as it is
 * checked.
 */
using UnityEngine;

public class Prologue : MonoBehaviour {
    [Header("Prologue - Settings")]
    public Vector3 NathanAwakeningPosition = new Vector3(11f, 7f, 13f);
    private UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration myEffect;
    private float timerAwakening;
    private ActionnableHBCard hbCard;
    private ActionnablePhone phone;
    private StoryManager storyManagerInstance;

    public void AwakeningSetActive()
    {
    }

    public void AwakeningSetInactive()
    {
        hbCard.transform.parent.gameObject.SetActive(false);
    }

    public void AwakeningCheckEnd()
    {
        if (timerAwakening <= 2.5f)
        {
            timerAwakening += Time.deltaTime;
            PlayerInstance.PlayerTransform.position = NathanAwakeningPosition;
            // Intensity falls linearly from 1 toward 0; after 1 second it is (2.5 - 1) / 2.5 =
            // 0.6.
            myEffect.intensity = (2.5f - timerAwakening) / 2.5f;
        }

        if (hbCard.GetActivation()) storyManagerInstance.NextPhase();
    }

    public void PhoneRingingSetActive()
    {
        phone.LaunchCall();
    }

    public void PhoneRingingSetinactive()
    {
        hbCard.SetTextPresence(false);
        phone.enabled = false;
    }

    public void PhoneRingingCheckEnd()
    {
        if (phone.GetIsOver()) storyManagerInstance.NextPhase();
    }

    public void PostItSetActive()
    {
    }

    public void PostItSetInactive()
    {
    }

    /// <summary>
    /// Advances on the first call, so this phase ends as soon as it is checked.
    /// </summary>
    public void PostItCheckEnd()
    {
        storyManagerInstance.NextPhase();
    }

    public void InitPrologue()
    {
        PlayerInstance.PlayerTransform.position = NathanAwakeningPosition;
    }

	// Use this for initialization
	void Start ()
    {
        myEffect = PlayerInstance.CameraTransform.GetComponent<UnityStandardAssets.ImageEffects.VignetteAndChromaticAberration>();
        storyManagerInstance = StoryManager.Instance;
        hbCard = GetComponentInChildren<ActionnableHBCard>();
        phone = GetComponentInChildren<ActionnablePhone>();
	}
	
	// Update is called once per frame
	void Update ()
    {
    }
}
