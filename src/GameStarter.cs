/*
 * Waits for any key, then fades every image in FadeImages to opaque over FadeDuration seconds, and
 * then starts an asynchronous load of SceneToLoad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameStarter : MonoBehaviour {
    public string SceneToLoad = "Intro";
    public float FadeDuration = 1.0f;
    public Image[] FadeImages; 

    private bool fading = false;
    private bool started = false;
    private float timer = 0.0f;

	// Update is called once per frame
	void Update () {
		if(Input.anyKeyDown && !fading)
        {
            fading = true;
        }

        if(fading)
        {
            timer += Time.deltaTime;

            foreach(Image img in FadeImages)
            {
                // Alpha is the elapsed share of the fade. For example, with FadeDuration 2, after
                // 0.5 s the alpha is 0.25.
                img.color = new Color(img.color.r, img.color.g, img.color.b, Mathf.Clamp(timer / FadeDuration, 0.0f, 1.0f));
            }

            // The fade branch still runs every frame after the fade ends, so started keeps the
            // load from being requested more than once.
            if(timer >= FadeDuration && !started)
            {
                started = true;
                SceneManager.LoadSceneAsync(SceneToLoad);
            }
        }
	}
}
