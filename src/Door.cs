/*
 * Door that opens or closes after the trigger is held for LoadDuration, and that other code can
 * also smash shut, lock and unlock. OnActionnableUpdate moves timerOpen toward OpenDuration or
 * zero, slerps between CloseRotation and OpenRotation, and sets State to OPENED or CLOSED at the
 * ends; a change of State then plays its sound and switches the collider and occlusion portal. The
 * same update runs the delayed open, the auto-smash of an opened door the player has left, and any
 * lock requested by CloseDoor or SmashDoor. OnActionnableStart must run first, since it caches the
 * components and rotations.
 */
using UnityEngine;
using UnityEngine.UI;

public class Door : Actionnable
{
    [Range(0.0f, 10.0f)]
    public float OpenDuration = 1.0f;
    [Range(0.0f, 10.0f)]
    public float LoadDuration = 1.0f;
    public float SmashFactor = 5.0f;
    [Space(10.0f)]
    [Space(10.0f)]
    [Header("Door - Position Settings")]
    public Vector3 CloseRotation;
    public Vector3 OpenRotation;
    public bool Open;
    [Space(10.0f)]
    [Space(10.0f)]
    [Header("Door - LoadingImage Settings")]
    public Image LoadingImage;
    public Vector3 LoadingOffset;

    [Space(10.0f)]
    [Space(10.0f)]
    [Header("Door - Sounds Settings")]
    public AudioClip SoundOpen;
    public AudioClip SoundClose;
    public AudioClip SoundSmash;
    public AudioClip SoundLock;
    public AudioClip SoundUnlock;
    public AudioClip SoundFailOpen;
    public Transform SoundOneShotTransform;

    [Space(10.0f)]
    [Space(10.0f)]
    [Header("Door - States")]
    public eDOORSTATE State;
    public bool Locked;

    [Space(10.0f)]
    [Space(10.0f)]
    [Header("Door - Easter Egg")]
    public AudioClip SoundEasterEgg;

    [Space(10.0f)]
    [Space(10.0f)]
    [Header("Door - Auto Smash")]
    public bool AutoSmash = true;
    public float SmashCooldown = 10.0f;
    public float SmashCheckDistance = 1.0f;
    public float SmashDistance = 10.0f;
    public int TentativeNumber = 3;

    Quaternion startRot;
    Quaternion endRot;

    float timerLoading;
    float timerOpen;

    bool loading;
    eDOORSTATE previousState;
    bool hasToLock = false;

    float autoOpenTimer = -1.0f;
    float autoSmashTimer;
    float autoSmashCheckDistanceTimer;

    AudioSource myAudioSource;
    RectTransform myRectTransform;
    BoxCollider myCollider;
    OcclusionPortal myOcclusionPortal;

    int totalTentatives;

    public override void OnActionnableStart()
    {
        startRot = Quaternion.Euler(CloseRotation);
        endRot = Quaternion.Euler(OpenRotation);
        timerLoading = 0.0f;
        timerOpen = Open ? OpenDuration : 0.0f;
        // previousState starts equal to State, so no transition sound or collider switch fires on
        // the first update.
        previousState = State;
        myRectTransform = LoadingImage.rectTransform;
        myAudioSource = GetComponent<AudioSource>();
        myCollider = GetComponent<BoxCollider>();
        myOcclusionPortal = GetComponent<OcclusionPortal>();
    }

    public override void OnActionnableUpdate()
    {
        // Opening or closing door
        if (State == eDOORSTATE.OPENING || State == eDOORSTATE.CLOSING || State == eDOORSTATE.SMASHING)
        {
            if (State == eDOORSTATE.OPENING || State == eDOORSTATE.CLOSING)
            {
                timerOpen += Open ? Time.deltaTime : -Time.deltaTime;
            }
            else
            {
                // Smashing runs the close SmashFactor times faster: OpenDuration 1 and SmashFactor
                // 5 shut the door in 0.2 s.
                timerOpen -= SmashFactor * Time.deltaTime;
            }

            float animFactor = Mathf.Clamp(timerOpen / OpenDuration, 0f, 1f);
            Quaternion baseRotation = Quaternion.Slerp(startRot, endRot, animFactor);
            MeshTransform.rotation = myTransform.rotation = baseRotation;

            // OPENED is reached only from OPENING, and CLOSED only from CLOSING or SMASHING;
            // reaching an end in another state leaves State unchanged.
            if (animFactor <= 0.0f)
            {
                if (State == eDOORSTATE.CLOSING || State == eDOORSTATE.SMASHING)
                {
                    State = eDOORSTATE.CLOSED;
                }
            }
            else if (animFactor >= 1.0f)
            {
                if (State == eDOORSTATE.OPENING)
                {
                    State = eDOORSTATE.OPENED;
                }
            }
        }

        // Debug 
        if (Input.GetKeyDown(KeyCode.L))
        {
            // Test key L smashes and then locks an opened door; U below unlocks a closed, locked
            // one.
            SmashDoor(true);
        }

        if (Input.GetKeyDown(KeyCode.U))
        {
            UnlockDoor();
        }

        // Smash the door if it's opened and you're away for some time
        if (AutoSmash)
        {
            if (State == eDOORSTATE.OPENED)
            {
                autoSmashTimer += Time.deltaTime;
                // After SmashCooldown seconds open, the player's distance is checked every
                // SmashCheckDistance seconds, and a player at least SmashDistance away gets the
                // door smashed without a lock; entering OPENED resets both timers.
                if (autoSmashTimer >= SmashCooldown)
                {
                    autoSmashCheckDistanceTimer += Time.deltaTime;
                    if (autoSmashCheckDistanceTimer >= SmashCheckDistance)
                    {
                        autoSmashCheckDistanceTimer = 0.0f;
                        if (Vector3.Distance(myTransform.position, PlayerRaycaster.Instance.transform.position) >= SmashDistance)
                        {
                            SmashDoor(false);
                        }
                    }
                }
            }
        }

        // A negative autoOpenTimer means no delayed open is pending; OpenDoorDelayed arms it, and
        // OpenDoor runs once on the update where it drops below zero, still subject to its closed
        // and locked checks.
        if (autoOpenTimer >= 0.0f)
        {
            autoOpenTimer -= Time.deltaTime;
            if (autoOpenTimer < 0.0f)
            {
                OpenDoor();
            }
        }

        // Switch traversing collisions
        if (previousState != State)
        {
            // This switch runs only on the update where State differs from the value saved at the
            // end of the previous call, so each sound plays once per transition.
            switch (State)
            {
                // The collider is off while the door moves and back on at rest; the portal is
                // closed only when the door is fully shut.
                case eDOORSTATE.CLOSING:
                    myAudioSource.clip = SoundClose;
                    myAudioSource.Play();
                    myCollider.enabled = false;
                    myOcclusionPortal.open = true;
                    break;
                case eDOORSTATE.OPENING:
                    myAudioSource.clip = SoundOpen;
                    myAudioSource.Play();
                    myCollider.enabled = false;
                    myOcclusionPortal.open = true;
                    break;
                case eDOORSTATE.SMASHING:
                    myAudioSource.clip = SoundSmash;
                    // Delaying the smash sound by OpenDuration / SmashFactor, 0.2 s with the
                    // defaults, lines it up with the moment the door finishes closing.
                    myAudioSource.PlayDelayed(OpenDuration/SmashFactor);
                    myCollider.enabled = false;
                    myOcclusionPortal.open = true;
                    break;
                case eDOORSTATE.CLOSED:
                    myCollider.enabled = true;
                    myOcclusionPortal.open = false;
                    break;
                case eDOORSTATE.OPENED:
                    autoSmashTimer = autoSmashCheckDistanceTimer = 0.0f;
                    myCollider.enabled = true;
                    myOcclusionPortal.open = true;
                    break;
            }
        }

        // Lock if something is waiting
        if (hasToLock)
        {
            // A pending lock waits until the door has fully closed, since LockDoor acts only in
            // CLOSED.
            if (State == eDOORSTATE.CLOSED)
            {
                hasToLock = false;
                LockDoor();
            }
        }

        previousState = State;
    }

    public override void OnActionnableTriggerPressed()
    {
        loading = true;
        timerLoading = 0;
        myRectTransform.anchoredPosition3D = myTransform.position + LoadingOffset;
    }

    public override void OnActionnableTriggerDown()
    {
        if (loading)
        {
            timerLoading += Time.deltaTime;
            LoadingImage.fillAmount = timerLoading / LoadDuration;

            if (timerLoading >= LoadDuration)
            {
                // The Open flag picks the action, not State, so a hold completed while the door
                // moves calls a method whose state check then ignores it.
                if (Open == false)
                {
                    OpenDoor();
                }
                else
                {
                    CloseDoor(false);
                }
                loading = false;
                timerLoading = 0.0f;
                LoadingImage.fillAmount = 0.0f;
            }
        }
    }

    public override void OnActionnableTriggerReleased()
    {
        loading = false;
        timerLoading = 0.0f;
        LoadingImage.fillAmount = 0.0f;
    }

    public void OpenDoor()
    {
        if (State == eDOORSTATE.CLOSED)
        {
            if (!Locked)
            {
                Open = true;
                State = eDOORSTATE.OPENING;
                timerOpen = 0.0f;
            }
            else
            {
                // Each failed attempt on a locked door counts; only the attempt equal to
                // TentativeNumber, the third by default, plays SoundEasterEgg if one is set, and
                // later attempts go back to SoundFailOpen.
                totalTentatives++;
                if (SoundEasterEgg != null && totalTentatives == TentativeNumber)
                {
                    myAudioSource.clip = SoundEasterEgg;
                }
                else
                {
                    myAudioSource.clip = SoundFailOpen;
                }
                myAudioSource.Play();
            }
        }
    }

    public void OpenDoorDelayed(float _delay)
    {
        autoOpenTimer = _delay;
    }

    public void CloseDoor(bool _lock)
    {
        if (State == eDOORSTATE.OPENED)
        {
            Open = false;
            State = eDOORSTATE.CLOSING;
            timerOpen = OpenDuration;
        }
        // hasToLock is written even when the door is not OPENED, so a call with false also cancels
        // a lock still waiting from an earlier call.
        hasToLock = _lock;
    }

    public void SmashDoor(bool _lock)
    {
        if (State == eDOORSTATE.OPENED)
        {
            Open = false;
            State = eDOORSTATE.SMASHING;
            timerOpen = OpenDuration;
        }
        hasToLock = _lock;
    }

    public void LockDoor()
    {
        if (State == eDOORSTATE.CLOSED && Locked == false)
        {
            Locked = true;
            // The lock sound comes from a spawned SoundOneShot given SoundLock and a Delay of 1,
            // not from the door's own audio source.
            SoundOneShot newLockSound = Instantiate(SoundOneShotTransform, myTransform.position, myTransform.rotation).GetComponent<SoundOneShot>();
            newLockSound.Clip = SoundLock;
            newLockSound.Delay = 1.0f;
        }
    }

    public void UnlockDoor()
    {
        if (State == eDOORSTATE.CLOSED && Locked)
        {
            Locked = false;
            myAudioSource.clip = SoundUnlock;
            myAudioSource.Play();
        }
    }
}
