/*
 * Hold-to-activate form of Actionnable. Pressing the trigger starts filling LoadingImage, holding
 * it for LoadDuration seconds activates the object, and releasing early resets the fill.
 * Activation hides the label, stops the music found under the parent, and ends the blinking of the
 * parent's light, which UpdateNose toggles every half second until then. This class declares its
 * own Start and Update; Update keeps the label's fade and slide but writes its color every frame
 * without disabling the Text by alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActionnableHBCard : Actionnable {
    #region      LoadingImageSettings
    [Space(10)]
    [Space(10)]
    [Header("ActionnableHBCard - LoadingImage Settings")]
    public Image                    LoadingImage;
    public Vector3                  LoadingOffset;
    [Range(0, 10)]
    public float                    LoadDuration = 1f;

    private bool                    loading;
    private float                   timerLoading;
    private AudioSource             musicHB;
    private Light                   noseLight;

    private RectTransform           myRectTransform;
    private float                   timerOpen;

    private bool isNoseActive       = true;
    private float noseTimer;

    private bool isActivated;
    #endregion

    public void SetTextPresence(bool _value) {
        myText.enabled = _value;
    }

    public bool GetActivation() {
        return isActivated;
    }

    /// <summary>
    /// Runs from the base Awake, so LoadingImage must be assigned before the object wakes.
    /// </summary>
    public override void    OnActionnableStart() {

        timerLoading = 0f;

        myRectTransform = LoadingImage.rectTransform;
    }

    /// <summary>
    /// Called when action is triggered
    /// </summary>
    public override void    OnActionnableTriggerPressed() {
        loading = true;
        timerLoading = 0f;
        // The loading image is placed at the object's world position plus LoadingOffset, the same
        // way the base class places the label.
        myRectTransform.anchoredPosition3D = myTransform.position + LoadingOffset;
    }

    /// <summary>
    /// Called each frame when trigger key is down
    /// </summary>
    public override void OnActionnableTriggerDown() {
        if (loading) {
            timerLoading += Time.deltaTime;

            // The fill grows linearly: with LoadDuration 1, holding for 0.25 s gives a fill of
            // 0.25.
            LoadingImage.fillAmount = timerLoading / LoadDuration;

            // Once the fill is complete, loading is cleared, so later frames with the key still
            // held do nothing until the next press starts it again.
            if (timerLoading >= LoadDuration) {
                SetTextPresence(false);

                myText.color = new Color(TextColor.r, TextColor.g, TextColor.b, 0);

                textIsShown = false;
                isNoseActive = false;
                noseLight.enabled = false;

                isActivated = true;

                musicHB.Stop();

                loading = false;
                timerLoading            = 0;
                LoadingImage.fillAmount = 0;
            }
        }
    }

    /// <summary>
    /// Called when trigger key is released
    /// </summary>
    public override void OnActionnableTriggerReleased() {
        loading                 = false;
        timerLoading            = 0f;
        LoadingImage.fillAmount = 0f;
    }

    private void UpdateNose() {
        noseTimer += Time.deltaTime;

        // The timer resets only when a toggle happens, so once isNoseActive is false the light
        // stays off, as activation left it.
        if (noseTimer > 0.5f && isNoseActive) {
            noseTimer       = 0f;
            noseLight.enabled = !noseLight.enabled;
        }
    }

    void Start() {
        mainCameraTransform = PlayerRaycaster.Instance.transform;
        myText.fontSize     = TextSize;

        // Both lookups search the parent's hierarchy and take the first AudioSource and Light
        // found there; the music starts at once.
        musicHB = transform.parent.GetComponentInChildren<AudioSource>();
        noseLight = transform.parent.GetComponentInChildren<Light>();

        musicHB.Play();
    }

    void Update() {
        OnActionnableUpdate();

        UpdateNose();

        textTimer += textIsShown ? Time.deltaTime : -Time.deltaTime;

        float t = Mathf.Clamp(textTimer / TextApparitionDuration, 0f, 1f);

        textRectTransform.anchoredPosition3D
            = Vector3.Lerp(myTransform.position + TextOffsetBegin,
                            myTransform.position + TextOffsetEnd,
                            t);

        Color currentColor = new Color(TextColor.r, TextColor.g, TextColor.b, t);

        if (FadeWithDistance) {
            float d = Vector3.Distance(myTransform.position, mainCameraTransform.position);


            if (d <= InnerRadius) {
                //hide text
                currentColor.a = 0;
            }
            else if (d <= OutterRadius) {
                //fade text
                currentColor.a -= currentColor.a * (1f - (d - InnerRadius) / (OutterRadius - InnerRadius));
            }
        }

        myText.color = currentColor;
    }
}
