/*
 * Plays the Try clip on the first two presses and switches to Song from the third press on.
 */
using UnityEngine;

public class Piano : Actionnable
{
    public AudioClip Try;
    public AudioClip Song;
    
    private int nbTentatives = 0;

    private AudioSource myAudioSource;

    public override void OnActionnableStart()
    {
        myAudioSource = GetComponent<AudioSource>();
        myAudioSource.clip = Try;
    }

    public override void OnActionnableTriggerPressed()
    {
        nbTentatives++;
        // The counter keeps rising, so once Song is set, every later press plays it.
        if (nbTentatives > 2)
        {
            myAudioSource.clip = Song;
        }

        myAudioSource.Play();
    }
}
