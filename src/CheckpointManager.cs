/*
 * Walks an inspector-ordered list of checkpoints one at a time. Each frame it polls the current
 * checkpoint, and once that one reports it is over, it advances the index and activates the next,
 * until the last one is done. LoadCheckpoint lets other code move the index, deactivating the
 * checkpoint it leaves.
 */
using UnityEngine;

public class CheckPointManager : MonoBehaviour
{
    #region Inspector
    [Space(10)]
    [Header("CheckpointManager - Settings")]
    [Space(10)]
    public Checkpoint[] CheckpointList;
    #endregion
    #region Private var

    /// <summary>
    /// Index into CheckpointList of the checkpoint being polled; starts at 0.
    /// </summary>
    int ActualCheckPoint;
    /// <summary>
    /// Once set, Update stops polling for good.
    /// </summary>
    bool EndOfList;
    #endregion

    #region Public methods
    public void LoadCheckpoint(int _checkpoint) {
        CheckpointList[ActualCheckPoint].DeactivateCheckpoint();

        // Out-of-range values go through the else branch and end on checkpoint 0.
        if (_checkpoint >= 0 && _checkpoint < CheckpointList.Length)
        {
            ActualCheckPoint = _checkpoint;
        }
        else
        {
            Debug.Log("[CheckPointManager] : Checkpoint loaded is out of limits. Checkpoint 0 loaded by default.");
            ActualCheckPoint = 0;
        }
    }

    public void UpdateCheckpoints() {
        if (CheckpointList[ActualCheckPoint].GetIsOver())
        {
            // With 3 checkpoints, finishing index 1 moves to 2 and activates it; finishing index 2
            // sets EndOfList instead.
            if (ActualCheckPoint < CheckpointList.Length-1) {
                ActualCheckPoint++;
                CheckpointList[ActualCheckPoint].ActivateCheckpoint();
            }
            else
            {
                EndOfList = true;
            }
        }
    }
    #endregion

    #region MonoBehaviour Functions
    // Use this for initialization
    void Start () {
        ActualCheckPoint = 0;
        if (CheckpointList.Length <= 0)
        {
            Debug.Log("[CheckPointManager] : There is no checkpoint in CheckPointManager. The instance will autodestruct.");
            Destroy(gameObject);
            // Destroy is deferred, so this flag keeps Update from indexing the empty array until
            // the object is gone.
            EndOfList = true;
        }
    }

    // Update is called once per frame
    void Update () {
        if (!EndOfList)
            UpdateCheckpoints();
    }
    #endregion
}
