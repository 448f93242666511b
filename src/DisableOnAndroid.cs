/*
 * Hides this GameObject at Start when ForceDisable is set or the app runs on Android; because
 * GlobalDisable is static, one instance setting it hides every instance.
 */
using UnityEngine;

public class DisableOnAndroid : MonoBehaviour {

	public bool ForceDisable;

	public static bool GlobalDisable = false;

	void Awake()
	{
		if (ForceDisable || Application.platform == RuntimePlatform.Android)
			GlobalDisable = true;
		
	}

	// Use this for initialization
	void Start () {
		if(GlobalDisable)
			gameObject.SetActive(false);
	}
}
