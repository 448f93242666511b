using UnityEngine;

/* Classe devant être accroché à une Camera
 * La classe sert de camera à la souris
 */
public class MouseCamera : MonoBehaviour
{
    public float Sensibility = 1f;

    private float rX;
    private float rY;

    private Transform myTransform;

    // Use this for initialization
    void Start()
    {
        // Turns itself off when a headset is present, so the head tracking drives the camera
        // instead.
        enabled = !OVRPlugin.hmdPresent;

        myTransform = GetComponent<Transform>();


        Cursor.visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        rX += Input.GetAxis("Mouse X") * Sensibility;
        rY += Input.GetAxis("Mouse Y") * Sensibility;

        // Angles wrap to 0-360 so they never grow without bound.
        rX = Mathf.Repeat(rX, 360f);
        rY = Mathf.Repeat(rY, 360f);

        // Pitch is negated so moving the mouse up looks up; pitch is not clamped.
        myTransform.rotation = Quaternion.Euler(-rY, rX, 0f);
    }
}
