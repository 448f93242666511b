/*
 * Shows a luminosity setting from -LuminosityRange to +LuminosityRange as a row of 2·range+1
 * images that fill or empty gradually. Up and Down step the level, which is static and so kept
 * across scenes, within that range. LoadScene then moves on.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LuminosityController : MonoBehaviour {

    public static int LuminosityLevel = 0;
    public int LuminosityRange = 10;
    public Image[] ImageLevels;
    public int CurrentLevel = 0;

    int totalCount = 0;

    public float FillSpeed = 0.5f;

    public string SceneToLoad = "Menu";


    // Use this for initialization
    void Start () {
        // ImageLevels must hold at least this many images; a range of 10 needs 21.
        totalCount = 2 * LuminosityRange + 1;
    }
	
	// Update is called once per frame
	void Update () {
        for (int i = 0; i < totalCount; ++i)
        {
            float fill = ImageLevels[i].fillAmount;

            // Image i stands for level i − range and fills when it is at or below the current
            // level; with range 10 and level 0, images 0 to 10 fill and 11 to 20 empty.
            if (i - LuminosityRange <= LuminosityLevel)
                fill +=  FillSpeed * Time.deltaTime;
            else
                fill -=  FillSpeed * Time.deltaTime;

            fill = Mathf.Clamp01(fill);

            ImageLevels[i].fillAmount = fill;
        }

        CurrentLevel = LuminosityLevel;
    }

    public void Up()
    {
        LuminosityLevel++;

        if (LuminosityLevel > LuminosityRange)
            LuminosityLevel = LuminosityRange;
    }

    public void Down()
    {
        LuminosityLevel--;

        if (LuminosityLevel < -LuminosityRange)
            LuminosityLevel = -LuminosityRange;
    }

    public void LoadScene()
    {
        SceneManager.LoadSceneAsync(SceneToLoad);
    }
}
