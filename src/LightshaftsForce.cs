/*
 * Points the LightShafts component on this object at every camera under the player raycaster's
 * transform, and switches the effect off on Android.
 */
using UnityEngine;

public class LightshaftsForce : MonoBehaviour {

    public Transform TransformWithCameras;

    private LightShafts Lightshaft;

    // Use this for initialization
    void Awake() {
        Lightshaft = GetComponent<LightShafts>();

        if (Application.platform == RuntimePlatform.Android)
        { 
            Lightshaft.enabled = false;
        }
    }

    void Start()
    {
        // Overwrites any inspector value with the raycaster's transform, which must exist by
        // Start.
        TransformWithCameras = PlayerRaycaster.Instance.transform;
        Lightshaft.m_Cameras = TransformWithCameras.GetComponentsInChildren<Camera>();
    }


}
