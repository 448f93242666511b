/*
 * Maps Stress, from 0 to 100, to the heartbeat's volume and pitch every frame, through two curves
 * and min/max ranges.
 */
using UnityEngine;

public class HeartbeatController : MonoBehaviour
{
	[Range(0f, 100f)]
	public float Stress;

	AudioSource myAudioSource;

	// Specify values
	public AnimationCurve CurveVolume = new AnimationCurve(
		new Keyframe(0f, 0f), new Keyframe(1f, 1f));
	public AnimationCurve CurvePitch = new AnimationCurve(
		new Keyframe(0f, 0f), new Keyframe(1f, 1f));

	public float vmin = 0.1f;
    public float vmax = 0.45f;
    public float pmin = 0.7f;
    public float pmax = 1.6f;

	// Use this for initialization
	void Start ()
    {
        myAudioSource = GetComponent<AudioSource>();

    }

    // Update is called once per frame
    void Update ()
    {
        // With Stress 50 and the default linear curves, the value 0.5 gives volume 0.1 + 0.35 ×
        // 0.5 = 0.275 and pitch 0.7 + 0.9 × 0.5 = 1.15.
        float _stress = Stress * 0.01f;
        myAudioSource.volume = vmin + (vmax - vmin) * CurveVolume.Evaluate(_stress);
        myAudioSource.pitch = pmin + (pmax - pmin) * CurvePitch.Evaluate(_stress);
    }
}
