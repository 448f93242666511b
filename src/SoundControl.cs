/*
 * Fades an AudioSource between silence and its starting volume whenever Play flips. SetONDelayed
 * and SetOFFDelayed can flip Play after a delay.
 */
using UnityEngine;

public class SoundControl : MonoBehaviour
{
    public bool Play = true;
    [Range(0f, 2f)]
    public float FadeDuration = 1f;

    float initialMaxVolume = 1f;
    float timerVolume;
    bool wasPlayingLastFrame = true;

    AudioSource myAudioSource;

    //===========================
    //Delayed setON/setOFF options
    //===========================
    //when we call with time we basically add some timer before the action to happen.
    float onDelayedTimer = -1;
    /// <summary>
    /// A value of -1 means idle. A value of zero or more counts down and flips Play once it goes
    /// negative.
    /// </summary>
    float offDelayedTimer = -1;

    private void Start()
    {
        myAudioSource = GetComponent<AudioSource>();
        // The volume set at Start is the ceiling that every fade ramps to or from.
        initialMaxVolume = myAudioSource.volume;
    }

    private void Update()
    {
        UpdateDelays();
        UpdateVolume();
    }

    void UpdateVolume()
    {
        // Each flip restarts the ramp from zero elapsed time.
        if (Play != wasPlayingLastFrame)
        {
            timerVolume = 0f;
        }
        timerVolume += Time.deltaTime;
        // With FadeDuration 1 and a ceiling of 0.8, a quarter second after Play turns off the Lerp
        // gives 0.2, so the volume is 0.6. Lerp clamps, so the volume then holds at 0 or at the
        // ceiling.
        float _volume = Mathf.Lerp(0, initialMaxVolume, timerVolume / FadeDuration);
        if (!Play)
        {
            _volume = initialMaxVolume - _volume;
        }
        myAudioSource.volume = _volume;
        wasPlayingLastFrame = Play;
    }

    void UpdateDelays()
    {
        if (onDelayedTimer >= 0.0f)
        {
            onDelayedTimer -= Time.deltaTime;
            if (onDelayedTimer < 0)
            {
                Play = true;
            }
        }

        if (offDelayedTimer >= 0.0f)
        {
            offDelayedTimer -= Time.deltaTime;
            if (offDelayedTimer < 0)
            {
                Play = false;
            }
        }
    }
    void SetPlayDelayed(bool _play, float _delay)
    {
        if (_play)
        {
            onDelayedTimer = _delay;
        }
        else
        {
            offDelayedTimer = _delay;
        }
    }
    public void SetONDelayed(float _delay)
    {
        SetPlayDelayed(true, _delay);
    }
    public void SetOFFDelayed(float _delay)
    {
        SetPlayDelayed(false, _delay);
    }
}
