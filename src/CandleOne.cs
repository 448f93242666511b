using UnityEngine;

/// <summary>
/// First candle: bobs and plays a song whose volume depends on the player's distance; taking it
/// starts the BCS manager and music.
/// </summary>
public class CandleOne : MonoBehaviour
{
    /*
        Global Settings
    */
    [HeaderAttribute("CandleOne - Settings")]
    public GameObject CandleOneObject;
    private bool CandleTaken = false;
    public float FlyingAmplitude = 1.0f;
    public float FlyingFrequence = 1.0f;
    private float timerFlying = 0.0f;
    private Candle CandleScript;
    private AudioSource sourceMusic;
    private Vector3 cachePos;

    /*
        Settings defining the volume of the music:
    */
    public float MaxSoundDist = 70.0f;
    public float VerticalAttenuation = 0.4f;

	// Use this for initialization
	void Start ()
    {
        // The song source may sit on a child object.
        sourceMusic = GetComponentInChildren<AudioSource>();
        CandleScript = CandleOneObject.GetComponent<Candle>();
        cachePos = transform.position;
	}
	
	// Update is called once per frame
	void Update ()
    {
        UpdateBirthdaySong();
        UpdateFlying();
	}

    /*
        Candle
    */
    public void EnterCandleOne()
    {
    }

    public void UpdateCandleOne()
    {
        CandleTaken = CandleScript.Taken;
        if (CandleTaken)
        {
            StoryManager.Instance.NextPhase();
        }
    }

    public void ExitCandleOne()
    {
        // Chest digit slots 0 and 1 get 1 and 2.
        Chest.Instance.SetNumber(0, 1);
        Chest.Instance.SetNumber(1, 2);
        BCSManager.Instance.LaunchBCSManager();
        CandleScript.SetTextPresence(false);
        CandleOneObject.SetActive(false);
        BGMManager.Instance.SetONDelayed(1.5f);
        ShowMessage.Instance.DisplayMessage("I need to find the other candles", 2f);
    }

    private void UpdateFlying()
    {
        timerFlying += Time.deltaTime*FlyingFrequence;
        if (timerFlying > 6.283) timerFlying = 0.0f;

        Vector3 myNewPosition = transform.position;
        myNewPosition.y = cachePos.y + Mathf.Sin(timerFlying) * FlyingAmplitude;
        transform.position = myNewPosition;
    }

    private void UpdateBirthdaySong()
    {
        if (!CandleTaken) // bday song played only if not taken
        {
            Vector3 PlayerPos = PlayerInstance.PlayerTransform.position; // uses the PlayerTransform
            Vector3 SelfPos = transform.position;
            float dist = Vector3.Distance(PlayerPos, SelfPos);
            float distY = SelfPos.y - PlayerPos.y;
            if (distY < 0)
            {
                distY *= (-1f);
            }
            // 70% weight on closeness, 30% on height difference. Example: dist 35 of 70, height
            // gap 1 with attenuation 0.4 gives 0.7*0.5 + 0.3*0.6 = 0.53. No clamp, so it can fall
            // below 0 or exceed 1.
            sourceMusic.volume = 0.7f * (1 - dist / MaxSoundDist) + 0.3f*(1-distY*VerticalAttenuation); // volume matching the distance between the player and the candle taking in acount the maximal distance settings and the vertical attenuation settings
        }
    }
}
