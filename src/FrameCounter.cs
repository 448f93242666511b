/*
 * Shows an averaged frame rate in the Text component on the same GameObject, recomputed whenever
 * the summed frame time reaches RefreshTime seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class FrameCounter : MonoBehaviour {

    public float RefreshTime = 0.5f;

    int frameCounter;
    float timeCounter;
    float lastFramerate;
    
    Text myText;

    // Use this for initialization
    void Start() {
        myText = GetComponent<Text>();
    }

    // Update is called once per frame
    void Update() {
        if (timeCounter < RefreshTime) {
            timeCounter += Time.deltaTime;
            frameCounter++;
        }
        else {
            // For example, 30 frames over 0.5 seconds gives 60; the frame that takes this branch
            // is not counted.
            lastFramerate = frameCounter / timeCounter;
            frameCounter = 0;
            timeCounter = 0.0f;
            myText.text = ((int)lastFramerate).ToString();
        }
    }

}
