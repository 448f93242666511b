/*
 * Plays an intro sequence in which each key press wipes the current image by animating its fill
 * while a fire object brightens and moves from FireStartPos to FireEndPos, and the fire and canvas
 * bob on a shared sine offset. The next scene starts loading in Start but is held back from
 * activating. The key press on the last image also starts a countdown that ramps the camera
 * vignette to full, and only when that countdown ends is the loaded scene allowed to switch in.
 * The state shared across frames is the transition flag, the transition timer and the index of the
 * current image.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityStandardAssets.ImageEffects;

public class IntroTransition : MonoBehaviour {

    // SETTINGS ------------------------------------
    public float TransitionDuration = 1.0f;
    public float FireMaxIntensity = 10.0f;
    public float SinAmplitude = 0.5f;
    public float SinSpeed = 1.0f;

    public RectTransform Canvas;
    public Image[] IntroImages;
    public AnimationCurve FillAnimation;
    public AnimationCurve FireIntensityAnimation;

    public Vector3 FireStartPos;
    public Vector3 FireEndPos;

    public Fire FireObject;
    public AudioSource FireSound;
    public Camera CameraTransform;
    
    public string SceneToLoad = "Gameplay";
    public float FadeDuration = 3.0f;

    // PRIVATE ---------------------------------------
    bool transition = false;

    int currentImage = 0;
    float timer = 0.0f;
    float timerFade = -1.0f;

    Vector3 canvasPos0;

    AsyncOperation sceneLoad;

    VignetteAndChromaticAberration vignetteEffect;



	// Use this for initialization
	void Start () {
        FireObject.m_Brightness  = 0.0f;
        canvasPos0 = Canvas.anchoredPosition3D;

        sceneLoad = SceneManager.LoadSceneAsync(SceneToLoad);
        // Holds the loaded scene in the background until the fade-out at the end of Update
        // releases it.
        sceneLoad.allowSceneActivation = false;

        vignetteEffect = CameraTransform.GetComponent<VignetteAndChromaticAberration>();
    }
	
	// Update is called once per frame
	void Update () {

        // Presses are ignored while an image is still animating and once every image has been
        // used, so each press advances exactly one image.
        if(!transition && Input.anyKeyDown && currentImage < IntroImages.Length)
        {
            transition = true;
            FireSound.Play();

            // The fade runs alongside the last wipe rather than after it; with FadeDuration 3 and
            // TransitionDuration 1, the screen keeps darkening for 2 seconds after the last image
            // has cleared.
            if (currentImage == IntroImages.Length - 1)
            {
                timerFade = FadeDuration;
            }
        }

        if(transition)
        {
            timer += Time.deltaTime;
            IntroImages[currentImage].fillAmount = FillAnimation.Evaluate(timer / TransitionDuration);
            FireObject.m_Brightness = FireMaxIntensity * FireIntensityAnimation.Evaluate(timer / TransitionDuration);

            if (timer >= TransitionDuration)
            {
                // The timer goes back to zero, so the fire's lerp below snaps it back to
                // FireStartPos for the next image.
                timer = 0.0f;
                FireObject.m_Brightness = 0.0f;
                transition = false;

                ++currentImage;
            }
        }


        float sin = SinAmplitude * Mathf.Sin(Time.time * SinSpeed);

        // Fire
        Vector3 newPos = Vector3.Lerp(FireStartPos, FireEndPos, timer / TransitionDuration);
        // Outside a transition the timer is 0, so the fire rests at FireStartPos, moving only with
        // the sine offset.
        newPos.y += sin;
        FireObject.transform.position = newPos;

        // Canvas
        Vector3 newCanvas = canvasPos0;
        newCanvas.y += sin;
        Canvas.anchoredPosition3D = newCanvas;

        //---- Fade to Black

        if(timerFade >= 0.0f)
        {
            timerFade -= Time.deltaTime;
            // Intensity rises from 0 to 1 as the countdown runs out; with FadeDuration 3 and 1.5
            // seconds left it is 0.5.
            vignetteEffect.intensity = 1.0f - (timerFade / FadeDuration);

            if(timerFade < 0)
            {
                // On the last step timerFade has gone negative, which would push the intensity
                // past 1, so it is set to exactly 1 before the scene is released.
                vignetteEffect.intensity = 1.0f;
                sceneLoad.allowSceneActivation = true;
            }
        }

    }
}
