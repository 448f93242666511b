/*
 * An actionnable candle that drops each linked FlyingCandle when triggered, clears its text and
 * destroys itself. Each frame it also runs the base update and fades its floating text in or out
 * according to textTimer.
 */
using UnityEngine;
using UnityEngine.UI;

public class CentralCandle : Actionnable
{

    [Header("CentralCandle - Settings")]
    public AudioSource SoundToPlay;
    public FlyingCandle[] Candles;

	//Public
	//============================================================================================
	//============================================================================================
	public void OnCandleTaken()
	{
        //delete the text
        myText.color = new Color(0, 0, 0, 0);
        // Destroy takes effect at the end of the frame.
        Destroy(gameObject);
    }
	//============================================================================================

	//Main functions
	//============================================================================================
	public override void OnActionnableTriggerDown()
	{
		//we drop every flying candle before calling the OnCandleTaken
        for (int i = 0; i < Candles.Length; i++)
        {
            Candles[i].Drop();
        }
        OnCandleTaken();
    }

    private void OnUpdate()
    {
        OnActionnableUpdate();

        // Update the text
        textTimer += (textIsShown == true ? Time.deltaTime : -Time.deltaTime);
        // With TextApparitionDuration 0.5 and textTimer 0.25, alpha is 0.5 and the text sits
        // halfway between the two offsets.
        float _alpha = Mathf.Clamp(textTimer / TextApparitionDuration, 0, 1);
        textRectTransform.anchoredPosition3D = Vector3.Lerp(myTransform.position + TextOffsetBegin, myTransform.position + TextOffsetEnd, _alpha);

        myText.color = new Color(TextColor.r, TextColor.g, TextColor.b, _alpha);

        // The font size is forced to 15 every frame.
        myText.fontSize = 15;
    }

    private void Start()
    {
        myTransform = GetComponent<Transform>();
        OnActionnableStart();

        textIsShown = false;
        textTimer = 0f;
        textRectTransform = myText.GetComponent<RectTransform>();
        myTransform = GetComponent<Transform>();
        OnActionnableStart();
    }
    private void Update()
    {
        OnUpdate();
    }
}
