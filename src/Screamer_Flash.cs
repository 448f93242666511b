/*
 * Plays a one-shot scare when something enters the trigger. The AudioSource plays, and
 * img_Screamer flashes through the Repetitions steps in order. The object destroys itself once
 * both the image steps and f_SoundDuration have elapsed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One flash step: wait f_Delay seconds, then show color_Image for f_Duration seconds.
/// </summary>
[System.Serializable]
public class ShockImage {
    public float f_Delay;
    public float f_Duration;
    public Color color_Image;
}

public class Screamer_Flash : MonoBehaviour {
    #region Inspector
    [Header("Parametrage")]
    public Image img_Screamer;
    public ShockImage[] Repetitions;
    public float f_SoundDuration;
    #endregion

    #region State variable
    float TimerSound = 0;
    int i_ActualRepetition = 0;
    bool IsActive = false;
    #endregion

    #region Active variable
    bool ImgPlayed = false;
    bool SoundPlayed = false;
    #endregion

    float f_Timer = 0;

    #region Private function

    void OnTriggerEnter(Collider Col)
    {
        // Any collider activates it; the sound is not replayed once the image steps are done.
        if (!ImgPlayed)
            GetComponent<AudioSource>().Play();
        IsActive = true;
    }


    void UpdateImage() {

        ShockImage ActualShock = Repetitions[i_ActualRepetition];
        // f_Timer restarts for each step, so the window counts from the end of the previous step:
        // delay 0.2 and duration 0.1 show the color from 0.2 to 0.3.
        if (f_Timer >= ActualShock.f_Delay && f_Timer <= ActualShock.f_Delay + ActualShock.f_Duration)
        {
            img_Screamer.color = ActualShock.color_Image;
        }
        else {
            img_Screamer.color = new Color(0, 0, 0, 0);
        }

        if (f_Timer > ActualShock.f_Delay + ActualShock.f_Duration) {
            if (i_ActualRepetition + 1 < Repetitions.Length)
            {
                i_ActualRepetition++;
                f_Timer = 0;
            }
            else {
                ImgPlayed = true;
            }
        }

    }

    void UpdateSound() { 
        TimerSound += Time.deltaTime;

        if(TimerSound >= f_SoundDuration){
            SoundPlayed = true;
        }
    }
    #endregion

    #region Override function

    // Use this for initialization
    void Start(){
        if (Repetitions.Length <= 0)
        {
            // With no steps, UpdateImage could not index Repetitions, so the object is removed.
            Destroy(this.gameObject);
        }
    }
	

    // Update is called once per frame
    void Update () {
        if (IsActive) {
            f_Timer += Time.deltaTime;
            UpdateImage();
            UpdateSound();
        }

        if (SoundPlayed && ImgPlayed) {
            Destroy(this.gameObject);
        }
	}
    #endregion
}
