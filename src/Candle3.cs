/*
 * Shows a pickable candle for one story phase and advances the story once it is taken; a second
 * phase places the clown behind the player. The Candle component is cached in Start, and the phase
 * methods depend on it being set.
 */
using UnityEngine;

public class Candle3 : MonoBehaviour
{
    [HeaderAttribute("Candle3 - TakeCandle")]
    public GameObject myCandle;
    private int playerActualRoom;
    private Candle myCandleScript;
    private OcclusionCullingByChunk tracker;
    public Vector3 PosBehindPlayer;

    [HeaderAttribute("Candle3 - ClownFreezing")]
    [RangeAttribute(0f, 3f)]
    public float ClownExposureTime = 0.5f;

    /*
    Start
    */
    void Start()
    {
        myCandleScript = myCandle.GetComponent<Candle>();
        myCandle.SetActive(false);
        myCandleScript.SetTextPresence(false);
    }

    /*
        TAKE CANDLE
    */
    public void TakeCandleIsActive()
    {
        myCandle.SetActive(true);
        myCandleScript.SetTextPresence(true);
    }

    public void TakeCandleIsInactive()
    {
        myCandleScript.SetTextPresence(false);
        myCandle.SetActive(false);
    }

    public void TakeCandleCheckEnd()
    {

        if (myCandleScript.GetTaken()) StoryManager.Instance.NextPhase();
    }

    /*
        CLOWN FREEZING
    */
    public void ClownFreezingIsActive()
    {
        // Two units back along the player's facing. For example, a player at (3, 1.7, 5) facing +z
        // gives (3, 1.7, 3).
        PosBehindPlayer = PlayerInstance.PlayerTransform.position - 2.0f* PlayerInstance.PlayerTransform.forward;
        // Y is forced to 0, so the clown stands on the ground plane whatever the player's height.
        PosBehindPlayer.y = 0;
        //when exposed, the clown appears behind the player. That's what we want
        ClownManager.Instance.SetClownPosition(PosBehindPlayer);
    }

    public void ClownFreezingIsInactive()
    {
    }

    public void ClownFreezingCheckEnd()
    {

    }

    /*
        UPDATE
    */
    void Update()
    {

    }
}
