/*
 * Watches the public Candles flags, set from outside, for false-to-true changes and animates the
 * matching image under CodeTransform filling over CandleApparitionDuration. Only one candle
 * animates at a time: a new one restarts the timer and leaves any earlier one at its partial fill.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerCandles : MonoBehaviour {
	//--------------------------------------------------------
	// Attributes
	//--------------------------------------------------------

	float timer = 0.0f;
	public float CandleApparitionDuration = 1.0f;

	Image currentCandle = null;
	public Transform CodeTransform;

	public bool[] Candles;

	Image[] candlesImages;
	bool[] previousStates;
    
	//--------------------------------------------------------
	// FUNCTIONS
	//--------------------------------------------------------
    // ------- GENERALS ----------------------

	// Use this for initialization
	void Start () {
		// Warning ! Need to keep order of images in candle Panel
		candlesImages = CodeTransform.GetComponentsInChildren<Image>();

		// Starting every previous state at false means a flag already true at the first Update
		// plays its animation.
		previousStates = new bool[Candles.Length];
		for (int i = 0; i < previousStates.Length; ++i)
		{
			previousStates[i] = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(currentCandle != null)
		{
			timer += Time.deltaTime;

			// Fill is the elapsed fraction clamped to 0..1; with a 1-second duration, 0.4 seconds
			// gives 0.4.
			float amount =  Mathf.Clamp(timer / CandleApparitionDuration, 0.0f, 1.0f);

			currentCandle.fillAmount = amount;

			if(timer >= CandleApparitionDuration)
			{
				currentCandle = null;
			}
		}

		// get candles
		for(int i = 0; i < previousStates.Length; ++i)
		{
			// Only a rising edge triggers, so a flag that stays true plays once, and clearing it
			// does not empty the image.
			if(Candles[i] != previousStates[i] && Candles[i] == true)
			{
				GetCandle(i);
			}

			previousStates[i] = Candles[i];
		}

	}

	public void GetCandle(int _index)
	{
		// The index selects by child order, so Candles must not be longer than the number of
		// images found.
		currentCandle = candlesImages[_index];
		timer = 0.0f;
	}

   
}
