/*
 * A scenario component that watches its LookDetector triggers and fires its events on the clown.
 * It fires only when a trigger detects movement, BCSManager allows a play, and no other scenario
 * holds the static CurrentBCS slot. Moving and spawning events receive the positions and timings
 * stored in their wrapper objects, and BCSActions releases CurrentBCS when those actions finish.
 * PlayOnce puts the triggers to sleep after one play; otherwise the scenario becomes playable
 * again 15 s later.
 */
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The event parameter lists match BCSActions' methods: origin, destination, orientation and time
/// for moves; position, stay time and delay for spawns; position and scream delay for screamy
/// spawns.
/// </summary>
[System.Serializable]
public class MovingEvent : UnityEvent<Vector3, Vector3, Vector3, float> { }
[System.Serializable]
public class SpawningEvent : UnityEvent<Vector3, float, float> { }
[System.Serializable]
public class ScreamySpawnEvent : UnityEvent<Vector3, float> { }

/// <summary>
/// Pairs a ScreamySpawnEvent with the arguments InvokeTriggers passes to it.
/// </summary>
[System.Serializable]
public class ScreamySpawnEventFormer
{
    public ScreamySpawnEvent myEvent;
    public Vector3 spawnPosition;
    public float delayBeforeScream;
}

[System.Serializable]
public class BestCaseScenario : MonoBehaviour
{
	public LookDetector[] Triggers;

	[Header("BestCaseScenario - Settings")]
	public bool PlayOnce = true;
    /// <summary>
    /// Recomputed in Start from whether any moving or spawning events exist.
    /// </summary>
    private bool isAtomicEvent = true;

    /// <summary>
    /// Holds at most one playing scenario at a time. BCSActions sets it back to null when an action
    /// ends, or PlaySound does for atomic scenarios.
    /// </summary>
    public static BestCaseScenario CurrentBCS = null;

    [Header("BestCaseScenario - [Atomic] UnityEvent")]
	public UnityEvent OnTriggerActivation;

    [Header("BestCaseScenario - [Non Atomic] MovingEvent")]
    public MovingEventFormer[] OnTriggerMovingEvent;
    /// <summary>
    /// Overwritten by each moving event in turn, so with several moves only the last one's flag is
    /// read when a move ends.
    /// </summary>
    private bool stayAfterMoveCache = false;

    [Header("BestCaseScenario - [Non Atomic] SpawningEvent")]
    public SpawningEventFormer[] OnTriggerSpawningEvent;

    [Header("BestCaseScenario - [Non Atomic] ScreamySpawnEvent")]
    public ScreamySpawnEventFormer[] OnTriggerScreamySpawnEvent;

    public bool GetStayAfterMove()
    {
        return stayAfterMoveCache;
    }
    public bool GetIsAtomicEvent()
    {
        return isAtomicEvent;
    }

    private bool HasBeenPlayed = false;

    public void CheckTriggers()
    {
        for (int i = 0; i < Triggers.Length; i++)
        {
            // The first trigger that passes all three checks wins, and the loop ends there.
            if (Triggers[i].GetIsMoveDetected() && myManager.GetIsBCSPlayable()
                                                && CurrentBCS == null)
            {
                //we advertise that the manager that this BCS has been launched so it can set a delay before the next one.
                myManager.BCSLaunched();
                // The manager's cooldown restarts even if BCSActivation then returns early, for
                // example because the clown is screaming.
                BCSActivation();
                i = Triggers.Length; //we are just breaking the loop
            }
        }
    }

    void InvokeTriggers()
    {
        OnTriggerActivation.Invoke();

        // The events fire in a fixed order: the plain event first, then moves, spawns and screamy
        // spawns.
        for (int i = 0; i < OnTriggerMovingEvent.Length; i++)
        {
            MovingEventFormer move = OnTriggerMovingEvent[i];
            stayAfterMoveCache = move.stayAfterMove;
            move.myEvent.Invoke(move.origin, move.destination, move.orientation, move.time);
        }

        for (int i = 0; i < OnTriggerSpawningEvent.Length; i++)
        {
            SpawningEventFormer spawn = OnTriggerSpawningEvent[i];
            spawn.myEvent.Invoke(spawn.spawnPosition, spawn.timeToStay, spawn.delayBeforeSpawn);
        }

        for (int i = 0; i < OnTriggerScreamySpawnEvent.Length; i++)
        {
            ScreamySpawnEventFormer screamySpawn = OnTriggerScreamySpawnEvent[i];
            screamySpawn.myEvent.Invoke(screamySpawn.spawnPosition, screamySpawn.delayBeforeScream);
        }
    }

    float timerReplay = 0;
    BCSManager myManager;
    void BCSActivation()
    {
        if (!ClownManager.Instance)
        {
            return;
        }
        if (CurrentBCS != null)
        {
            return;
        }
        // Claimed only when the scenario plays, so a screaming clown leaves CurrentBCS free.
        if (!HasBeenPlayed 
            && !ClownManager.Instance.GetIsScreaming())
        {
            CurrentBCS = this;
            HasBeenPlayed = true;
            if (PlayOnce)
            {
                for (int i = 0; i < Triggers.Length; i++)
                {
                    Triggers[i].GoToSleep();
                }
            }
            else
            {
                // During these 15 s HasBeenPlayed stays true, so Update skips CheckTriggers until
                // the timer expires.
                timerReplay = 15f;
            }

            InvokeTriggers();
        }
    }

    void Start()
    {
        myManager = BCSManager.Instance;

        // Screamy-spawn events do not make a scenario non-atomic.
        if (OnTriggerMovingEvent.Length > 0 || OnTriggerSpawningEvent.Length > 0)
        {
            isAtomicEvent = false;
        }
        else
        {
            isAtomicEvent = true;
        }
    }
    void Update()
    {

        if (!HasBeenPlayed)
        {
            CheckTriggers();
        }

        if (timerReplay > 0)
        {
            timerReplay -= Time.deltaTime;
            if (timerReplay <= 0f)
            {
                HasBeenPlayed = false;
            }
        }
    }
}
