/*
 * Shows a candle with its prompt text when its phase starts, moves BCSManager to level 2 and
 * switches BGM to clip 1, then advances the story once the candle is taken. On exit it writes two
 * Chest entries, hides the candle and shows a message. Independently, Update bobs this object up
 * and down every frame.
 */
using UnityEngine;

public class CandleFour : MonoBehaviour
{
    /*
        Global Settings
    */
    [HeaderAttribute("CandleFour - Settings")]
    public GameObject CandleObject;
    private bool CandleTaken = false;
    private Candle CandleScript;
    private float timerFlying = 0.0f;
    public float FlyingAmplitude = 1.0f;
    public float FlyingFrequence = 1.0f;
    private Vector3 cachePos;

	// Use this for initialization
	void Start () 
    {
        CandleScript = CandleObject.GetComponent<Candle>();
        CandleScript.SetTextPresence(false);
        CandleObject.SetActive(false);
        // Base height for the bob; offsets are applied to this value, not to the current y, so the
        // motion never drifts.
        cachePos = transform.position;
	}

	// Update is called once per frame
	void Update () 
    {
        UpdateFlying();
	}

    /*
        Candle
    */
    public void EnterCandleFour()
    {
        CandleObject.SetActive(true);
        CandleScript.SetTextPresence(true);
        BCSManager.Instance.ActivateLevel(2);
        BGMManager.Instance.ChangeClip(1);
    }

    public void UpdateCandleFour()
    {
        CandleTaken = CandleScript.Taken;
        if (CandleTaken)
        {
            StoryManager.Instance.NextPhase();
        }
    }

    public void ExitCandleFour()
    {
        Chest.Instance.SetNumber(6, 0);
        Chest.Instance.SetNumber(7, 6);
        CandleScript.SetTextPresence(false);
        CandleObject.SetActive(false);
        ShowMessage.Instance.DisplayMessage("Find the Strong Box",2f);
    }

    private void UpdateFlying()
    {
        // The phase wraps at about 2π so the sine repeats: with frequency 1 a full bob takes about
        // 6.28 s, and amplitude 1 moves y between base minus 1 and base plus 1.
        timerFlying += Time.deltaTime*FlyingFrequence;
        if (timerFlying > 6.283) timerFlying=0.0f;

        Vector3 myNewPosition = transform.position;
        myNewPosition.y = cachePos.y+Mathf.Sin(timerFlying)*FlyingAmplitude;
        transform.position = myNewPosition;
    }

}
