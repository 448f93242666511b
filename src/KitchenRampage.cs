/*
 * Plays an opening and closing animation on a set of kitchen hatches, then a taunt. Launch moves
 * ClownManager's instance, resets the timer and plays the opening sound. Over the next TimeToPlay
 * seconds each hatch turns from 0 to its final angle about its axis, then back to 0 over the
 * following TimeToPlay. Once the timer passes three TimeToPlay, the taunt plays once and
 * BestCaseScenario.CurrentBCS is cleared.
 */
using UnityEngine;

public class KitchenRampage : MonoBehaviour {

	//--------------------------------------
	// KITCHEN_RAMPAGE
	//--------------------------------------	
	[Header("KitchenRampage - Settings")]
	public KitchenHatches[] Hatches;
	public float DefaultFinalRotation = 90f;
	public float DefaultInitialRotation;
	public float TimeToPlay = 2f;
	public AudioClip SoundToPlay;
	public AudioClip ClownTaunt;

	private float timer;
	private AudioSource source; 
	private bool taunt;
	private bool launched;
		
	public void Launch() {

		ClownManager.Instance.transform.position = new Vector3(10f,0f,1f);
		timer = 0;
		launched = true;
		source.clip = SoundToPlay;
		source.Play ();
		this.taunt = false;

	}

	/// <summary>
	/// Builds a rotation about a single axis; any other value falls back to X.
	/// </summary>
	Quaternion RotateByAxis(eAXIS axis, float _value)
	{
		switch (axis) 
		{
		case eAXIS.eAXEX:
			return Quaternion.Euler (_value,  0    , 0     );
		case eAXIS.eAXEY:
			return Quaternion.Euler (0    , _value, 0     );
		case eAXIS.eAXEZ:
			return Quaternion.Euler (0    ,  0    , _value);
		default:
			return Quaternion.Euler (_value,  0    , 0     );

		}
	}

	void UpdateRampage()
	{
		timer += Time.deltaTime;

		if (timer < TimeToPlay) {
			for (int  i = 0; i < Hatches.Length; i++) 
			{
				if (!Hatches[i].isCustom) {
					// The rotation is set as an absolute world rotation, replacing whatever
					// rotation the mesh had.
					Hatches [i].MeshTransform.rotation = RotateByAxis (Hatches [i].Axis, (timer / TimeToPlay) * DefaultFinalRotation);
				} else 
				{
					Hatches [i].MeshTransform.rotation = RotateByAxis (Hatches [i].Axis, (timer / TimeToPlay) * Hatches[i].CustomRotation.FinalAngle);
				}
			}
		}

		if (timer > TimeToPlay&& timer < 2f*TimeToPlay) {
			for (int  i = 0; i < Hatches.Length; i++) 
			{
				if (!Hatches[i].isCustom) {
					// Example: TimeToPlay 2 and timer 3 give (1 - 0.5) * 90 = 45 degrees, halfway
					// closed.
					Hatches [i].MeshTransform.rotation = RotateByAxis (Hatches [i].Axis, ((1 - (timer-TimeToPlay) / TimeToPlay) * DefaultFinalRotation));
				} else 
				{
					Hatches [i].MeshTransform.rotation = RotateByAxis (Hatches [i].Axis, ((1 - (timer-TimeToPlay) / TimeToPlay) * Hatches[i].CustomRotation.FinalAngle));
				}
			}
		}

	}
	// Use this for initialization
	void Start () {
		// Nothing animates before Launch, which resets the timer to 0.
		timer =  TimeToPlay;
		source = GetComponent<AudioSource> ();
		source.clip = SoundToPlay;
		source.loop = false;
	}

	// Update is called once per frame
	void Update () {

		if (launched) {
			// Between two and three TimeToPlay neither rotation branch applies, but UpdateRampage
			// still advances the timer so the taunt can be reached.
			if (timer < TimeToPlay * 3f) {
				UpdateRampage ();
			}
			
			if (timer > TimeToPlay * 3f && !taunt) {
				source.clip = ClownTaunt;
				source.Play();
				taunt = true;
                BestCaseScenario.CurrentBCS = null;
			}
		}

	}
}
