/*
 * Sets the Animator's PlayerNote flag while the player raycaster's camera is pitched downward by
 * at least CameraAngleLimit degrees.
 */
using UnityEngine;

public class PlayerNote : MonoBehaviour {

	Transform myCamera;
	Animator myAnimator;

	public float CameraAngleLimit;

	public static PlayerNote Instance;

	//--------------------------------------------------------
	// UNITY FUNCTIONS
	//--------------------------------------------------------

	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () {
		myCamera = PlayerRaycaster.Instance.GetComponent<Transform>();
		myAnimator = GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {

		float xRotation = myCamera.rotation.eulerAngles.x;

		// Euler x reads 0 to 90 when looking down and 270 to 360 when looking up, so with a limit
		// of 30, 45 sets the flag and 300 clears it.
		myAnimator.SetBool("PlayerNote", xRotation >= CameraAngleLimit && xRotation <= 90.0f);

	}
}
