/*
 * Keeps only the player rig that matches whether an Oculus headset is present, destroying the
 * other, and publishes the kept rig's transform and camera in static fields.
 */
using UnityEngine;

public class PlayerInstance : MonoBehaviour 
{
	public bool isVR;

	public static Transform PlayerTransform;
	public static Transform CameraTransform;
	public static Camera Camera;

	void Awake()
	{
		// A VR rig without a headset, or a non-VR rig with one, removes itself.
		if((isVR && !OVRPlugin.hmdPresent) || (!isVR && OVRPlugin.hmdPresent))
		{
			gameObject.SetActive(false);
			Destroy(gameObject);
		}
		else
		{
			PlayerTransform = transform;
			Camera = PlayerTransform.GetComponentInChildren<Camera>();
			CameraTransform = Camera.transform;
		}
	}

}
