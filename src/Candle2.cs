/*
 * Runs three story steps in a row from one component: a candle pickup, a clown walking a fixed
 * route while lights blink, and a post-it message. Each step has three methods: SetActive prepares
 * it, CheckEnd polls for completion and calls StoryManager.NextPhase, and SetInactive undoes the
 * setup. The clown step is a timer-driven state machine that advances by Time.deltaTime, so its
 * CheckEnd must be called once per frame. Start hides the candle and caches the singletons that
 * the later steps use.
 */
using UnityEngine;

public class Candle2 : MonoBehaviour
{
    /*
        TakeCandle2
    */
    [HeaderAttribute("Candle2 - TakeCandle2 Settings")]
    public GameObject Candle2Object;
    public Vector3 Candle2Position;
    public AudioClip ClownSound;

    /*
        ClownApparition
    */
    [HeaderAttribute("Candle2 - ClownApparition Settings")]
    public Light[] Lights;
    public Door[] DoorsToLock;

    [SpaceAttribute(25f)]
    public AudioClip MusicToPlayOnEntrance;
    public Vector3 ClownPopPosition;
    public Vector3 ClownDoorPosition;
    public Vector3 ClownDeskPosition;
    public Vector3 ClownEndPosition;
    [Range(0f, 10f)]
    public float ClownPopToDoorTime;
    [Range(0f, 10f)]
    public float ClownDoorRestTime;
    [Range(0f, 10f)]
    public float ClownDoorToDeskTime;
    [Range(0f, 10f)]
    public float ClownDeskRestTime;
    [Range(0f, 10f)]
    public float ClownDeskToWashroomTime;
    /// <summary>
    /// One AudioSource on this object serves both sounds: it plays ClownSound first, then
    /// MusicToPlayOnEntrance, by swapping its clip.
    /// </summary>
    private AudioSource musicAndSounds;

    /*
        Global
    */
    private Candle myCandle;
    private StoryManager storyManager;
    /// <summary>
    /// Seconds spent in the current clown stage, reset to zero at every stage change.
    /// </summary>
    private float myTimer = 0;

    /*
        Clown
    */
    private ClownManager myClown;
    private ClownAnimationManager myClownAnim;

    /*
        Lights
    */
    private float timerLights = 0;
    /// <summary>
    /// Despite the name, this is a period: the number of seconds between light toggles, so 0.5
    /// switches the lights twice per second.
    /// </summary>
    [Range(0f, 2f)]
    public float LightsBlinkingFrequence = 0.5f;
    private LightsControl LightController;


    //Debug
    public float TimeOfWait = 3.0f;


	// Use this for initialization
	void Awake () {
        myCandle = Candle2Object.GetComponent<Candle>();
	}
	
	void Start ()
    {
        musicAndSounds = GetComponent<AudioSource>();
	    if(!myCandle) myCandle = Candle2Object.GetComponent<Candle>();
        myCandle.SetTextPresence(false);
        Candle2Object.SetActive(false);
        storyManager = StoryManager.Instance;
        myClown = ClownManager.Instance;
        myClownAnim = ClownAnimationManager.Instance;
        // Lights must hold at least one entry, because LightsControl is looked up only on the
        // first light's parents.
        LightController = Lights[0].GetComponentInParent<LightsControl>();
	}

	// Update is called once per frame
	void Update () {}

    /*
        TAKE CANDLE 2
    */

    public void TakeCandle2SetActive()
    {
        Candle2Object.SetActive(true);
        if (!myCandle) myCandle = Candle2Object.GetComponent<Candle>();
        myCandle.SetTextPresence(true);
        ShowMessage.Instance.DisplayMessage("La note disait d'aller au garage", 2f);
    }

    public void TakeCandle2SetInactive()
    {
        myCandle.SetTextPresence(false);
        Candle2Object.SetActive(false);
	}

    public void TakeCandle2CheckEnd()
    {
        if(myCandle.GetTaken()) storyManager.NextPhase();
    }

    /*
        CLOWN APPARITION ON ROOF
    */
    private eCLOWNTRAVEL clownPos = eCLOWNTRAVEL.DOOR;

    public void ClownApparitionSetActive()
    {
        ClownManager.Instance.SetClownPosition(ClownPopPosition);
        ShowMessage.Instance.DisplayMessage("Je dois me cacher", 1f);

        myTimer = 0.0f;
        // WAIT holds the clown at the pop point for TimeOfWait seconds, with the lights still
        // steady, before the walk starts.
        clownPos = eCLOWNTRAVEL.WAIT;
        myClownAnim.ClownState = eCLOWNANIMSTATE.eWALKING;
        musicAndSounds.clip = ClownSound;
        musicAndSounds.Play();
        ClownManager.Instance.GetFearSystem().AreaActive = true;
    }

    public void ClownApparitionSetInactive()
    {
        // Gives VaryingIntensity back to LightsControl and sets every light to full, since
        // LightsBlinking may have left some at zero.
        LightController.VaryingIntensity = true;

        for (int i = 0; i < Lights.Length; ++i)
        {
            Lights[i].intensity = 1.0f;
        }
        ClownManager.Instance.GetFearSystem().AreaActive = false;
    }

    public void ClownApparitionCheckEnd()
    {
        if (clownPos != eCLOWNTRAVEL.WAIT)
        {
            LightsBlinking();
        }

        myTimer += Time.deltaTime;

        switch (clownPos)
        {
            case eCLOWNTRAVEL.WAIT:
                if (myTimer >= TimeOfWait)
                {
                    myTimer = 0.0f;
                    musicAndSounds.clip = MusicToPlayOnEntrance;
                    musicAndSounds.Play();
                    clownPos = eCLOWNTRAVEL.POP;
                }
                break;
            case eCLOWNTRAVEL.POP:
                // Leg progress is myTimer divided by the leg time: 2 s into a 4 s leg gives 0.5,
                // which puts the clown halfway. A leg time of zero gives an infinite or NaN ratio,
                // so the Lerp is skipped and the rest branch runs at once.
                if (myTimer / ClownPopToDoorTime <= 1.0f)
                {
                    myClown.SetClownPosition(Vector3.Lerp(ClownPopPosition, ClownDoorPosition, (myTimer / ClownPopToDoorTime)));
                }
                else
                {
                    myClownAnim.ClownState = eCLOWNANIMSTATE.eIDLE;
                    // The rest is counted from the start of the leg, so a 4 s walk with a 2 s rest
                    // starts the next leg after 6 s.
                    if (myTimer > (ClownPopToDoorTime + ClownDoorRestTime))
                    {
                        // Moves to the next eCLOWNTRAVEL value, which the switch treats as the
                        // next leg.
                        clownPos += 1;
                        myClownAnim.ClownState = eCLOWNANIMSTATE.eWALKING;
                        myTimer = 0;
                    }
                }
                break;
            case eCLOWNTRAVEL.DOOR:
                if (myTimer / ClownDoorToDeskTime <= 1.0f)
                {
                    myClown.SetClownPosition(Vector3.Lerp(ClownDoorPosition, ClownDeskPosition, (myTimer / ClownDoorToDeskTime)));
                }
                else
                {
                    myClownAnim.ClownState = eCLOWNANIMSTATE.eIDLE;
                    if (myTimer > (ClownDoorToDeskTime + ClownDeskRestTime))
                    {
                        clownPos += 1;
                        myClownAnim.ClownState = eCLOWNANIMSTATE.eWALKING;
                        myTimer = 0;
                    }
                }
                break;
            case eCLOWNTRAVEL.DESK:
                if (myTimer / ClownDeskToWashroomTime <= 1.0f)
                {
                    myClown.SetClownPosition(Vector3.Lerp(ClownDeskPosition, ClownEndPosition, (myTimer / ClownDeskToWashroomTime)));
                }
                else
                {
                    // The last leg has no rest: walking and music stop as soon as the clown
                    // reaches ClownEndPosition.
                    clownPos += 1;
                    //Clown Disappear
                    myClownAnim.ClownState = eCLOWNANIMSTATE.eIDLE;
                    myTimer = 0;
                    musicAndSounds.Stop();
                }
                break;
            case eCLOWNTRAVEL.WASHROOM:
                // Parks the clown 100 units up, out of the route, and ends the step; this runs on
                // every call that reaches WASHROOM.
                myClown.SetClownPosition(new Vector3(0f, 100f, 0f));
                storyManager.NextPhase();
                break;
        }
	}

    /*
        POSTIT
    */

    public void PostitSetActive()
    {
        ShowMessage.Instance.DisplayMessage("Le message me dit d'aller dans la salle à manger", 3f);
    }

    public void PostitSetInactive()
    {

    }

    public void PostitCheckEnd()
    {
        // Ends the post-it step on its first check, so the message is shown but not waited on.
        storyManager.NextPhase();
    }

    /*
        COMMON FUNCTIONS
    */

    private void LightsBlinking()
    {
        // Switches off VaryingIntensity while blinking; ClownApparitionSetInactive switches it
        // back on.
        LightController.VaryingIntensity = false;
        timerLights += Time.deltaTime;
        if (timerLights > LightsBlinkingFrequence)
        {
            timerLights = 0.0f;
            for (int i = 0; i < Lights.Length; i++)
            {
                // Each light toggles from its own value, so any light above zero, even a dimmed
                // one, goes dark, and a dark one returns at 1.
                if (Lights[i].intensity > 0.0f)
                {
                    Lights[i].intensity = 0.0f;
                }
                else
                {
                    Lights[i].intensity = 1.0f;
                }
            }
        }
    }
}
