/*
 * Runs the clown's scripted actions for the scenario system: timed spawns, walking or crawling
 * moves between two points, and a screamy spawn that waits until the clown is seen before it
 * screams. The public entry methods only store their arguments and raise a flag. Update then
 * advances whichever of the spawning, moving and screamy-spawn flags is set, once per frame.
 * Finished spawns and moves clear BestCaseScenario.CurrentBCS, which lets the next scenario claim
 * the clown. Start takes its references from the ClownManager and ClownAnimationManager
 * singletons, so their Instance fields must already be set.
 */
using UnityEngine;

public class BCSActions : MonoBehaviour
{
    /// <summary>
    /// Indexed by the numeric string given to PlaySound, so "13" plays Sounds[13].
    /// </summary>
    public AudioClip[] Sounds;
    public bool MoveActive;

    private ClownManager myManager;
	private Vector3 posA;
	private Vector3 posB;
	private Vector3 orientationWalk;
    private float timerAB = 1f;

    //Clown object that it will manipulate
    private Transform ClownTransform;
    //AudioSources to manipulate for sounds.
    private AudioSource audioSource;
    private ClownAnimationManager clownAnimManager;

    private float timer;
    private float timer2;
    private float duration;
    private float moveDuration;
	private bool isTemporaryAppeared;
	private float timerScreamySpawning = -1f;

	/// <summary>
	/// Set in Awake, so if several instances exist, the last one to wake is the one reached through
	/// Instance.
	/// </summary>
	public static BCSActions Instance;
    //===================

    public void PlaySound(string _soundID)
    {
		//if we got a BCS that is Atomic we reset it to avoid it to do the same thing over and over.
        if (BestCaseScenario.CurrentBCS != null)
        {
            // A scenario is atomic when it has no moving or spawning events. Screamy-spawn-only
            // scenarios count as atomic, so the wake-up sound also frees the slot for them.
            if(BestCaseScenario.CurrentBCS.GetIsAtomicEvent())
            {
                BestCaseScenario.CurrentBCS = null;
            }
        }

        // int.Parse throws on a non-numeric ID, and an index outside Sounds throws too. Setting
        // the clip cuts off whatever this source was playing.
        audioSource.clip = Sounds[int.Parse(_soundID)];
        audioSource.Play();
    }

//=============================
//SPAWNING
//=============================
    public void Spawn(Vector3 _position, float _timeToStay, float _delayed)
    {
        // The three Spawn variants differ only in the pose they set before the shared countdown in
        // UpdateSpawn starts.
        clownAnimManager.ClownState = eCLOWNANIMSTATE.eLOOKING;
        spawnPosition = _position;
        timerToStay = _timeToStay;
        timerSpawnDelayed = _delayed;
        // Calling again while a spawn is running overwrites its position and timers, which
        // restarts the countdown.
        isSpawning = true;
    }
    public void SpawnCrouched(Vector3 _position, float _timeToStay, float _delayed)
    {
        clownAnimManager.ClownState = eCLOWNANIMSTATE.eCROUCHING;
        spawnPosition = _position;
        timerToStay = _timeToStay;
        timerSpawnDelayed = _delayed;
        isSpawning = true;
    }
	public void SpawnIdle(Vector3 _position, float _timeToStay, float _delayed)
	{
		clownAnimManager.ClownState = eCLOWNANIMSTATE.eIDLE;
		spawnPosition = _position;
		timerToStay = _timeToStay;
		timerSpawnDelayed = _delayed;
		isSpawning = true;
	}
	private Vector3 spawnPosition;
    private float timerToStay;
    private float timerSpawnDelayed;
    private bool isSpawning = false;
    //======================
    void UpdateSpawn()
    {
        // Two phases run in order: first the delay counts down, then the stay time. With _delayed
        // 0, the first frame goes 0 to negative and places the clown at once. A negative delay
        // skips the first phase, so the clown is never moved.
        if (timerSpawnDelayed >= 0)
        {
            timerSpawnDelayed -= Time.deltaTime;
            if (timerSpawnDelayed < 0)
            {
                // The clown is placed only once, on the frame the delay runs out. The stay
                // countdown begins on the next frame.
                ClownTransform.position = spawnPosition;
            }
        }
        else
        {
            timerToStay -= Time.deltaTime;
            // The smoke bursts on every frame whose remaining stay time falls in [0, 0.1), which
            // covers the last tenth of a second.
            if (timerToStay >= 0 && timerToStay < 0.1f)
            {
                myManager.GetClownSmoke().MakeBurst(250f);
            }
            if (timerToStay <= 0)
            {
                clownAnimManager.ClownState = eCLOWNANIMSTATE.eLOOKING;
                myManager.MakeClownDisappear();
                isSpawning = false;
                // Clears the slot whatever scenario is current, so another scenario can start.
                BestCaseScenario.CurrentBCS = null;
            }
        }
    }
	//=============================
	//Moving
	//=============================
	public void MoveFromOriginToDestination(Vector3 _origin, Vector3 _destination, Vector3 _orientation, float _time)
	{
        //we disable his collider so we wont be able to collider anymore.
        myManager.DisableCollider();
        myManager.PlayWalkSound();

        //keep sure he's enable
        ClownTransform.gameObject.SetActive(true);

        // The clown is not moved here. Its first position comes from the Lerp on the next
        // UpdateMovement frame.
        myManager.GetAnimManager().ClownState = eCLOWNANIMSTATE.eWALKING;
		posDestination = _destination;
		posOrigin = _origin;
		orientation = _orientation;
		// timerMoveCache keeps the full duration so UpdateMovement can turn the time left into a
		// progress fraction.
		timerMove = timerMoveCache = _time;
		isMoving = true;
    }
    public void CrawlFromOriginToDestination(Vector3 _origin, Vector3 _destination, Vector3 _orientation, float _time)
    {
        //we disable his collider so we wont be able to collider anymore.
        myManager.DisableCollider();
        myManager.PlayWalkSound();

        //keep sure he's enable
        ClownTransform.gameObject.SetActive(true);

        myManager.GetAnimManager().ClownState = eCLOWNANIMSTATE.eCRAWLING;
        posDestination = _destination;
        posOrigin = _origin;
        orientation = _orientation;
        timerMove = timerMoveCache = _time;
        isMoving = true;
    }
    //=====================================
    Vector3 orientation;
	Vector3 posOrigin;
	Vector3 posDestination;
	float timerMove = 0;
	float timerMoveCache = 0;
	bool isMoving = false;
	public void UpdateMovement()
	{
        //keep sure he's enable
        ClownTransform.gameObject.SetActive(true);

        // The orientation is applied as Euler angles on every frame of the move and reset to zero
        // when the move ends.
        ClownTransform.rotation = Quaternion.Euler(new Vector3(orientation.x, orientation.y, orientation.z));

        timerMove -= Time.deltaTime;
		// Progress is the elapsed time over the total time. With _time 4, after 1 s timerMove is
		// 3, so (4-3)/4 = 0.25 and the clown is a quarter of the way. Lerp clamps the fraction, so
		// the frame that overshoots lands exactly on the destination.
		ClownTransform.position = Vector3.Lerp(posOrigin, posDestination, (timerMoveCache - timerMove)/timerMoveCache);
        if (timerMove >= 0 && timerMove < 0.1f)
        {
            myManager.GetClownSmoke().MakeBurst(250f);
        }
        // On arrival, CurrentBCS must still be set, because the stay-after-move flag is read from
        // it.
        if (timerMove <= 0)
		{
            ClownTransform.rotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f)); 
            myManager.GetAnimManager().ClownState = eCLOWNANIMSTATE.eIDLE;

            //if we don't stay after move we put back the collider as before.
            if (!BestCaseScenario.CurrentBCS.GetStayAfterMove())
            {
                // Without stay-after-move the clown vanishes at the destination. With it, the
                // clown stays there, idle.
                myManager.EnableCollider();
                myManager.MakeClownDisappear();
                myManager.StopWalkSound();
            }

            isMoving = false;
            // Frees the scenario slot when the move finishes, whichever branch ran above.
            BestCaseScenario.CurrentBCS = null;

            myManager.EnableCollider();

            myManager.StopWalkSound();
        }
    }

	//=============================
	//Screamy Spawn
	//=============================
	public void ScreamySpawn(Vector3 _position, float _delay)
	{
        //the 1e+10f is to make the clown stay until he wakes up.
        Spawn(_position, 1e+10f, 0f);
        // Resetting the seen flag means the scream countdown waits until the clown is in vision
        // again.
        hasSeenScreamyClown = false;
        // This delay only starts counting once the clown has been seen.
        timerScreamySpawning = _delay;
        // Overrides the looking pose that Spawn set, so the clown waits idle.
        clownAnimManager.ClownState = eCLOWNANIMSTATE.eIDLE;
        // Switches off the ClownFearSystem area while the screamy spawn waits.
        ClownFearSystem.Instance.AreaActive = false;
		isScreamySpawning = true;
	}
    private bool hasSeenScreamyClown = false;
	public void UpdateScreamySpawn()
    {
        // Stage one plays the wake-up sound once, on the first frame the clown is in vision.
        if (!hasSeenScreamyClown && ClownFearSystem.ClownInVision)
        {
            PlaySound("13"); //WAKE UP Sound
            hasSeenScreamyClown = true;
        }

        // Stage two counts the delay down. A negative _delay never counts, so the scream never
        // fires and the flag stays set.
        if (hasSeenScreamyClown && timerScreamySpawning >= 0.0f)
        {
            timerScreamySpawning -= Time.deltaTime;
            if (timerScreamySpawning < 0)
            {
                PlaySound("4"); //Screamer Sound
                ClownFearSystem.Instance.StartScreamyApparition(); //Release the Screamer first because its ocuring before the audio fully finish.
                isScreamySpawning = false;
            }
        }
    }
	private bool isScreamySpawning = false;
	//===============================================================================================
	//===============================================================================================
	public bool GetIsActive()
	{
		// Only a running move counts as active. Spawns and screamy spawns report false.
		if (isMoving)
		{
			return true;
		}
		return false;
	}
	//Use this for initialization
	void Awake()
	{
		Instance = this;
	}
	void Start ()
    {
        myManager = ClownManager.Instance;
        ClownTransform = ClownManager.Instance.GetClownTransform();
        audioSource = GetComponent<AudioSource>();
        clownAnimManager = ClownAnimationManager.Instance;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (isSpawning)
        {
            UpdateSpawn();
        }
        if (isMoving)
        {
            UpdateMovement();
        }
        // Screamy spawning pauses while ClownFearSystem reports a screamer in progress.
        if (isScreamySpawning && !ClownFearSystem.Instance.Screamer)
        {
            UpdateScreamySpawn();
        }
    }
}
