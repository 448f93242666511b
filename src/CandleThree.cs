/*
 * Shows a candle and its prompt text when its phase starts and sets BCSManager to level 1. It
 * advances the story as soon as the candle's Taken flag is set, and on exit it writes Chest
 * entries 4 and 5 and hides the candle. Update makes this object bob vertically around the height
 * it had at Start.
 */
using UnityEngine;

public class CandleThree : MonoBehaviour
{
    /*
        Global Settings
    */
    [HeaderAttribute("CandleThree - Settings")]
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
    public void EnterCandleThree()
    {
        CandleObject.SetActive(true);
        CandleScript.SetTextPresence(true);
        BCSManager.Instance.ActivateLevel(1);
    }

    public void UpdateCandleThree()
    {
        CandleTaken = CandleScript.Taken;
        if (CandleTaken)
        {
            StoryManager.Instance.NextPhase();
        }
    }

    public void ExitCandleThree()
    {
        Chest.Instance.SetNumber(4, 2);
        Chest.Instance.SetNumber(5, 0);
        CandleScript.SetTextPresence(false);
        CandleObject.SetActive(false);
    }

    private void UpdateFlying()
    {
        timerFlying += Time.deltaTime*FlyingFrequence;
        // Resets near 2π so the timer stays small while the sine keeps cycling; a higher
        // FlyingFrequence shortens each bob.
        if (timerFlying > 6.283) timerFlying=0.0f;

        Vector3 myNewPosition = transform.position;
        // Y is taken from the cached base plus the offset, so the bob cannot drift; x and z are
        // left as they are.
        myNewPosition.y = cachePos.y+Mathf.Sin(timerFlying)*FlyingAmplitude;
        transform.position = myNewPosition;
    }

}
