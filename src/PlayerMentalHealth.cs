/*
 * Tracks a mental health value that RemoveMentalHealth lowers and that recovers at RecoverRate per
 * second whenever the player is not oppressed, and maps it to vignetting on the camera's
 * PostProcessFXs. An opening countdown first overrides the vignette, starting at 1 and falling to
 * 0. While stunned, the player is pinned to the position recorded when the stun began. Oppression
 * lasts only until the end of the next Update, so a hit pauses recovery for one pass.
 */
using UnityEngine;

public class PlayerMentalHealth : MonoBehaviour {

	//--------------------------------------------------------
	// ATTRIBUTES
	//--------------------------------------------------------

	// SETTINGS ---------------------------------

	[Space(10)]
	[Space(10)]
	[Header("PlayerMentalHealth - Settings")]
	
	public float InitialMentalHealth = 100;
	public float MaxMentalHealth = 100;
	public float RecoverRate = 25;
	public float OpeningTimeAtBeginning = 3;

	// PRIVATE ----------------------------------

	float timerBeginning = 0.0f;
	float actualMentalHealth;
	
	PostProcessFXs myEffect;

	Camera myCamera;

	bool isOppressed;
	bool IsHidden = false;
	bool isStun = false;
	
	Vector3 lastPos;

	public static PlayerMentalHealth Instance;

	//--------------------------------------------------------
	// FUNCTIONS
	//--------------------------------------------------------

	public bool GetIsStun()
	{
		return isStun;
	}

	public void SetIsStun(bool _value)
	{
		isStun = _value;

		if(isStun)
		{
			lastPos = PlayerInstance.PlayerTransform.position;
		}
	}

	public void SetIsHidden(bool _value)
	{
		IsHidden = _value;
	}

	public bool GetIsHidden()
	{
		return IsHidden;
	}

	public float GetMentalHealth()
	{
		return actualMentalHealth;
	}

	public void RemoveMentalHealth(float _amount)
	{
		// External changes clamp to a fixed 0..100, and UpdateMentalhealth later caps the value to
		// MaxMentalHealth.
		actualMentalHealth = Mathf.Clamp(actualMentalHealth - _amount, 0, 100);
		isOppressed = true;
		UpdateCameraEffects();
	}

	public void SetMentalHealth(float _amount, bool Oppressed)
	{
		actualMentalHealth = Mathf.Clamp(_amount, 0, 100);
		isOppressed = Oppressed;
		UpdateCameraEffects();
	}

	void UpdateMentalhealth()
	{
		if(actualMentalHealth <= 0)
		{
			actualMentalHealth = 0.0f;
		}

		if(actualMentalHealth > MaxMentalHealth)
		{
			actualMentalHealth = MaxMentalHealth;
		}

		// With RecoverRate 25 and a 0.02-second frame, health rises by 0.5 and may slightly exceed
		// the maximum until the next frame's cap.
		if(actualMentalHealth < MaxMentalHealth && !isOppressed)
			actualMentalHealth += RecoverRate * Time.deltaTime;

		// Compares against this object's parent position but moves PlayerInstance.PlayerTransform
		// back to the stun position.
		if(isStun && lastPos != (transform.parent.position))
		{
			PlayerInstance.PlayerTransform.position = lastPos;
		}


		UpdateCameraEffects();
	}

	void UpdateCameraEffects()
	{
		// Vignette grows as health falls; 75 of 100 gives 0.25.
		myEffect.VignettingIntensity = 1.0f - (actualMentalHealth / MaxMentalHealth);

		// The countdown ticks on every call, including calls from RemoveMentalHealth and
		// SetMentalHealth, and its falling value replaces the health-based vignette; with 3
		// seconds total and 1.5 left it is 0.5.
		if(timerBeginning >= 0.0f)
		{
			timerBeginning -= Time.deltaTime;
			myEffect.VignettingIntensity = (timerBeginning / OpeningTimeAtBeginning) ;
		}

		if(myEffect.VignettingIntensity > 1.0f)
		{
			myEffect.VignettingIntensity = 1.0f;
		}
	}

	//--------------------------------------------------------
	// UNITY FUNCTIONS
	//--------------------------------------------------------
	
	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		actualMentalHealth = InitialMentalHealth;
		// Expects a Camera and PostProcessFXs on this same object.
		myCamera = GetComponent<Camera>();
		myEffect = myCamera.GetComponent<PostProcessFXs>();
		lastPos = transform.position;

		timerBeginning = OpeningTimeAtBeginning;
	}
	
	// Update is called once per frame
	void Update () 
	{
		UpdateMentalhealth();
		// Cleared after the update so recovery resumes unless another hit arrives.
		isOppressed = false;
	}
}
