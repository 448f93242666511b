using UnityEngine;

public class CheckPointTest : Checkpoint {
    
	#region Monobehaviour functions
	// Use this for initialization
	void Start () {
        // Unless StartAwake is set, dependency objects start hidden.
        IsAwake = StartAwake;
        if (!StartAwake)
        {
            for (int i = 0; i < Dependencies.Length; i++)
            {
                Dependencies[i].SetActive(false);
            }
        }
    }

	// Update is called once per frame
	void Update () {
        if (IsAwake)
        {
            // The per-frame hook only runs while the checkpoint is awake.
            OnCheckpointUpdate();
        }
    }
    #endregion

    #region Unused event
    public virtual void OnCheckpointActivation()
    {
        //Unused
    }
    public virtual void OnCheckpointUpdate()
    {
        //Unused
    }
    public virtual void OnCheckpointDeactivation()
    {
        //Unused
    }
    #endregion


    #region Collider event
    private void OnTriggerEnter(Collider _col) {
        // When the player touches the checkpoint, it deactivates itself.
        if (_col.tag == "Player") {
            DeactivateCheckpoint();
            //Permet de desactiver le checkpoint quand le joueur le touche
        }
    }
    #endregion
}
