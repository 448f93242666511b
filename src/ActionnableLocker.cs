/*
 * Hold-to-toggle locker door: pressing the trigger starts a load, holding it fills LoadingImage
 * over LoadDuration seconds, and a completed fill flips isOpen through SwitchDoorState. That call
 * sets OPENING or CLOSING, plays the matching clip and restarts the rotation timer. Update then
 * calls UpdateDoor each frame to slerp MeshTransform between the Euler angles CloseRotation and
 * OpenRotation, and slides and fades the prompt text. Start must run before any completed load,
 * since it fetches the audio source that SwitchDoorState plays.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionnableLocker : Actionnable
{
    [Space(10.0f)]
    [Space(10.0f)]
    [Header("ActionnableLocker - LoadingImage Settings")]
    public Image LoadingImage;
    public Vector3 LoadingOffset;
    [Space(10.0f)]
    [Header("ActionnableLocker - OpeningSettings")]
    [Space(10.0f)]
    public bool isOpen = false;
    [Range(0.0f, 10.0f)]
    public float LoadDuration = 1.0f;
    public float RotationDuration;
    public Vector3 OpenRotation;
    public Vector3 CloseRotation;

    [Space(10.0f)]
    [Header("ActionnableDoor - Sound Settings")]
    public AudioClip SoundOpen;
    public AudioClip SoundClose;

    float timerLoading;
    float timerRotation;

    bool loading;
    /// <summary>
    /// Set by Start from isOpen, by SwitchDoorState when a load completes, and by UpdateDoor when a
    /// turn reaches its end.
    /// </summary>
    eDOORSTATE state;

    Quaternion endRot;
    Quaternion startRot;

    RectTransform myRectTransform;
    AudioSource myAudioSource;

    public override void OnActionnableStart()
    {
        timerLoading = 0.0f;
        myRectTransform = LoadingImage.rectTransform;
    }

    public override void OnActionnableTriggerPressed()
    {
        loading = true;
        timerLoading = 0;
        // Each new press restarts the fill and places the loading image at the door's world
        // position plus LoadingOffset.
        myRectTransform.anchoredPosition3D = myTransform.position + LoadingOffset;
    }

    public override void OnActionnableTriggerDown()
    {
        if(loading)
        {
            timerLoading += Time.deltaTime;
            // The fill goes from 0 to 1 over LoadDuration: with 1 second and 0.25 s of frames so
            // far, the image is a quarter full.
            LoadingImage.fillAmount = timerLoading / LoadDuration;
            
            // Reaching LoadDuration ends the load and clears the image before switching, so the
            // player must release and press again to toggle a second time.
            if(timerLoading >= LoadDuration)
            {
                loading = false;
                timerLoading = 0.0f;
                LoadingImage.fillAmount = 0.0f;
                SwitchDoorState();
            }
        }
    }

    public override void OnActionnableTriggerReleased()
    {
        loading = false;
        timerLoading = 0.0f;
        LoadingImage.fillAmount = 0.0f;
    }

    void SwitchDoorState()
    {
        isOpen = !isOpen;
        if(isOpen == true)
        {
            state = eDOORSTATE.OPENING;
            myAudioSource.clip = SoundOpen;
            myAudioSource.Play();
        }
        else
        {
            myAudioSource.clip = SoundClose;
            myAudioSource.Play();
            state = eDOORSTATE.CLOSING;
        }
      
        // Restarting at zero makes each new turn take the full RotationDuration.
        timerRotation = 0.0f;
    }

    void UpdateDoor()
    {
        switch(state)
        {
            // Stop runs every frame while at rest, so a clip still playing when the turn ends is
            // cut off at that moment.
            case eDOORSTATE.CLOSED:
                myAudioSource.Stop();
                break;
            case eDOORSTATE.OPENED:
                myAudioSource.Stop();
                break;
            case eDOORSTATE.CLOSING:
                timerRotation += Time.deltaTime;
                // The factor is clamped to 0..1; the turn is complete when it reaches 1.
                float animFactor1 = Mathf.Clamp(timerRotation / RotationDuration, 0f, 1f);
                Quaternion baseRotation1 = Quaternion.Slerp(endRot, startRot, animFactor1);

                MeshTransform.rotation = baseRotation1;
                
                if (animFactor1 >= 1.0f)
                {
                    state = eDOORSTATE.CLOSED;
                }
                break;
            case eDOORSTATE.OPENING:
                timerRotation += Time.deltaTime;
                float animFactor2 = Mathf.Clamp(timerRotation / RotationDuration, 0f, 1f);
                // Opening goes from startRot (CloseRotation) to endRot (OpenRotation); the CLOSING
                // case swaps the two arguments so the same factor runs the turn backwards.
                Quaternion baseRotation2 = Quaternion.Slerp(startRot, endRot, animFactor2);

                MeshTransform.rotation = baseRotation2;

                if (animFactor2 >= 1.0f)
                {
                    state = eDOORSTATE.OPENED;
                }
                break;
            default:
                break;
        }
    }

    void Start()
    {
        // Opening slerps from CloseRotation to OpenRotation, closing back, as Door does.
        mainCameraTransform = PlayerRaycaster.Instance.transform;
        myText.fontSize = TextSize;
        startRot = Quaternion.Euler(CloseRotation);
        endRot = Quaternion.Euler(OpenRotation);
        if(isOpen == true)
        {
            state = eDOORSTATE.OPENED;
        }
        else
        {
            state = eDOORSTATE.CLOSED;
        }
        
        timerRotation = 0.0f;
        myAudioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        UpdateDoor();

        // textTimer rises while the text is shown and falls while hidden; the clamped factor
        // drives both the slide from TextOffsetBegin to TextOffsetEnd and the alpha.
        textTimer += (textIsShown == true) ? Time.deltaTime : -Time.deltaTime;
        float animFactor = Mathf.Clamp(textTimer / TextApparitionDuration, 0f, 1f);
        textRectTransform.anchoredPosition3D = Vector3.Lerp(myTransform.position + TextOffsetBegin, myTransform.position + TextOffsetEnd, animFactor);

        Color color = new Color(TextColor.r, TextColor.g, TextColor.b, animFactor);
        if (FadeWithDistance == true)
        {
            float dist = Vector3.Distance(myTransform.position, mainCameraTransform.position);
            if (dist <= InnerRadius)
            {
                color.a = 0.0f;
            }
            else if (dist <= OutterRadius)
            {
                // Between the radii alpha scales linearly with distance: InnerRadius 2,
                // OutterRadius 6 and distance 4 give a -= a * (1 - 0.5), so half opacity; beyond
                // OutterRadius it is left unchanged.
                color.a -= color.a * (1.0f - (dist - InnerRadius) / (OutterRadius - InnerRadius));
            }
        }
        myText.color = color;
    }
}
