/*
 * Shows one text message 30 units in front of the player camera. The message stays at its set
 * opacity for a display time, then fades out over a fade delay. Start builds the Text from a
 * prefab. Each DisplayMessage overload replaces the text, resets the color and restarts the timer,
 * so a new message cuts off the current one. Instance is set in Awake, before any Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowMessage : MonoBehaviour {
    [Header("ShowMessage - Settings")]
    public Transform Parent;
    public Text TextPrefab;

    public Color DefaultColor = Color.white;
    public float DefaultDisplayTime = 3f;
    public float DefaultFadeDelay = 1f;
    public Vector3 Offset = new Vector3(0, -100, 0);
    public static ShowMessage Instance;

    private Text myText;
    private Transform textTransform;

    private float Timer = 0.0f;
    private float displayTime;
    private float fadeDelay;

    private Transform playerCameraTransform;

    public void DisplayMessage(string _message)
    {
        myText.text = _message;
        displayTime = DefaultDisplayTime;
        fadeDelay = DefaultFadeDelay;
        myText.color = DefaultColor;
        Timer = 0f;
    }

    public void DisplayMessage(string _message, float _displayTime)
    {
        myText.text = _message;
        displayTime = _displayTime;
        fadeDelay = DefaultFadeDelay;
        myText.color = DefaultColor;
        Timer = 0f;
    }

    public void DisplayMessage(string _message, float _displayTime, float _fadeDelay)
    {
        myText.text = _message;
        displayTime = _displayTime;
        fadeDelay = _fadeDelay;
        myText.color = DefaultColor;
        Timer = 0f;
    }

    public void DisplayMessage(string _message, float _displayTime, float _fadeDelay, Color _color)
    {
        myText.text = _message;
        displayTime = _displayTime;
        fadeDelay = _fadeDelay;
        myText.color = _color;
        Timer = 0f;
    }

    void UpdateMessage()
    {
        Vector3 pos = playerCameraTransform.position;

        pos += 30f  * playerCameraTransform.forward;

        myText.rectTransform.position = pos;

        Timer += Time.deltaTime;

        // With the defaults, alpha keeps its set value until 3 seconds, is 0.5 at 3.5, and is
        // forced to 0 from 4 onward.
        if (Timer <= displayTime + fadeDelay)
        {
            if (Timer > displayTime && Timer < displayTime + fadeDelay)
            {
                Color color = myText.color;
                // A zero fadeDelay never reaches this division, because the strict range above is
                // then empty.
                color.a = 1.0f - ((Timer - displayTime) / fadeDelay);
                myText.color = color;
            }
        }
        else
        {
            Color color = myText.color;
            color.a = 0;
            myText.color = color;
        }
    }

    void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    void Start()
    {
        displayTime = DefaultDisplayTime;
        fadeDelay = DefaultFadeDelay;
        myText = Instantiate(TextPrefab);
        myText.transform.SetParent(Parent);
        myText.rectTransform.localScale = new Vector3(0.5f, 0.5f, 1.0f);
        myText.rectTransform.localPosition = Offset;
        myText.GetComponent<CameraAlignement>().RealtimeUpdate = true;
        Timer = 0f;

        // Replaces the 0.5 scale set above, since the text is placed in world units in front of
        // the camera each frame.
        myText.rectTransform.localScale = new Vector3(0.015f, 0.015f, 0.015f);
        playerCameraTransform = PlayerInstance.CameraTransform;

        // Starts with an empty message, so the timing runs normally with nothing visible.
        DisplayMessage(string.Empty, 3.5f);
    }
	
	// Update is called once per frame
	void Update ()
    {
        UpdateMessage();
	}
}
