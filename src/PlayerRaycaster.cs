using UnityEngine;

public class PlayerRaycaster : MonoBehaviour
{
    // =========================================================================
    // =============================== Settings
    // =========================================================================
    #region settings
    [Header("PlayerRaycaster - Settings")]
    [Space(10f)]   // Space
    [Space(10f)]   // Space
    public LayerMask RaycastLayerMask;
    /// <summary>
    /// Assigned in Awake and never cleared; the last PlayerRaycaster to awaken wins.
    /// </summary>
    public static PlayerRaycaster Instance = null;
    #endregion

    // =========================================================================
    // =============================== Main functions
    // =========================================================================
    #region main
    private Transform myTransform;
    /// <summary>
    /// The actionnable currently in reach; IsInteractingWithItem reports whether one exists.
    /// </summary>
    private Actionnable lastActionnable;
    /// <summary>
    /// Non-null means a fear system was looked at during the previous frame.
    /// </summary>
    private ClownFearSystem lastClownFear;
    private bool ovrActivated; // Oculus activated


    // Private methods
    #region private
    /// <summary>
    /// Function to call when an actionnable object is detected
    /// </summary>
    /// <param name="_hit">The raycast hit on the detected object</param>
    /// <param name="_actionnable">The detected actionnable</param>
    void ActionnableCase(RaycastHit _hit, Actionnable _actionnable)
    {
        // Left mouse button acts as the trigger for every actionnable, alongside each object's own
        // Key.
        bool mouseButtonPressed = Input.GetMouseButtonDown(0);
        bool mouseButton = Input.GetMouseButton(0);
        bool mouseButtonUp = Input.GetMouseButtonUp(0);

        // The ray itself has no length limit, so reach is checked here against each object's own
        // RaycastDistance.
        if (_hit.distance <= _actionnable.RaycastDistance) // If the distance can be reached
        {
            // Actionnable objects management
            if (lastActionnable != _actionnable)
            {
                if (lastActionnable != null)
                {
                    lastActionnable.OnActionnableNearEnd();
                    lastActionnable.OnActionnableTriggerReleased();
                }
                lastActionnable = _actionnable;

                _actionnable.OnActionnableNearBegin();
            }
            else
                _actionnable.OnActionnableNear();

            // Key handling
            if (Input.GetKeyDown(_actionnable.Key) || mouseButtonPressed)
                _actionnable.OnActionnableTriggerPressed();
            if (Input.GetKey(_actionnable.Key) || mouseButton)
                _actionnable.OnActionnableTriggerDown();
            if (Input.GetKeyUp(_actionnable.Key) || mouseButtonUp)
                _actionnable.OnActionnableTriggerReleased();
        }
        else // Same case as the default one (see ClownFearSystemCase func)
        {
            // Handlers must tolerate repeated calls: an out-of-reach hit sends NearEnd and
            // TriggerReleased every frame, and if it was lastActionnable it gets NearEnd twice.
            _actionnable.OnActionnableNearEnd();
            _actionnable.OnActionnableTriggerReleased();

            if (lastActionnable != null)
            {
                lastActionnable.OnActionnableNearEnd();
                lastActionnable = null;
            }
        }
    }

    /// <summary>
    /// Function to call when an clown fear system is detected
    /// </summary>
    /// <param name="_hit">The raycast hit on the detected object</param>
    /// <param name="_clownFearSystem">The detected clown fear system</param>
    void ClownFearSystemCase(RaycastHit _hit, ClownFearSystem _clownFearSystem)
    {
        // Looking straight from one fear system to another ends the old look and starts the new.
        if (lastClownFear != _clownFearSystem)
        {
            if (lastClownFear != null)
                lastClownFear.OnDirectLookEnd();
            _clownFearSystem.OnDirectLookStart();
        }

        else
            _clownFearSystem.OnDirectLookUpdate();
        
        lastClownFear = _clownFearSystem;
    }
    #endregion

    // Main raycast function
    void DoRaycast()
    {
        // Only the closest hit on RaycastLayerMask is returned, so a nearer object blocks anything
        // behind it.
        RaycastHit hit;

        // Do a raycast
        if (Physics.Raycast(myTransform.position, myTransform.forward,
            out hit, Mathf.Infinity, RaycastLayerMask))
        {
            // Components are looked up on the hit transform itself, not on its parents or
            // children.
            Transform t = hit.transform;
            Actionnable actionnable = t.GetComponent<Actionnable>();
            ClownFearSystem clownFearSystem = t.GetComponent<ClownFearSystem>();
            LookDetector lookDetector = t.GetComponent<LookDetector>();

            // Raised on every frame the detector is hit; the detector clears it itself.
            if (lookDetector)
                lookDetector.SetRaycastTargetToTrue();

            if (actionnable)
                ActionnableCase(hit, actionnable);

            else
            {
                // Releasing here keeps a held trigger from staying active after the player looks
                // away.
                if (lastActionnable != null)
                {
                    lastActionnable.OnActionnableNearEnd();
                    lastActionnable.OnActionnableTriggerReleased();
                    lastActionnable = null;
                }
            }

            // Clown case
            if (clownFearSystem)
                ClownFearSystemCase(hit, clownFearSystem);

            else
            {
                if (lastClownFear != null)
                    lastClownFear.OnDirectLookEnd();
                lastClownFear = null;
            }
        }
        else
        {
            // Do some default things --> if no ray is detected, we can't look anything !
            if (lastClownFear)
            {
                lastClownFear.OnDirectLookEnd();
                lastClownFear = null;
            }
            if (lastActionnable)
            {
                lastActionnable.OnActionnableNearEnd();
                lastActionnable.OnActionnableTriggerReleased();
                lastActionnable = null;
            }
        }
    }
    #endregion

    // =========================================================================
    // =============================== Unity functions
    // =========================================================================
    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        // The ray starts at this object's position and follows its forward axis.
        myTransform = GetComponent<Transform>(); // The raycast origin
    }

    // Update is called once per frame
    void Update ()
    {
        DoRaycast();
    }
    public bool IsInteractingWithItem()
    {
        return lastActionnable != null;
    }
}
