/*
 * Plays background music that follows the player from room to room. Each frame,
 * CheckPlayerPosition compares the room from OcclusionCullingByChunk with the last one seen. On
 * entering a room listed in TrackList, it starts a crossfade through ChangeClip. While IsFading is
 * set, ChangeMusic lowers the volume to zero over FadeOut, swaps the clip and plays it, then
 * raises the volume over FadeIn back to the cached level. Music starts stopped, and SetONDelayed
 * or SetOFFDelayed schedule a Play or Stop after a delay.
 */
using UnityEngine;

public class BGMManager : MonoBehaviour
{
    [Header("BGMManager - Settings")]
    public sBGMMANAGER[] TrackList;
    /// <summary>
    /// Used as the starting last room, so starting in this room does not trigger a track change.
    /// </summary>
    public int PlayerInitialRoom = 9;
    public float FadeIn = 12;
    public float FadeOut = 12;
    public int DefaultMusic = 0;

    private int lastPlayerRoomID;
    private AudioSource source;
    private OcclusionCullingByChunk playerTracker;
    private float timer;
    private bool IsFading;
    private float cacheVolume;
    private int actualMusicID;
    private bool hasBeenChanged = false;
    //===========================
    //Delayed setON/setOFF options
    //===========================
    //when we call with time we basically add some timer before the action to happen.
    public float onDelayedTimer = -1;
    public float offDelayedTimer = -1;

    public static BGMManager Instance;

    private void SetPlayDelayed(bool _play, float _delay)
    {
        if (_play)
        {
            // A new call replaces any pending delay of the same kind. On and off delays run
            // independently.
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

    private void UpdateDelays()
    {
        if (onDelayedTimer >= 0.0f)
        {
            onDelayedTimer -= Time.deltaTime;
            if (onDelayedTimer < 0)
            {
                // Play restarts the current clip from its beginning.
                source.Play();
            }
        }

        if (offDelayedTimer >= 0.0f)
        {
            offDelayedTimer -= Time.deltaTime;
            if (offDelayedTimer < 0)
            {
				source.Stop();
            }
        }
    }

    public void ChangeMusic(int _musicID)
    {
        // A single timer spans the whole crossfade. With FadeOut 12, FadeIn 12 and cacheVolume
        // 0.8, at 6 s the volume is 0.4, at 12 s the clip swaps and rises from 0, at 18 s it is
        // back to 0.4, and after 24 s the fade ends.
        timer += Time.deltaTime;
        
        if (timer < FadeOut)
        {
			source.volume = cacheVolume * ((FadeOut - timer) / FadeOut);
        }
        else
        {
			// The clip is swapped and played only on the first frame past FadeOut.
			if (!hasBeenChanged)
			{
                source.clip = TrackList[actualMusicID].clip;
                hasBeenChanged = true;
                source.Play();
            }
            source.volume = cacheVolume * ((timer - FadeOut) / FadeIn);
        }

        // Resetting the flags here lets the next room change start a fresh fade.
        if (timer > FadeIn + FadeOut)
        {
            timer = 0f;
            IsFading = false;
            hasBeenChanged = false;
        }
    }

	public void StopMusic()
	{
		// Each call lowers the volume by the frame time, so it has to be called every frame to
		// fade out at one unit per second.
		source.volume -= Time.deltaTime;
	}

    public void ChangeClip(int clipID)
    {
		timer = 0f;
		// A change started mid-fade keeps the volume cached before that fade, so the music comes
		// back at it, and the clip swaps again at the new fade's midpoint.
		if (!IsFading) cacheVolume = source.volume;
		IsFading = true;
		// This is an index into TrackList, not a room ID.
		actualMusicID = clipID;
		hasBeenChanged = false;
	}

	void CheckPlayerPosition()
    {
        for(int i = 0; i < TrackList.Length; i++)
        {
            // The room comparison makes only the frame on which the room changes trigger a switch.
            // If several entries share a room, the last one overwrites actualMusicID.
            if (TrackList[i].RoomID == playerTracker.PlayerActualRoom
				&& lastPlayerRoomID != playerTracker.PlayerActualRoom)
            {
                ChangeClip(i);
            }
        }

        //swap if the room is different.
        lastPlayerRoomID = playerTracker.PlayerActualRoom;
    }

	private void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start ()
    {
        source = GetComponent<AudioSource>();
        // The music is 2D and looping.
        source.spatialBlend = 0f;
        source.loop = true;
        source.playOnAwake = true;
        timer = 0f;
        playerTracker = OcclusionCullingByChunk.Instance;
        source.clip = TrackList[DefaultMusic].clip;
        lastPlayerRoomID = PlayerInitialRoom;
        // Stopped at start, so music waits for SetONDelayed or a direct Play.
        source.Stop();
    }
	
	// Update is called once per frame
	void Update ()
    {
        CheckPlayerPosition();
        UpdateDelays();
        if (IsFading)
        {
            ChangeMusic(actualMusicID);
        }
    }
}
