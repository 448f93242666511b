/*
 * Runs the camera image through a material built from PostProcessShader. Update pushes ambient
 * color, vignetting and brightness into the material each frame, and OnRenderImage blits through
 * it. Brightness comes from BrightnessLevel, or from LuminosityController.LuminosityLevel when
 * ControlledByStatic is set. The luminance adjustment reaches only the first render after each
 * Update, and only on Android.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class PostProcessFXs : MonoBehaviour {
    [Header("Brightness")]
    [Range(-10, 10)] public int BrightnessLevel = 0;
    public float BrightnessPerLevel = 0.01f;
    public bool ControlledByStatic = false;

    [Header("Ambient")]
    public Color AmbientColor;
    public float AmbientIntensity = 0;

    [Header("Vignetting")]
    [Range (0, 1)] public float VignettingIntensity = 0;

    [Header("Luminance Adjustment")]
    public float LuminanceAdjustment = 0.0025f;
    private int renderCount = 0;

    public Shader PostProcessShader;

    private Material material;

    /// <summary>
    /// Holds 1 on Android and 0 elsewhere, and is used as a multiplier so the luminance adjustment
    /// becomes 0 on other platforms.
    /// </summary>
    private int isAndroid;

	// Use this for initialization
	void Start () {
        material = new Material(PostProcessShader);
        material.hideFlags = HideFlags.HideAndDontSave;

        if (Application.platform == RuntimePlatform.Android) isAndroid = 1;
        else isAndroid = 0;
    }
	
    // The material is hidden and never saved, so no scene change frees it: it goes with this
    // component.
    void OnDestroy () {
        Destroy(material);
    }

	// Update is called once per frame
	void Update () {
        UpdateAmbient();
        ResetLuminanceAdjustment();
        UpdateVignetting();
        UpdateBrightness();
	}

    void UpdateAmbient()
    {
        material.SetColor("_AmbientColor", AmbientColor);
        material.SetFloat("_AmbientIntensity", AmbientIntensity);
    }

    void ResetLuminanceAdjustment()
    {
        renderCount = 0;
    }

    void SetLuminanceAdjustment(int _render)
    {
        float val = 0.0f;

        if (_render == 0) val = LuminanceAdjustment;

        material.SetFloat("_LuminanceAdjustment", val * isAndroid);
    }

    void UpdateVignetting()
    {
        material.SetFloat("_VignettingIntensity", VignettingIntensity);
    }

    void UpdateBrightness()
    {
        // With the default 0.01 per level, the -10 to 10 range gives brightness from -0.1 to 0.1.
        if(ControlledByStatic)
            material.SetFloat("_Brightness", LuminosityController.LuminosityLevel * BrightnessPerLevel);
        else
            material.SetFloat("_Brightness", BrightnessLevel * BrightnessPerLevel);
    }

    void OnRenderImage(RenderTexture _src, RenderTexture _dst)
    {
        // Update resets renderCount, so only the first blit after it gets LuminanceAdjustment; any
        // later render before the next Update sends 0.
        SetLuminanceAdjustment(renderCount++);
        Graphics.Blit(_src, _dst, material);
    }
}
