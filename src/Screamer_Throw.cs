/*
 * On trigger entry, makes img_Screamer visible, plays the AudioSource, and moves and scales the
 * image along an animation curve for f_DurationThrow, hiding it at the end. The object is
 * destroyed once both the throw and f_SoundDuration have elapsed.
 */
using UnityEngine;
using UnityEngine.UI;


public class Screamer_Throw : MonoBehaviour {
    #region Inspector
    [Header("Parametrage")]
    public Image img_Screamer;
    /// <summary>
    /// Packs anchored x, y and a uniform scale in z.
    /// </summary>
    public Vector3 v_BeginPosAndScale;
    public Vector3 v_EndPosAndScale;
    public AnimationCurve ac_ProgressionCurve;
    public float f_DurationThrow;
    public float f_SoundDuration;
    #endregion

    #region Local variable
    bool Active = false;
    float f_TimerSound = 0;
    float f_TimerImg = 0;
    #endregion

    #region Active variable
    bool ImageDone = false;
    bool SoundDone = false;
    #endregion

    #region Private function
    /// <summary>
    /// Any entering collider starts it; entering again replays the sound while the image timer
    /// keeps running.
    /// </summary>
    void OnTriggerEnter()
    {
        Active = true;
        img_Screamer.color = new Color(255, 255, 255, 255);
        GetComponent<AudioSource>().Play();
    }

    void UpdateImage() {
        f_TimerImg += Time.deltaTime;


        Vector2 PosCurr = img_Screamer.rectTransform.anchoredPosition;
        Vector3 PosScale = v_BeginPosAndScale;

        float f_Ratio = f_TimerImg / f_DurationThrow;
        float f_Move = ac_ProgressionCurve.Evaluate(f_Ratio);

        // End is an offset scaled by the curve value, not a target: Begin (0,0,1), End (100,0,2)
        // and curve value 0.5 give position (50,0) and scale 2.
        PosScale += v_EndPosAndScale * f_Move;
        PosCurr.x = PosScale.x;
        PosCurr.y = PosScale.y;
        img_Screamer.rectTransform.anchoredPosition = PosCurr;
        img_Screamer.rectTransform.localScale = new Vector3(PosScale.z,PosScale.z,PosScale.z);

        // The image is hidden by making it fully transparent.
        if (f_TimerImg > f_DurationThrow) {
            img_Screamer.color = new Color(0, 0, 0, 0);
            ImageDone = true;
        }
    }

    void UpdateSound()
    {
        f_TimerSound += Time.deltaTime;

        if (f_TimerSound > f_SoundDuration)
        {
            SoundDone = true;
        }
    }
    #endregion

    #region Override function
    // Use this for initialization
    void Start(){ 
    }
	

    // Update is called once per frame
    void Update () {
        if (Active)
        {
            UpdateImage();
            UpdateSound();
        }

        if (SoundDone && ImageDone)
        {
            Destroy(this.gameObject);
        }
	}
    #endregion
}
