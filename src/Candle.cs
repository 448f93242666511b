/*
 * Collectable candle: holding the trigger for LoadDuration marks it Taken and activated, hides its
 * prompt at once, and pushes each activation entry into the chest as a wheel index and target
 * digit through Chest.SetNumber. The getters and SetTextPresence let other code read that state
 * and toggle the prompt. Update runs the base hook and the same slide-and-fade prompt as the other
 * actionnables.
 */
using UnityEngine;
using UnityEngine.UI;

public class Candle : Actionnable
{

    [Header("Candle - LoadingImage Settings")]
    [Space(10.0f)]
    [Space(10.0f)]
    public Image LoadingImage;
    public Vector3 LoadingOffset;
    [Range(0.0f, 10.0f)]
    public float LoadDuration = 1.0f;

    [Header("Candle - ObjectSettings")]
    public int CandleNumber;
    public bool Taken;
    public CANDLE_CHEST_ACTIVATION[] activation;

    float timerLoading;
    float timerOpen;

    bool loading;
    RectTransform myRectTransform;
    bool isActivated;

    public void SetTextPresence(bool _value)
    {
        myText.enabled = _value;
    }

    public bool GetTaken()
    {
        return Taken;
    }

    public bool GetActivation()
    {
        return isActivated;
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
        if(loading)
        {
            timerLoading += Time.deltaTime;
            LoadingImage.fillAmount = timerLoading / LoadDuration;
            
            if(timerLoading >= LoadDuration)
            {
                Taken = true;
                // Zeroing alpha and clearing textIsShown hides the prompt on this frame rather
                // than waiting for the fade.
                myText.color = new Color(TextColor.r, TextColor.g, TextColor.b, 0.0f);
                textIsShown = false;
                isActivated = true;
                loading = false;
                timerLoading = 0.0f;
                LoadingImage.fillAmount = 0.0f;
                OnCandleTaken();
            }
        }
    }

    public override void OnActionnableTriggerReleased()
    {
        loading = false;
        timerLoading = 0.0f;
        LoadingImage.fillAmount = 0.0f;
    }

    void OnCandleTaken()
    {
        // Each entry sets one chest wheel; SetNumber ignores a wheel that is still turning, so for
        // two entries with the same chestID in one take only the first is applied.
        for(int i = 0; i < activation.Length; i++)
        {
            Chest.Instance.SetNumber(activation[i].chestID, activation[i].value);
        }
    }

    void UpdateTaken()
    {
    }


    void Start()
    {
        mainCameraTransform = PlayerRaycaster.Instance.transform;
        myText.fontSize = TextSize;
    }

    void Update()
    {

        OnActionnableUpdate();

        // Clamping textTimer to 0..TextApparitionDuration means a flip of textIsShown starts
        // reversing the fade on the next frame.
        textTimer = Mathf.Clamp(textTimer + ((textIsShown == true) ? Time.deltaTime : -Time.deltaTime), 0f, TextApparitionDuration);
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
                // Between the radii the alpha fades linearly toward zero as the camera nears
                // InnerRadius.
                color.a -= color.a * (1.0f - (dist - InnerRadius) / (OutterRadius - InnerRadius));
            }
        }
        myText.color = color;
    }
}
