using UnityEngine;

/// <summary>
/// Unlocks scenario levels by elapsed time and rate-limits launches across all scenarios.
/// </summary>
public class BCSManager : MonoBehaviour
{
    [Header("BCSManager - Settings")]
    public eBCS_LVL[] BCS_Levels;
    public int actualLevel = 0;
	public bool launchAtStart;

    private int numberOfLevels;
    /// <summary>
    /// Replaced by each newly activated level's BCS_Frequence, so the most recent unlock sets the
    /// pacing.
    /// </summary>
    private float DelayBetweenBCS = 5f;              //Duration to wait between two BCS 
    private float timerSinceLastBCS = 0f;     //Timer of the last BCS played
    //to avoid that all the BCS plays at the same time, too chaotic.
    //only for the one on level 0 by the way.
    private bool isBCSPlayable = true;   //check if a BCS is playable (if he pass the spam and already playing bullshit)

    private float timerLevels = 0f;
    private bool launched = false;

    public static BCSManager Instance;

    public bool GetIsBCSPlayable()
    {
        return isBCSPlayable;
    }
    public void LaunchBCSManager()
    {
        launched = true;
    }
    public void BCSLaunched()
    {
        timerSinceLastBCS = 0f;
        isBCSPlayable = false;
    }
    void InitLevels()
    {
        for (int i = 0; i < numberOfLevels; i++)
        {
            BCS_Levels[i].isActive = false;
            for (int j = 0; j < BCS_Levels[i].BCS_List.Length; j++)
            {
                // Scenarios of inactive levels are disabled, so their Update never checks
                // triggers.
                BCS_Levels[i].BCS_List[j].enabled = false;
            }
        }
    }
    public void ActivateLevel(int _levelID)
    {
        // Out-of-range IDs are ignored; negative IDs are not checked and throw.
        if (_levelID >= BCS_Levels.Length)
        {
            return;
        }

        if (!BCS_Levels[_levelID].isActive)
        {
            for (int j = 0; j < BCS_Levels[_levelID].BCS_List.Length; j++)
            {
                BCS_Levels[_levelID].BCS_List[j].enabled = true;
            }
            DelayBetweenBCS = BCS_Levels[_levelID].BCS_Frequence;
            BCS_Levels[_levelID].isActive = true;
        }
        // Set even when the level was already active; re-activation does not reset the delay.
        actualLevel = _levelID;
    }
    bool CheckNextTimer()
    {
        for (int i = 0; i < numberOfLevels; i++)
        {
            if (!BCS_Levels[i].isActive)
            {
                // Levels unlock independently once timerLevels passes their spawn time, not
                // strictly in order.
                if (timerLevels > BCS_Levels[i].BCS_SpawnTime)
                {
                    ActivateLevel(i);
                }
            }
        }

        return true;
    }
    void UpdateTimer()
    {
        timerLevels += Time.deltaTime;
        timerSinceLastBCS += Time.deltaTime;
        if (timerSinceLastBCS > DelayBetweenBCS)
        {
            isBCSPlayable = true;
        }
    }
	private void Awake()
	{
		Instance = this;
	}
	void Start ()
    {
        numberOfLevels = BCS_Levels.Length;

        if (numberOfLevels > 0)
        {
            DelayBetweenBCS = BCS_Levels[0].BCS_Frequence;
            InitLevels();
        }
		if (launchAtStart)
		{
			LaunchBCSManager();
		}
    }
	
	// Update is called once per frame
	void Update ()
    {
        // Timers do not run until launched, so unlock times count from launch rather than scene
        // start.
        if (numberOfLevels >0 && launched)
        {
            UpdateTimer();
            CheckNextTimer();
        }
	}
}
