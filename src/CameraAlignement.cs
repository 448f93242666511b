/*
 * Keeps its object facing the same way as the player's camera by copying the camera's forward
 * vector.
 */
using UnityEngine;

public class CameraAlignement : MonoBehaviour
{
    public bool RealtimeUpdate;

    private Transform myTransform;
    private Transform cameraTransform;

    private int count;

	// Use this for initialization
	void Start ()
    {
        myTransform = GetComponent<Transform>();
        cameraTransform = PlayerRaycaster.Instance.GetComponent<Camera>().transform;
	}

	// Update is called once per frame
	void Update ()
    {
	    // The post-increment compares the old count, so without RealtimeUpdate the copy runs on
	    // every seventh frame.
	    if (count++ > 5 || RealtimeUpdate)
        {
            count = 0;
            myTransform.forward = cameraTransform.forward;
        }
	}
}
