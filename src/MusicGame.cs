/*
 * Runs a freeze listening game on an Actionnable. A looping clip plays for a random time, then
 * pauses for a random time, and any key held during a pause after reactionTime triggers the clown
 * screamer. Volume follows the player's distance and height difference, and a message says whether
 * the player's current room matches RoomID. Holding the action trigger for LoadDuration fills
 * LoadingImage, stops the music and disables this component, which also halts the text fading done
 * in Update.
 */
using UnityEngine;
using UnityEngine.UI;

public class MusicGame : Actionnable
{
    #region Inspector
    [Range(0, 10)]
    public float LoadDuration = 1;
    [Space(10)]
    [Space(10)]
    [Header("MusicGame - LoadingImage Settings")]
    public int RoomID;
    public Image LoadingImage;
    public Vector3 LoadingOffset;

    [Range(0.1f, 2)]
    public float reactionTime = 1;
    [Header("MusicGame - Settings")]
    [Range(0, 15)]
    public float minFrozenTime;
    [Range(0, 15)]
    public float maxFrozenTime;
    [Range(0, 15)]
    public float minPlayTime;
    [Range(0, 15)]
    public float maxPlayTime;
    public AudioClip Clip;

    public bool isActivated = true;

    public float VerticalAttenuation = 0.4f;
    public float MaxSoundDist = 70;
    #endregion


    #region Private var
    float timerLoading;
    float timerOpen;
    bool loading;
    RectTransform myRectTransform;

    bool isFrozen;
    float TimerPlay;
    float TimerFrozen;
    float timer;

    /// <summary>
    /// Last room read from the tracker; a change shows one of the two room messages.
    /// </summary>
    int playerActualRoom;

    AudioSource music;
    OcclusionCullingByChunk tracker;
    ShowMessage messenger;
    #endregion

    #region Actionnable Override
    public override void OnActionnableStart()
    {
        timerLoading = 0;

        myRectTransform = LoadingImage.rectTransform;
    }

    public override void OnActionnableTriggerPressed()
    {
        loading = true;
        timerLoading = 0;

        // The loading image is placed at the object's world position plus LoadingOffset, written
        // straight into the anchored position.
        myRectTransform.anchoredPosition3D = myTransform.position + LoadingOffset;
    }

    public override void OnActionnableTriggerDown()
    {

        if(loading)
        {
            timerLoading += Time.deltaTime;

            LoadingImage.fillAmount = timerLoading / LoadDuration;

            // On completion the text is hidden at once, because Update, which normally fades it,
            // stops running once enabled is false.
            if(timerLoading >= LoadDuration)
            {
                myText.color = new Color(TextColor.r, TextColor.g, TextColor.b, 0);

                textIsShown = false;

                isActivated = false;
                music.Stop();

                loading = false;
                timerLoading = 0;
                LoadingImage.fillAmount = 0;
                enabled = false;
            }
        }
    }

    public override void OnActionnableTriggerReleased()
    {
        loading = false;
        timerLoading = 0;
        LoadingImage.fillAmount = 0;

    }
    #endregion

    #region Public Methods
    public void LaunchMusic()
    {
        isActivated = true;
        music.Play();
    }

    public bool GetIsActivated()
    {
        return isActivated;
    }

    public void TextOnOff()
    {
        myText.enabled = !myText.enabled;
    }

    public void VolumeVerticalAttenuation()
    {
        Vector3 playerPos = PlayerInstance.PlayerTransform.position;
        Vector3 buttonPos = transform.position;

        float dist = Vector3.Distance(playerPos, buttonPos);
        float vert = buttonPos.y - playerPos.y;
        if (vert < 0)
        {
            vert *= -1;
        }
        // Half the volume falls off linearly with distance and half with height difference:
        // distance 35 with MaxSoundDist 70 and height 1 with attenuation 0.4 gives 0.5*0.5 +
        // 0.5*0.6 = 0.55.
        music.volume = 0.5f * (1 - dist / MaxSoundDist) + 0.5f * (1 - vert * VerticalAttenuation);
    }
    #endregion

    #region Private Methods
    void Freeze()
    {
        timer = 0;
        // Random.Range with floats picks a pause length between the two bounds; the shared timer
        // restarts so the pause is measured from now.
        TimerFrozen = Random.Range(minFrozenTime, maxFrozenTime);
        music.Pause();
        isFrozen = true;
    }

    void UnFreeze()
    {
        timer = 0;
        TimerPlay = Random.Range(minPlayTime, maxPlayTime);
        music.Play();
        isFrozen = false;
    }


    void UpdateMusic()
    {
        if (playerActualRoom != tracker.PlayerActualRoom)
        {
            playerActualRoom = tracker.PlayerActualRoom;
            if (playerActualRoom == RoomID)
            {
                messenger.DisplayMessage("Le son semble venir d'ici",1);
            }
            else
            {
                messenger.DisplayMessage("Le son ne semble pas venir d'ici", 1);
            }
        }
        VolumeVerticalAttenuation();

        timer += Time.deltaTime;

        if (isFrozen)
        {
            // Inputs are ignored for the first reactionTime seconds of a pause, so the player has
            // that long before a held key counts.
            if (timer > reactionTime)
            {
                CheckInputs();
            }

            if (timer >= TimerFrozen)
            {
                UnFreeze();
            }
        }
        else
        {


            if (timer >= TimerPlay)
            {
                Freeze();
            }
        }
    }

    void CheckInputs()
    {
        // Input.anyKey is true while any key or mouse button is held; no new screamer starts while
        // one is already running.
        if (Input.anyKey && !ClownManager.Instance.GetIsScreaming())
        {
            ClownManager.Instance.GetFearSystem().InitScreamer();
        }
    }
    #endregion

    #region MonoBehaviour FCT
    void Start()
    {
        mainCameraTransform = PlayerRaycaster.Instance.transform;
        myText.fontSize = TextSize;
        TimerPlay = Random.Range(minPlayTime, maxPlayTime);
        TimerFrozen = Random.Range(minFrozenTime, maxFrozenTime);

        tracker = OcclusionCullingByChunk.Instance;
        messenger = ShowMessage.Instance;

        music = GetComponent<AudioSource>();
        music.loop = true;
        music.clip = Clip;
        // Stopping before LaunchMusic plays makes the new clip start from its beginning.
        music.Stop();

        LaunchMusic();
    }

    void Update()
    {
        if (isActivated)
        {
            UpdateMusic();
        }

        OnActionnableUpdate();

        //Update les textes
        textTimer += textIsShown ? Time.deltaTime : -Time.deltaTime;

        // textTimer counts up while the text is shown and down otherwise; divided by
        // TextApparitionDuration and clamped, it drives both the slide between the two offsets and
        // the alpha.
        float lerpT = Mathf.Clamp(textTimer / TextApparitionDuration, 0, 1);

        textRectTransform.anchoredPosition3D = Vector3.Lerp(myTransform.position + TextOffsetBegin, myTransform.position + TextOffsetEnd, lerpT);

        Color finalcolor = new Color(TextColor.r, TextColor.g, TextColor.b, lerpT);

        if (FadeWithDistance)
        {
            float dist = Vector3.Distance(myTransform.position, mainCameraTransform.position);

            if (dist <= InnerRadius)
            {
                finalcolor.a = 0;
            }
            else if (dist <= OutterRadius)
            {
                // Between the radii, alpha scales with the share of the band crossed: InnerRadius
                // 2, OutterRadius 6 and distance 4 leave half the alpha; beyond OutterRadius it is
                // untouched.
                finalcolor.a -= finalcolor.a * (1 - ((dist - InnerRadius) / (OutterRadius - InnerRadius)));
            }
        }

        myText.color = finalcolor;
    }
    #endregion

}
