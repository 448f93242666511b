/*
 * One button of a Simon-style game: pressing the trigger flashes the button and reports its
 * ButtonType to the SimonGame found among its parents. The flash raises the internal light and the
 * material's _LightmapIntensity for LightingDuration seconds while SoundToPlay plays. OnUpdate
 * counts that timer down and then restores the resting values every frame.
 */
using UnityEngine;

public class ActionnableSimonTouch : Actionnable
{
    [Space(10.0f)]
    [Header("ActionnableSimonTouch : Settings")]
    [Space(10.0f)]
    public eSIMONTOUCHBUTTON ButtonType = eSIMONTOUCHBUTTON.eBLUE;
    public float LightingDuration = 0.25f;
    public int PoliceSize = 20;
    public Light InternLight;
    Material myMaterial;

    public float onClickLight = 1.5f;
    public float normalLight = 0.25f;
    public float mouseOverLight = 0.5f;
    float timer;
    SimonGame parent;
    public AudioSource SoundToPlay;

    public void AnimateLight(float _duration)
    {
        InternLight.intensity = 5f;
        myMaterial.SetFloat("_LightmapIntensity", onClickLight);
        timer = _duration;
        SoundToPlay.Play();
    }
    public override void OnActionnableNear()
    {
        base.OnActionnableNear();
        // Only raises the glow up to the hover level, so a brighter click flash is not dimmed;
        // once the timer has run out, the next OnUpdate writes normalLight again.
        if (myMaterial.GetFloat("_LightmapIntensity") <= mouseOverLight)
        {
            myMaterial.SetFloat("_LightmapIntensity", mouseOverLight);
        }
    }

    public override void OnActionnableTriggerPressed()
    {

        AnimateLight(LightingDuration);
        parent.GiveAnswer(ButtonType);
    }

    void OnUpdate()
    {
        OnActionnableUpdate();

        textTimer += (textIsShown == true) ? Time.deltaTime : -Time.deltaTime;
        float animFactor = Mathf.Clamp(textTimer / TextApparitionDuration, 0f, 1f);
        textRectTransform.anchoredPosition3D = Vector3.Lerp(myTransform.position + TextOffsetBegin, myTransform.position + TextOffsetEnd, animFactor);

        myText.color = new Color(TextColor.r, TextColor.g, TextColor.b, animFactor);
        myText.fontSize = PoliceSize;

        // While timer is positive the flash holds; after it expires, the reset runs on every
        // frame, not once.
        if (timer > 0f)
            timer -= Time.deltaTime;
        else
        {
            InternLight.intensity = 0.15f;
            myMaterial.SetFloat("_LightmapIntensity", normalLight);
        }

    }

    void Start()
    {
        // This lookup must find a SimonGame before the first press, since the press forwards the
        // answer to it.
        parent = GetComponentInParent<SimonGame>();
        myTransform = GetComponent<Transform>();
        OnActionnableStart();
        textIsShown = false;
        textTimer = 0.0f;
        textRectTransform = myText.GetComponent<RectTransform>();
        myTransform = GetComponent<Transform>();
        OnActionnableStart();
        myMaterial = GetComponent<MeshRenderer>().material;
        myMaterial.SetFloat("_LightmapIntensity", normalLight);

    }

    void Update()
    {
        OnUpdate();

    }
}
