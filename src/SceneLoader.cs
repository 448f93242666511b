/*
 * Loads a scene when a number key from 0 to 9 is pressed, checking the keys every frame.
 */
using UnityEngine;

public class SceneLoader : MonoBehaviour {
    void LoadLevel(int _level)
    {
        // Application.LoadLevel takes a build-settings index, so each key relies on a scene
        // existing at that index.
        Application.LoadLevel(_level);
    }

    void UpdateLoader()
    {
        // Each key is tested separately, so if several keys go down in one frame, each calls
        // LoadLevel in ascending order.
        if (Input.GetKeyDown(KeyCode.Alpha0))
        {
            LoadLevel(0);
        }
        if (Input.GetKeyDown(KeyCode.Alpha1))
        {
            LoadLevel(1);
        }
        if (Input.GetKeyDown(KeyCode.Alpha2))
        {
            LoadLevel(2);
        }
        if (Input.GetKeyDown(KeyCode.Alpha3))
        {
            LoadLevel(3);
        }
        if (Input.GetKeyDown(KeyCode.Alpha4))
        {
            LoadLevel(4);
        }
        if (Input.GetKeyDown(KeyCode.Alpha5))
        {
            LoadLevel(5);
        }
        if (Input.GetKeyDown(KeyCode.Alpha6))
        {
            LoadLevel(6);
        }
        if (Input.GetKeyDown(KeyCode.Alpha7))
        {
            LoadLevel(7);
        }
        if (Input.GetKeyDown(KeyCode.Alpha8))
        {
            LoadLevel(8);
        }
        if (Input.GetKeyDown(KeyCode.Alpha9))
        {
            LoadLevel(9);
        }
    }

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        UpdateLoader();
	}
}
