/*
 * Makes a candle and its prompt visible when its phase begins and sets BCSManager to level 0. The
 * story advances once the candle reports it was taken. Leaving the phase writes Chest entries 2
 * and 3 and hides the candle again. Update bobs this object on a sine wave around its starting
 * height.
 */
using UnityEngine;

public class CandleTwo : MonoBehaviour
{
    /*
        Global Settings
    */
    [HeaderAttribute("CandleTwo - Settings")]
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
    public void EnterCandleTwo()
    {
        CandleObject.SetActive(true);
        CandleScript.SetTextPresence(true);
        BCSManager.Instance.ActivateLevel(0);
    }

    public void UpdateCandleTwo()
    {
        // Re-read every call, so the phase ends on the first update after pickup.
        CandleTaken = CandleScript.Taken;
        if (CandleTaken)
        {
            StoryManager.Instance.NextPhase();
        }
    }

    public void ExitCandleTwo()
    {
        Chest.Instance.SetNumber(2, 1);
        Chest.Instance.SetNumber(3, 0);
        CandleScript.SetTextPresence(false);
        CandleObject.SetActive(false);
    }

    private void UpdateFlying()
    {
        timerFlying += Time.deltaTime*FlyingFrequence;
        // The timer wraps at about 2π, which keeps the sine periodic; for example, frequency 2
        // gives a bob of about 3.14 s.
        if (timerFlying > 6.283) timerFlying=0.0f;

        Vector3 myNewPosition = transform.position;
        myNewPosition.y = cachePos.y+Mathf.Sin(timerFlying)*FlyingAmplitude;
        transform.position = myNewPosition;
    }

}
