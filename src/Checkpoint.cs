using UnityEngine;

/// <summary>
/// This script describe an abstract object that can maintain alive other objects until a condition is fulfilled;
/// this object is what we call a Checkpoint.
/// To sum up, it's an activator.
/// The events system is thus made for objects that are scene dependent.
/// You should inherit from it to implement your own checkpoint features !
/// </summary>
public class Checkpoint : MonoBehaviour
{
    // =========================================================================
    // =============================== Settings
    // =========================================================================
    #region settings
    [Header("Checkpoint - Settings")]
    [Space(10f)]   // Space
    [Space(10f)]   // Space
    public string Name = "Default";

    /* This array is a list of all GameObjects that should stay alive only if
     * this one also does. */
    public GameObject[] Dependencies;

    // Starting state ; true means the checkpoint is awake at the scene loading.
    public bool StartAwake = false;
    #endregion

    // =========================================================================
    // =============================== Main functions
    // =========================================================================
    #region main
    protected bool IsAwake = false;     // The checkpoint's state
    /// <summary>
    /// Set by every DeactivateCheckpoint call and never reset back to false.
    /// </summary>
    protected bool IsOver = false;      // Checkpoint has already been used.

    /// <summary>
    /// Every Dependencies entry must be non-null; a null entry throws and leaves the later entries
    /// unchanged. Overrides should call base to keep the dependency switching.
    /// </summary>
    public virtual void OnCheckpointActivation()
    {
        for (int i = 0; i < Dependencies.Length; i++)
            Dependencies[i].SetActive(true);
    }

    /// <summary>
    /// Events occurring every frame during checkpoint activity.
    /// </summary>
    public virtual void OnCheckpointUpdate() {}

    public virtual void OnCheckpointDeactivation()
    {
        for (int i = 0; i < Dependencies.Length; i++)
            Dependencies[i].SetActive(false);
    }

    /// <summary>
    /// Call this method to change the checkpoint state !
    /// </summary>
    public void ActivateCheckpoint()
    {
        // The hook runs before the flag changes, so inside OnCheckpointActivation IsAwake still
        // holds the previous state.
        OnCheckpointActivation();
        IsAwake = true;
    }

    public void DeactivateCheckpoint()
    {
        OnCheckpointDeactivation();
        IsAwake = false;
        IsOver = true;
    }

    /// <summary>
    /// Get the state of the checkpoint : is it still in use or finished ?
    /// </summary>
    public bool GetIsOver()
    {
        return IsOver;
    }

    // Use this for initialization
    void Start ()
    {
        // When StartAwake is true the checkpoint is awake at once and dependencies keep whatever
        // active state the scene gave them; otherwise they are hidden until it is activated.
        IsAwake = StartAwake;
        if (!StartAwake)
            OnCheckpointDeactivation();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // OnCheckpointUpdate runs only between ActivateCheckpoint and the next
        // DeactivateCheckpoint.
        if (IsAwake)
            OnCheckpointUpdate();
    }
    #endregion
}
