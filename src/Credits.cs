/*
 * Scrolls the credits transform upward at CreditsSpeed units per second and loads the Menu scene
 * once more than sendToMenu seconds have passed.
 */
using UnityEngine;

public class Credits : MonoBehaviour
{
    [Header("Credits - Settings")]
    public Transform transformCredits;
    public float CreditsSpeed = 0.25f;
    public float sendToMenu = 40.0f;

    private float timer;

    void UpdateCreditsPosition()
    {
        Vector3 pos = transformCredits.position;
        // Multiplying by deltaTime ties the speed to seconds rather than frames: with the
        // defaults, the text rises 0.25 × 40 = 10 units before the scene change.
        pos.y += CreditsSpeed * Time.deltaTime;
        transformCredits.position = pos;
    } 


    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        UpdateCreditsPosition();

        if (timer > sendToMenu)
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("Menu");
        }
    }
}
