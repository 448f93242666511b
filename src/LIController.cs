/*
 * Drives a single Intensity value into the lightmap intensity of Materials and the emission colour
 * of LightMaterials every frame. The value comes from the inspector, from a sine between Min and
 * Max, or, in blinking mode, from summed sine noise thresholded to Max or Min, which
 * SetBlinkingState can override when Owned is set.
 */
using UnityEngine;

public class LIController : MonoBehaviour {

    public float BlinkingThreshold = 0.5f;
    public float Speed = 1.0f;
    public float Max = 1.0f;
    public float Min = 0.0f;

    [Range(0,2)]
    public float Intensity = 1;

    public Material[] Materials;
    public Material[] LightMaterials;
    Color[] initColors;

    public bool UsesSin = false;
    public bool Blinking = false;

    public bool Owned;
    private bool blinkingState = false;

    // Use this for initialization
    void Start () {
        // Caches the starting emission colours so that intensity scales the original colour
        // instead of compounding each frame.
        initColors = new Color[LightMaterials.Length];

        for(int i = 0; i < LightMaterials.Length; ++i)
        {
            initColors[i] = LightMaterials[i].GetColor("_EmissionColor");
        }
    }

    public void SetBlinkingState(bool _enabled)
    {
        blinkingState = _enabled;
    }
	
	// Update is called once per frame
	void Update () {
        if (UsesSin)
        {
            // Maps the sine from -1..1 onto Min..Max; with Min 0 and Max 1, a sine of 0 gives 0.5.
            Intensity = (Mathf.Sin(Time.time * Speed) + 1.0f) * 0.5f * (Max - Min) + Min;
        }
        if(Blinking)
        {
            float result = 0;
            float speed = Speed;
            float amplitude = 0.5f;

            // Eight octaves with amplitudes 0.5, 0.25 and so on sum to just under 1, so the result
            // stays within about -1..1 and the mapping below brings it to roughly 0..1.
            for (int i = 0; i < 8; i++)
            {
                result += Mathf.Sin(Time.time * speed) * amplitude;

                speed *= 1.9f;
                amplitude *= 0.5f;

            }
                 
            result = result * 0.5f + 0.5f;

            Intensity = result > BlinkingThreshold ? Max : Min;

            // When Owned, the blink follows the state passed to SetBlinkingState and ignores the
            // noise result, but only while Blinking is on.
            if (Owned)
            {
                Intensity = blinkingState ? Max : Min;
            }
        
        }

        for ( int i = 0; i < Materials.Length; ++i)
        {
            Materials[i].SetFloat("_LightmapIntensity", Intensity);
        }

        for (int i = 0; i < LightMaterials.Length; ++i)
        {
            LightMaterials[i].SetColor("_EmissionColor", initColors[i] * Intensity);
        }
    }
}
