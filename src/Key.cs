/*
 * A hovering pickup that must be held for LoadDuration to be taken. While the trigger is held,
 * LoadingImage fills. On completion the key marks itself Taken and activated, hides its text and
 * sends each configured value to Chest. Every frame it also bobs keyGraphism along a sine wave and
 * fades its text by a show/hide timer and by distance from the player camera.
 */
using UnityEngine;
using UnityEngine.UI;

public class Key : Actionnable
{

    [Space(10)]
    [Header("Candle - LoadingImage Settings")]
    [Space(10)]
    public Image LoadingImage;
    [Range(0f,10f)]
    public float LoadDuration = 1;
    public Vector3 LoadingOffset;

	[Header("Candle - ObjectSettings")]
	public int CandleNumber;
	public bool Taken;
    /// <summary>
    /// Each entry gives one chestID and value for Chest.Instance.SetNumber when the key is taken.
    /// </summary>
    public CANDLE_CHEST_ACTIVATION[] activation;

	//we move it up and down
	public GameObject keyGraphism;
	[Space(10)]
	public float Amplitude = 1f;
	public float Frequence = 1f;

	private float timerLoading = 0;
    private float timerOpen = 0;
    private bool loading = false;
    private RectTransform myRectTransform;

	//Public
	//============================================================================================
	//============================================================================================
	public void SetTextPresence(bool _value)
	{
		myText.enabled = _value;
	}
	//============================================================================================
	public bool GetTaken()
	{
		return Taken;
	}
	//============================================================================================
	public bool GetActivation()
	{
		return isActivated;
	}
	//============================================================================================

	//Main functions
	//============================================================================================
	public override void OnActionnableStart()
	{
		timerLoading = 0f;
        myRectTransform = LoadingImage.rectTransform;
    }
    //============================================================================================
    public override void OnActionnableTriggerPressed()
    {
        // A press restarts the loading from zero and places the loading image at the key's
        // position plus LoadingOffset.
        loading = true;
        timerLoading = 0f;
        myRectTransform.anchoredPosition3D = myTransform.position + LoadingOffset;
    }
	//============================================================================================
	public override void OnActionnableTriggerDown()
	{
		//use of candle
		if (loading)
        {
            // Runs on each frame the trigger is held. With LoadDuration 1, after 0.5 s the fill is
            // 0.5.
            timerLoading += Time.deltaTime;
            LoadingImage.fillAmount = timerLoading / LoadDuration;
            if (timerLoading >= LoadDuration)
            {
                Taken = true;

                //make the text disapear
                // Alpha is forced to zero here, but Update rewrites the text colour every frame
                // from textTimer.
                myText.color = new Color(TextColor.r, TextColor.g, TextColor.b, 0);
                textIsShown = false;
                // Exposed through GetActivation.
                isActivated = true;

                loading = false;
                timerLoading = 0f;

                LoadingImage.fillAmount = 0f;
                //events for triggers
                OnCandleTaken();
            }
        }
	}
	//============================================================================================
	public override void OnActionnableTriggerReleased()
	{
		// Releasing before completion throws away all progress.
		loading = false;
		timerLoading = 0f;
        LoadingImage.fillAmount = 0f;
    }
	//============================================================================================
	//============================================================================================
	//============================================================================================
	void OnCandleTaken()
	{
        for (int i = 0; i < activation.Length; i++)
        {
            // Entries are sent in array order.
            Chest.Instance.SetNumber(activation[i].chestID, activation[i].value);
        }
    }
	//============================================================================================
	void UpdateTaken()
	{
	}
	//============================================================================================
	private float myTimer = 0.0f;
	private Vector3 myOriginalPosition;
	void UpdateMove()
	{
		//moving in sinus and going up and down like a hovering candle
		myTimer += (Time.deltaTime * Frequence);
		// Wraps after about one sine period (2π ≈ 6.28) to keep the timer small.
		if (myTimer >= 6.28)
		{
			myTimer = 0.0f;
		}

		Vector3 _pos = myOriginalPosition;
		// The key bobs between -Amplitude and +Amplitude around the height captured in Start.
		_pos.y = myOriginalPosition.y + Mathf.Sin(myTimer) * Amplitude;
		keyGraphism.transform.position = _pos;
	}
	//============================================================================================
	private bool isActivated = false;
	void Start()
	{
		// The player raycaster's transform is the point used for the distance fade.
		mainCameraTransform = PlayerRaycaster.Instance.transform;
		// Captured once, so moving the object at runtime does not move the centre of the bobbing.
		myOriginalPosition = keyGraphism.transform.position;
		myText.fontSize = TextSize;
	}
	//============================================================================================
	void Update()
	{
        UpdateMove();

        OnActionnableUpdate();

        // textTimer is clamped to the fade, so a long hide or show never delays the next fade.
        textTimer = Mathf.Clamp(textTimer + (textIsShown == true ? Time.deltaTime : -Time.deltaTime), 0, TextApparitionDuration);
		float _alpha = Mathf.Clamp(textTimer / TextApparitionDuration, 0, 1);
		textRectTransform.anchoredPosition3D = Vector3.Lerp(myTransform.position + TextOffsetBegin, myTransform.position + TextOffsetEnd, _alpha);

		Color _col = new Color(TextColor.r, TextColor.g, TextColor.b, _alpha);

		if (FadeWithDistance)
		{
			float _dist = Vector3.Distance(myTransform.position, mainCameraTransform.position);
			// Within InnerRadius the text is hidden. Between the radii, alpha scales with (dist -
			// inner) / (outer - inner). Beyond OutterRadius it is left as it is. With radii 1 and
			// 3, dist 2 and alpha 1, the result is 1 - 1 × (1 - 0.5) = 0.5.
			if (_dist <= InnerRadius)
			{
				_col.a = 0f;
			}
			else if (_dist <= OutterRadius)
			{
				_col.a -= _col.a * (1f - ((_dist - InnerRadius) / (OutterRadius - InnerRadius)));
			}
		}

		myText.color = _col;
	}
	//============================================================================================
	//============================================================================================
}

