using UnityEngine;
using UnityEngine.SceneManagement;

// This script manages the first scene before loading the game

public class GameLauncher : MonoBehaviour {
    public string PCScene = "Luminosity";
    public string VRScene = "Menu";

    void Start () {
        // Checked once at launch; plugging in a headset later does not change the loaded scene.
        if (OVRPlugin.hmdPresent) {
            SceneManager.LoadScene(VRScene);
        } else
        {
            SceneManager.LoadScene(PCScene);
        }
    }
}
