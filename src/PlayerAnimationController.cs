/*
 * Sets the Animator's Walk parameter from whether any configured walking key is held and the
 * player is not stunned. Update runs four steps in order: it reads the stun flag from
 * PlayerMentalHealth, reads the keys, derives an idle or walking state, and sets the parameter
 * only when that state differs from the previous frame's.
 */
using UnityEngine;

public class PlayerAnimationController : MonoBehaviour {

	//--------------------------------------------------------
	// ATTRIBUTES
	//--------------------------------------------------------

	// SETTINGS ---------------------------------

	[Header("PlayerAnimationController - Settings")]
	public KeyCode[] WalkingInputs;

	// PRIVATE ----------------------------------

	Animator myAnimator;
	/// <summary>
	/// Taken from PlayerMentalHealth.Instance in Start, which that class assigns in Awake.
	/// </summary>
	PlayerMentalHealth mentalHealth;

	eNATHANSTATE state;
	eNATHANSTATE lastState;

	bool inputWalking;
	bool stunned;

	PlayerAnimationController Instance;

	//--------------------------------------------------------
	// FUNCTIONS
	//--------------------------------------------------------

	void CheckInputsForWalk() {

		inputWalking = false;
		// Walking counts as held when any one of the keys is down.
		for(int i = 0; i < WalkingInputs.Length; ++i) {
			
			if(Input.GetKey(WalkingInputs[i]))
				inputWalking = true;
		}
	}

	void CheckStun() {

		if(mentalHealth.GetIsStun())
			stunned = true;
		else
			stunned = false;		
	}

	void UpdateState() {
		
		// Keeps the previous frame's state so UpdateAnimation can act on transitions only.
		lastState = state;
		
		if(inputWalking && !stunned)
			state = eNATHANSTATE.eWALKING;
		else
			state = eNATHANSTATE.eILDE;

	}

	void UpdateAnimation() {

		// Setting the bool only when the state changes avoids rewriting it every frame; a stun
		// forces idle even while keys are held.
		if(state != lastState) 
		{
			switch (state)
			{
			case eNATHANSTATE.eILDE :
				myAnimator.SetBool("Walk", false);
				break;
			case eNATHANSTATE.eWALKING :
				myAnimator.SetBool("Walk", true);
				break;
			}
		}

	}

	//--------------------------------------------------------
	// UNITY FUNCTIONS
	//--------------------------------------------------------

	void Awake() {
		Instance = this;
	}

	void Start()
    {
		mentalHealth = PlayerMentalHealth.Instance;
		
        myAnimator = GetComponentInChildren<Animator>();
		state = eNATHANSTATE.eILDE;
    }

    void Update()
    {

		CheckStun();
		CheckInputsForWalk();
		UpdateState();
		UpdateAnimation();

    }
}
