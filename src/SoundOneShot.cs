/*
 * Plays the assigned clip once, after the given delay, on this object's AudioSource, then destroys
 * the whole game object after that playback has been seen to start and stop.
 */
using UnityEngine;

public class SoundOneShot : MonoBehaviour {

    public AudioClip Clip;
    public float Delay;
    private AudioSource source;
    private bool hasPlayed = false;

    // Use this for initialization
    void Start () {
        source = GetComponent<AudioSource>();
        source.clip = Clip;
        source.PlayDelayed(Delay);
    }

    // Update is called once per frame
    void Update () {

        // The flag makes destruction wait until playback has been seen at least once, so frames
        // where isPlaying is false before the clip starts do not remove the object.
        if (!hasPlayed && source.isPlaying)
        {
            hasPlayed = true;
        }

        if (hasPlayed && !source.isPlaying)
        {
            Destroy(gameObject);
        }
    }
}
