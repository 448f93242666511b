/* La classe permet:
 * - De gérer une liste de phases (à configurer dans la scène depuis l'éditeur)
 * - De passer d'une phase à l'autre
 * - D'exécuter un certain nombre d'évènements par phase
 * - De suivre certaines métriques intéressantes (le temps passé par phase, par exemple)
 * - De modifier le scénario en éditor.
 * 
 */

using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Runs a chain of phases in which each phase names its successor. Update fires the current phase's
/// OnUpdate every frame. NextPhase fires OnExit, looks up the successor by name, then fires its
/// OnEnter.
/// </summary>
public class StoryManager : MonoBehaviour
{
    public static StoryManager Instance;

    [Header("Phases")]
    public StoryPhase[] StoryPhases;

    [Header("Settings")]
    public string FirstPhaseName;

    [Header("Debug")]
    public StoryManagerDebugInfo DebugInfo;

    private StoryPhase currentPhase;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // If FirstPhaseName matches no phase, currentPhase stays null for good, because
        // FindNextPhase only moves on from a non-null phase. All events are then skipped and the
        // debug name reads NULL.
        currentPhase = FindPhaseByName(FirstPhaseName);
        BeginPhase();
    }

    private void Update()
    {
        TickPhase();
        DebugUpdate();
    }

    /// <summary>
    /// Gizmo drawing also runs in the editor, so the Up and Down toggles in the inspector reorder
    /// phases outside Play mode.
    /// </summary>
    private void OnDrawGizmos()
    {
        CheckPositionRequests();
    }

    private void BeginPhase()
    {
        if (currentPhase != null)
            currentPhase.Events.OnEnter.Invoke();

        DebugResetPhaseTimer();
    }

    private void EndPhase()
    {
        if (currentPhase != null)
            currentPhase.Events.OnExit.Invoke();
    }

    private void FindNextPhase()
    {
        if (currentPhase != null)
            currentPhase = FindPhaseByName(currentPhase.NextPhaseName);
    }

    private void TickPhase()
    {
        if (currentPhase != null)
            currentPhase.Events.OnUpdate.Invoke();
    }

    private void DebugUpdate()
    {
        if (currentPhase != null)
        {
            DebugInfo.CurrentPhaseTime += Time.deltaTime;
            DebugInfo.TotalStoryTime += Time.deltaTime;
            DebugInfo.CurrentPhaseName = currentPhase.Name;
        }
        else
        {
            DebugInfo.CurrentPhaseName = "NULL";
        }
    }

    private void DebugResetPhaseTimer()
    {
        DebugInfo.CurrentPhaseTime = 0f;
    }

    /// <summary>
    /// Returns the first phase whose name matches exactly, so a duplicate name hides later entries.
    /// An unmatched name gives null, which stops all further phase events.
    /// </summary>
    private StoryPhase FindPhaseByName(string _name)
    {
        foreach (StoryPhase phase in StoryPhases)
        {
            if (_name == phase.Name)
                return phase;
        }

        return null;
    }

    private void TryModifyPhasePosition(int _index, int _increment)
    {
        if (StoryPhases.Length <= 1)
            return;

        int newPos = _index + _increment;

        // Moves past either end are ignored: Up on index 0 or Down on the last index leaves the
        // array as it is; otherwise the phase swaps with its neighbour.
        if (newPos >= 0 && newPos < StoryPhases.Length)
        {
            StoryPhase temp = StoryPhases[newPos];
            StoryPhases[newPos] = StoryPhases[_index];
            StoryPhases[_index] = temp;
        }
    }

    private void CheckPositionRequests()
    {
        if (StoryPhases == null)
            return;

        for (int i = 0; i < StoryPhases.Length; ++i)
        {
            StoryPhaseEditorControl control = StoryPhases[i].EditorControl;

            // A phase moved Down lands at i+1, where the loop meets it again. Its flags are
            // cleared below first, so it moves only one step.
            if (control.Up)
                TryModifyPhasePosition(i, -1);

            else if (control.Down)
                TryModifyPhasePosition(i, 1);

            control.Up = control.Down = false;
        }
    }

    /// <summary>
    /// Order matters: OnExit runs while currentPhase is still the old phase, and OnEnter and the
    /// timer reset run only after the lookup.
    /// </summary>
    public void NextPhase()
    {
        EndPhase();
        FindNextPhase();
        BeginPhase();
    }

    [System.Serializable]
    public class StoryManagerDebugInfo
    {
        public string CurrentPhaseName;
        public float CurrentPhaseTime;
        public float TotalStoryTime;
    }

    [System.Serializable]
    public class StoryPhaseEditorControl
    {
        public bool Up;
        public bool Down;
    }

    [System.Serializable]
    public class StoryPhaseEvents
    {
        public UnityEvent OnEnter;
        public UnityEvent OnUpdate;
        public UnityEvent OnExit;
    }

    [System.Serializable]
    public class StoryPhase
    {
        [Header("Settings")]
        public string Name;
        public string NextPhaseName;
        [Header("Events")]
        public StoryPhaseEvents Events;
        [Header("Options")]
        public StoryPhaseEditorControl EditorControl;
    }
}
