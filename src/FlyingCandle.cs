/*
 * Bobs an object up and down around its starting position until the A key drops it. Start caches
 * the child light and rigidbody and makes the body kinematic, so physics does not move it while
 * bobbing. Update advances the timer and bobs only while flying; Drop turns the light off, hands
 * the body to gravity and sets a random spin.
 */
using UnityEngine;

public class FlyingCandle : MonoBehaviour 
{
	private bool isFlying;
	private Rigidbody myRigidbody;
    private Light myLight;

	[Range(0f,1f)]
	[Header("FlyingCandle - Settings")]
	[Space(10f)]
	[Space(10f)]
	public float Amplitude;

	[Range(0f,10f)]
	public float Speed;


	private Vector3 pos0;
    private Transform myTransform;
	private float timer;


    public void Drop()
    {
        myLight.enabled = false;
        myRigidbody.useGravity = true;
        myRigidbody.isKinematic = false;
        isFlying = false;
        // Lifting the cap keeps the random spin set next from being clamped by the rigidbody's
        // angular speed limit.
        myRigidbody.maxAngularVelocity = Mathf.Infinity;
        myRigidbody.angularVelocity = new Vector3(Random.RandomRange(0f, 10f), Random.RandomRange(0f, 10f), Random.RandomRange(0f, 10f));
    }

	private void Ondulate()
	{
		// Example: with Amplitude 0.5 and Speed 2, the height swings between 0.5 below and 0.5
		// above pos0, repeating every pi seconds.
		myTransform.position = pos0 + new Vector3 (0, Amplitude*Mathf.Sin(timer*Speed), 0);
	}

	// Use this for initialization
	void Start () {
        myTransform = transform;
		myLight = GetComponentInChildren <Light> ();
		myRigidbody = GetComponentInChildren <Rigidbody> ();
		myLight.enabled = true;
		myRigidbody.useGravity = false;
		myRigidbody.isKinematic = true;
		pos0 = myTransform.position;
		isFlying = true;
		// A random start phase puts each candle at a different point of its sine.
		timer = Random.RandomRange (0f, 10f);
	}

	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if (isFlying) {
			Ondulate ();
		}
        // GetKeyDown drops once per press, so the spin is randomised once.
        if (Input.GetKeyDown(KeyCode.A)) {
			Drop ();
		} 

	}
}
