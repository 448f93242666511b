/*
 * Runs a phase in which several candles can be taken in any order. UpdateCandles recounts the
 * taken candles on every call and hides each taken one. When the count changes it switches music,
 * plays a pickup sound and raises the BCSManager level by one, and it ends the phase once
 * CandleToTake is reached. Exit writes all eight Chest entries. Separately, Update bobs every
 * candle graphic in step around its own starting height.
 */
using UnityEngine;

public class Candles : MonoBehaviour
{
    /*
        Global Settings
    */
    [HeaderAttribute("Candles - Settings")]
    public GameObject[] CandleObjects;
    public GameObject[] CandleGraphics;
    private bool CandleTaken = false;
    private Candle[] CandleScripts;
    private float timerFlying = 0.0f;
    public float FlyingAmplitude = 1.0f;
    public float FlyingFrequence = 1.0f;
    private Vector3 cachePos;
    public int CandleToTake = 4;
    private int previousCandlesTaken = 0;

    // Feedback
    private AudioSource candleTakeFeedback;
    private BGMManager bgmManager;
    
    //FlyingCache
    private Vector3[] posCaches;

	// Use this for initialization
	void Start () 
    {
        //FlyingCache
        posCaches = new Vector3[CandleGraphics.Length];
        for (int i = 0; i < CandleGraphics.Length; ++i)
        {
            posCaches[i] = CandleGraphics[i].transform.position;
        }
        bgmManager = BGMManager.Instance;
        bgmManager.SetONDelayed(1.0f);
        CandleScripts = new Candle[CandleObjects.Length];
        candleTakeFeedback = GetComponent<AudioSource>();
        for (int i = 0; i < CandleObjects.Length; i++)
        {
            CandleScripts[i] = CandleObjects[i].GetComponent<Candle>();
        }
	}

	// Update is called once per frame
	void Update () 
    {
        UpdateFlying();
	}

    /*
        Candle
    */
    public void EnterCandles()
    {
        BCSManager.Instance.ActivateLevel(0);
    }

    public void UpdateCandles()
    {
        // The count is rebuilt from scratch each call, so a candle that is already deactivated is
        // still counted through its Taken flag.
        int candlesTaken = 0;
        foreach (Candle candleScript in CandleScripts)
        {
            if (candleScript.Taken)
            {
                candleScript.enabled = false;
                candleScript.SetTextPresence(false);
                candleScript.gameObject.SetActive(false);
                candlesTaken += 1;
            }
        }

        // Reacts only when the count changes. If two candles are taken in the same call, the count
        // jumps by two but this block runs once, raising the level by one.
        if (candlesTaken != previousCandlesTaken)
        {
            // At 2 taken, music switches to clip 2; at 3 it fades out; at 4 it returns to clip 1.
            // A count of 1 or anything higher keeps the current music.
            switch (candlesTaken)
            {
                case 2:
                    bgmManager.ChangeClip(2);
                    bgmManager.SetONDelayed(1.0f);
                    break;
                case 3:
                    bgmManager.SetOFFDelayed(1.0f);
                    break;
                case 4:
                    bgmManager.ChangeClip(1);
                    bgmManager.SetONDelayed(1.0f);
                    break;
                default:
                    break;
            }
            candleTakeFeedback.Play();

            BCSManager.Instance.ActivateLevel(BCSManager.Instance.actualLevel + 1);
        }

        // The check uses at least, not equal, so taking more candles than CandleToTake still ends
        // the phase.
        if (candlesTaken >= CandleToTake)
        {
            StoryManager.Instance.NextPhase();
        }

        previousCandlesTaken = candlesTaken;
    }

    public void ExitCandles()
    {
        Chest.Instance.SetNumber(0, 1);
        Chest.Instance.SetNumber(1, 2);
        Chest.Instance.SetNumber(2, 1);
        Chest.Instance.SetNumber(3, 0);
        Chest.Instance.SetNumber(4, 2);
        Chest.Instance.SetNumber(5, 0);
        Chest.Instance.SetNumber(6, 0);
        Chest.Instance.SetNumber(7, 6);
        for (int i = 0; i < CandleObjects.Length; i++)
        {
            CandleScripts[i].SetTextPresence(false);
            CandleObjects[i].SetActive(false);
        }
    }

    private void UpdateFlying()
    {
        timerFlying += Time.deltaTime*FlyingFrequence;
        if (timerFlying > 6.283) timerFlying=0.0f;

        Vector3 myNewPosition;
        for (int i = 0; i < CandleGraphics.Length; ++i)
        {
            myNewPosition = posCaches[i];
            // All graphics share one timer, so they rise and fall together.
            myNewPosition.y = posCaches[i].y + Mathf.Sin(timerFlying) * FlyingAmplitude;
            CandleGraphics[i].transform.position = myNewPosition;
        }
    }
}
