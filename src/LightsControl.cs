/*
 * Animates every Light under this object, inactive ones included, using one accumulated timer. All
 * lights share a sine-driven intensity, and each swings between two Euler rotations on its own
 * sine phase.
 */
using UnityEngine;

public class LightsControl : MonoBehaviour
{
    [Header("Intensity Variation")]
    public bool VaryingIntensity;
    public float Intensity0;
    public float IntensityAmplitude;
    public float VaryingSpeed;

    [Header("Rotation Variation")]
    public bool VaryingRotation;
    public Vector3 Rotation0;
    public Vector3 RotationF;
    public float RotationSpeed;
    public float RotationOffset;

    Light[] lights;
    float timer;

    Quaternion rot0;
    Quaternion rotF;

    void Start()
    {
        // Passing true also collects inactive lights, so EnableLights can switch them back on.
        lights = GetComponentsInChildren<Light>(true);

        rot0 = Quaternion.Euler(Rotation0);
        rotF = Quaternion.Euler(RotationF);
    }
	
	void Update ()
    {
        timer += Time.deltaTime;

	    if (VaryingIntensity)
        {
            // Oscillates around Intensity0; with Intensity0 1 and amplitude 0.5 it runs between
            // 0.5 and 1.5.
            float intensity = Intensity0 + IntensityAmplitude * Mathf.Sin(timer * VaryingSpeed);

            for (int i = 0; i < lights.Length; i++ )
                lights[i].intensity = intensity;
        }

        if(VaryingRotation)
        {
            for (int i = 0; i < lights.Length; i++)
            {
                // Maps the sine from -1..1 to 0..1 for Slerp; RotationOffset times the index gives
                // each light its own phase.
                float lerp = (Mathf.Sin(timer * RotationSpeed + RotationOffset * i) + 1) / 2;
                Quaternion rotLerp = Quaternion.Slerp(rot0, rotF, lerp);

                lights[i].transform.rotation = rotLerp;
            }
        }
	}

    public void EnableLights(bool _enabled)
    {
        foreach (Light l in lights)
        {
            l.gameObject.SetActive(_enabled);
        }
    }

    /// <summary>
    /// A rotation set here is overwritten the next frame while VaryingRotation is on.
    /// </summary>
    public void SetLightsRotation(Quaternion _quat)
    {
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].transform.rotation = _quat;
        }
    }
}
