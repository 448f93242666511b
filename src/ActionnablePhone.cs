/*
 * Phone prop: LaunchCall plays the ringing clip on an audio source found under the parent, and
 * holding the trigger for LoadDuration swaps it for the ClownSpeech clip, played once after a
 * one-second delay. While that source is not looping, Update counts three seconds, then hides the
 * prompt and reports the call finished through GetIsOver. Update also runs the base update hook
 * and the shared slide-and-fade prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionnablePhone : Actionnable
{
    [Space(10.0f)]
    [Space(10.0f)]
    [Header("ActionnableHBCard - LoadingImage Settings")]
    public Image LoadingImage;
    public Vector3 LoadingOffset;
    [Range(0.0f, 10.0f)]
    public float LoadDuration = 1.0f;

    public AudioClip ClownSpeech;
    public AudioClip Ringing;

    AudioSource phoneRing;
    
    float timerLoading;
    float timerOpen;
    float TimerEnd;

    bool loading;
    RectTransform myRectTransform;
    bool isOver;
    bool talked;
    
    

    public bool GetIsOver()
    {
        return isOver;
    }

    public void LaunchCall()
    { 
        phoneRing.Play(); 
    }

    public override void OnActionnableStart()
    {
        timerLoading = 0.0f;
        myRectTransform = LoadingImage.rectTransform;
    }

    public override void OnActionnableTriggerPressed()
    {
        loading = true;
        timerLoading = 0;
        myRectTransform.anchoredPosition3D = myTransform.position + LoadingOffset;
    }

    public override void OnActionnableTriggerDown()
    {
        if (loading)
        {
            timerLoading += Time.deltaTime;
            LoadingImage.fillAmount = timerLoading / LoadDuration;

            if (timerLoading >= LoadDuration)
            {
                // Turning looping off here is what lets Update start its end countdown; another
                // full hold later replays the speech.
                phoneRing.Stop();
                phoneRing.clip = ClownSpeech;
                phoneRing.loop = false;
                phoneRing.PlayDelayed(1f);

                loading = false;
                timerLoading = 0.0f;
                LoadingImage.fillAmount = 0.0f;

            }
        }
    }

    public override void OnActionnableTriggerReleased()
    {
        loading = false;
        timerLoading = 0.0f;
        LoadingImage.fillAmount = 0.0f;
    }

    void Start()
    {
        mainCameraTransform = PlayerRaycaster.Instance.transform;
        myText.fontSize = TextSize;
        // GetComponentInChildren on the parent searches the parent itself and then its children,
        // so the first AudioSource in that hierarchy becomes phoneRing.
        phoneRing = transform.parent.GetComponentInChildren<AudioSource>();
        phoneRing.clip = Ringing;
        phoneRing.Stop();
    }

    void Update()
    {

        OnActionnableUpdate();

        // TimerEnd grows only while the source is not looping; when looping is switched off at the
        // trigger, isOver becomes true about two seconds after the delayed speech begins.
        if (!phoneRing.loop)
        {
            TimerEnd += Time.deltaTime;
            if (TimerEnd >= 3f)
            {
                isOver = true;
                myText.enabled = false;
            }
        }

        // Same prompt as the other actionnables: the clamped factor moves the text between the two
        // offsets and sets its alpha, reduced near the camera when FadeWithDistance is on.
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
                color.a -= color.a * (1.0f - (dist - InnerRadius) / (OutterRadius - InnerRadius));
            }
        }
        myText.color = color;
    }
}
