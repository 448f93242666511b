/*
 * Once LaunchNose is called, shows this object and pins the player to where they stood. In each
 * frame where the object is inside the camera frustum and a ray from it reaches the Player-tagged
 * object, it advances along +z with a sine/cosine wobble and fades as the z gap to the camera
 * shrinks. When that gap drops below LenghtScreamer, it fires the screamer, forces the player to
 * walk, switches the background music off and destroys itself.
 */
using UnityEngine;

public class NoseTrick : MonoBehaviour
{
    #region Inspector
    [Header("NoseTrick - Settings")]
    public float NoseHorizontalAmplitude;
    public float NoseHorizontalFrequence;
    public float NoseVerticalAmplitude;
    public float NoseVerticalFrequence;
    public float NoseSpeed = 1.0f;
    public float LenghtScreamer = 0.5f;
    #endregion

    #region Private var
    MeshRenderer myRenderer;
    Material myMaterial;
    Material myTrailMaterial;
    PlayerInstance myInstance;
    Collider clownCollider;
    public LayerMask LayerRaycastDetection;
    Vector3 NoseInitialPos;
    Vector3 cachePosNathan;
    bool IsLooking = false;
    bool nathanDetected = false;
    bool isLookedAt = true;
    /// <summary>
    /// Only advances in frames where the object moves, so the path pauses while it is not seen.
    /// </summary>
    float timerMove;
    #endregion

    #region Private methods
    void OnNathanHit()
    {
        ClownFearSystem.Instance.InitScreamer();
        ClownFearSystem.Instance.ForcePlayerWalk(100);
        BGMManager.Instance.SetOFFDelayed(0.5f);
        Destroy(gameObject);

    }

    private void UpdateMove()
    {
        Transform cameraT = PlayerInstance.CameraTransform;
        timerMove += Time.deltaTime;

        Vector3 NewPos = NoseInitialPos;
        NewPos.z += timerMove * NoseSpeed;
        float DecaleVertical = timerMove * NoseVerticalFrequence;
        float DecaleHorizontal = timerMove * NoseHorizontalFrequence;
        NewPos.y += Mathf.Sin(DecaleVertical) * NoseVerticalAmplitude;
        NewPos.x += Mathf.Cos(DecaleHorizontal) * NoseHorizontalAmplitude;
        transform.position = NewPos;

        Color c = myMaterial.color;
        // Alpha is a third of the z gap to the camera: a gap of 1.5 gives 0.5.
        c.a = (cameraT.position.z-NewPos.z)/3;
        myMaterial.color = c;
        myTrailMaterial.color = c;


        if (cameraT.position.z - NewPos.z < LenghtScreamer)
        {
            OnNathanHit();
        }
    }

    #endregion

    #region Public methods
    public bool IsClownVisible()
    {
        Plane[] planes = GeometryUtility.CalculateFrustumPlanes(PlayerInstance.Camera);
        if (GeometryUtility.TestPlanesAABB(planes, clownCollider.bounds))
        {
            Vector3 origin = transform.position;
            Vector3 direction = (PlayerInstance.CameraTransform.position - origin);
            Ray ray = new Ray(origin, direction);
            Debug.DrawRay(origin, direction, Color.red);
            RaycastHit hit = new RaycastHit();
            // Triggers are ignored; if the ray hits nothing, IsLooking keeps its previous value.
            if (Physics.Raycast(ray, out hit, Mathf.Infinity, LayerRaycastDetection, QueryTriggerInteraction.Ignore))
            {
                if (hit.transform.tag == "Player")
                {
                    IsLooking = true;
                }
                else
                {
                    IsLooking = false;
                }
            }
        }
        else {
            IsLooking = false;
        }
        // Visibility is reported through IsLooking; Update ignores this return value.
        return false;
    }

    public void LaunchNose() {
        cachePosNathan = PlayerInstance.PlayerTransform.position;
        nathanDetected = true;
    }

    void StunNathan() {
        // Writes the cached position back whenever the player has moved, so they stay in place
        // once the nose is launched.
        if (PlayerInstance.PlayerTransform.position != cachePosNathan)
        {
            PlayerInstance.PlayerTransform.position = cachePosNathan;
        }
    }
    #endregion

    #region Monobehaviour methods
    void Start()
    {
        NoseInitialPos = transform.position;
        // These collider bounds feed the frustum test in IsClownVisible.
        clownCollider = GetComponent<Collider>();
        myMaterial = GetComponent<MeshRenderer>().material;
        myTrailMaterial = GetComponent<TrailRenderer>().material;
        myRenderer = GetComponent<MeshRenderer>();
        myRenderer.enabled = false;

    }

    void Update ()
    {
        if (nathanDetected) { 
            myRenderer.enabled = true;
            IsClownVisible();
            if (IsLooking)
            {
                UpdateMove();
            }
            StunNathan();
        }
    }
    #endregion
}
