/*
 * Base for world objects that show a floating title-and-description label and offer virtual hooks
 * for nearness and a trigger key. Awake creates the label from TextPrefab under Parent and runs
 * OnActionnableStart. Update then fades and slides the label every frame using textTimer, which
 * grows while textIsShown is true and shrinks otherwise. OnActionnableNearBegin and
 * OnActionnableNearEnd flip that flag, so an override of either must call the base version to keep
 * the label working.
 */
using UnityEngine;
using UnityEngine.UI;

public class Actionnable : MonoBehaviour {

    #region Mesh Settings
    [Header("Actionnable - Mesh")]
    [Space(10)]
        [Space(10)]
        public Transform    MeshTransform;
    #endregion

    #region Text Settings
    [Space(10)]
    [Header("Actionnable - Text Settings")]
    [Space(10)]
        
        public Transform    Parent;
        public Text         TextPrefab;

        public Vector3      TextOffsetBegin;
        public Vector3      TextOffsetEnd;
        [Range(0f,5f)]
        public float        TextApparitionDuration  = 0.5f;

        public Color        TextColor               = Color.white;
        public int          TextSize                = 80;
        public bool         FadeWithDistance        = false;

        public string       Title                   = "No Title";
        public string       Description             = "No Description";

        public float        OutterRadius            = 1.5f;
        public float        InnerRadius             = 0.75f;

        /// <summary>
        /// Update never clamps textTimer, so it can run far past TextApparitionDuration or below
        /// zero; only the Near hooks pull it back into range.
        /// </summary>
        protected Transform myTransform;
        protected bool      textIsShown;
        protected float     textTimer;
        protected Text      myText;
        protected RectTransform    textRectTransform;

    #endregion

    #region Inputs Settings
    [Header("Actionnable - Inputs Settings")]
    [Space(10)]
    [Space(10)]
        public KeyCode  Key             = KeyCode.E;
        public float    RaycastDistance = 100f;
    #endregion

    protected Transform mainCameraTransform;

    void Awake() {
        
        // The label is created before OnActionnableStart runs, so overrides can already use
        // myText.
        myText          = Instantiate<Text>(TextPrefab);
        myText.transform.SetParent(Parent);

        myTransform     = GetComponent<Transform>();

        OnActionnableStart();

        textIsShown = false;
        textTimer   = 0;

        textRectTransform = myText.GetComponent<RectTransform>();
    }

    void Start() {
        mainCameraTransform = PlayerRaycaster.Instance.transform;
        myText.fontSize = TextSize;
    }

	// Update is called once per frame
	void Update () {

        OnActionnableUpdate();

        textTimer += textIsShown ? Time.deltaTime : -Time.deltaTime;

        // t is the fade progress from 0 to 1: with a duration of 0.5, a label shown 0.25 s ago
        // gives t = 0.5 for both alpha and position.
        float t = Mathf.Clamp(textTimer / TextApparitionDuration, 0f, 1f);

        Color currentColor = new Color(TextColor.r, TextColor.g, TextColor.b, t);

        if (FadeWithDistance) {
            float d = Vector3.Distance(myTransform.position, mainCameraTransform.position);


            // At InnerRadius or closer the label is hidden. Between the radii, alpha is scaled by
            // (d - InnerRadius) / (OutterRadius - InnerRadius), so with 0.75 and 1.5 a distance of
            // 1.125 halves it. Beyond OutterRadius alpha is left alone.
            if (d <= InnerRadius) {
                //hide text
                currentColor.a = 0;
            }
            else if (d <= OutterRadius) {
                //fade text
                currentColor.a -= currentColor.a * (1f - (d - InnerRadius) / (OutterRadius - InnerRadius));
            }
        }

        // At an alpha of 0.01 or less the Text component is disabled rather than drawn invisibly,
        // and its color and position are left as they were.
        bool enableText = currentColor.a > 0.01f;

        myText.enabled = enableText;
        if (enableText) {
            myText.color = currentColor;
            textRectTransform.anchoredPosition3D = 
                Vector3.Lerp(myTransform.position + TextOffsetBegin,
                        myTransform.position + TextOffsetEnd,
                        t);
        }
    }

    /// <summary>
    /// OnActionnableStart
    /// </summary>
    public virtual void    OnActionnableStart() { }

    /// <summary>
    /// Called when action is triggered
    /// </summary>
    public virtual void    OnActionnableTriggerPressed() { }

    /// <summary>
    /// Called each frame when trigger key is down
    /// </summary>
    public virtual void OnActionnableTriggerDown() {
    }

    /// <summary>
    /// Called when trigger key is released
    /// </summary>
    public virtual void OnActionnableTriggerReleased() { }

    /// <summary>
    /// OnActionnableNearBegin
    /// </summary>
    public virtual void OnActionnableNearBegin() {
        textIsShown = true;
        // Raising a negative timer to zero makes the fade-in start at once, instead of first
        // climbing back from wherever the fade-out left it.
        if (textTimer < 0) {
            textTimer = 0;
        }
        myText.text = Title + '\n' + Description;
    }

    /// <summary>
    /// OnActionnableNear
    /// </summary>
    public virtual void OnActionnableNear() { }

    /// <summary>
    /// OnActionnableNearEnd
    /// </summary>
    public virtual void OnActionnableNearEnd() {
        textIsShown = false;
        // In the same way, capping at the duration makes the fade-out begin at once after a long
        // display.
        if (textTimer > TextApparitionDuration) {
            textTimer = TextApparitionDuration;
        }
    }

    /// <summary>
    /// OnActionnableUpdate
    /// </summary>
    public virtual void OnActionnableUpdate() { }
}
