/*
 * Gathers the clown's collider, smoke, fear system, animation manager, spotlight and walk sound
 * behind small accessors, alongside its position and scream flag. Awake publishes the static
 * Instance, but the component lookups happen in Start, so callers should only use the getters
 * after Start has run.
 */
using UnityEngine;

public class ClownManager : MonoBehaviour
{
    /// <summary>
    /// Each Awake overwrites this, so the clown that woke last is the one reached through Instance.
    /// </summary>
    public static ClownManager Instance = null;

    public AudioSource walkSound;

    //main
    private ClownFearSystem fearSystem;
    private ClownAnimationManager animManager;
    private Light mySpotlight;
    private bool isScreaming = false;
    private BoxCollider myBox;

    //particle
    private ClownSmoke clownSmoke;

    public bool GetIsScreaming() { return isScreaming; }
    public void SetIsScreaming(bool _value) { isScreaming = _value; }
    public Transform GetClownTransform() { return transform; }
    public Vector3 GetClownPosition() { return transform.position; }
    public void SetClownPosition(Vector3 _position) { transform.position = _position; }
    public ClownSmoke GetClownSmoke() { return clownSmoke; }
    public void PlayWalkSound()
    {
        walkSound.Play();
    }
    public void StopWalkSound()
    {
        walkSound.Stop();
    }
    public void EnableCollider()
    {
        myBox.enabled = true;
    }
    public void DisableCollider()
    {
        myBox.enabled = false;
    }
    public void MakeClownDisappear()
    {
        // The clown is hidden by moving it far above the scene rather than by disabling it, and
        // its room in OcclusionCullingByChunk is set to -1.
        transform.position = new Vector3(0,1000,0);
        OcclusionCullingByChunk.Instance.SetClownActualRoom(-1);
    }
    public void SetSpotLightState(bool _isActive)
    {
        // The spotlight is optional, because Start may find no Light in the children.
        if (mySpotlight)
            mySpotlight.enabled = _isActive;
    }
    public ClownFearSystem GetFearSystem() { return fearSystem; }
    public ClownAnimationManager GetAnimManager() { return animManager; }

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start ()
    {
        myBox = GetComponent<BoxCollider>();
        clownSmoke = GetComponentInChildren<ClownSmoke>();
        fearSystem = GetComponent<ClownFearSystem>();
        animManager = GetComponent<ClownAnimationManager>();
        // The fear system and the animation manager are looked for on this object first, and only
        // in the children if that fails.
        if (!fearSystem)
            fearSystem = GetComponentInChildren<ClownFearSystem>();
        if (!animManager)
            animManager = GetComponentInChildren<ClownAnimationManager>();
        mySpotlight = GetComponentInChildren<Light>();
        if (mySpotlight)
            mySpotlight.enabled = false;
        // Looping makes the walk sound continue from PlayWalkSound until StopWalkSound.
        walkSound.loop = true;
        walkSound.playOnAwake = false;

    }
	
	// Update is called once per frame
	void Update ()
    {
    }
}
