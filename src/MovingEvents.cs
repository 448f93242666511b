/*
 * Wraps the moving and spawning events together with the arguments BestCaseScenario passes when it
 * invokes them.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class MovingEventFormer
{
    public MovingEvent myEvent = new MovingEvent();
    public Vector3 origin;
    public Vector3 destination;
    public Vector3 orientation;
    public float time;
    /// <summary>
    /// Read back through BestCaseScenario.GetStayAfterMove when a move ends.
    /// </summary>
    public bool stayAfterMove;
}
[System.Serializable]
public class SpawningEventFormer
{
    public SpawningEvent myEvent = new SpawningEvent();
    public Vector3 spawnPosition;
    public float timeToStay;
    public float delayBeforeSpawn;
}
