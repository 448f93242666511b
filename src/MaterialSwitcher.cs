/*
 * Cycles the renderer through Materials, showing each one for MaterialDuration seconds and
 * wrapping back to the first.
 */
using UnityEngine;

public class MaterialSwitcher : MonoBehaviour {

    public Material[] Materials;
    public float MaterialDuration;

    private Renderer myRenderer;

    private float timer;
    private int currentMaterial;
    


    // Use this for initialization
    void Start () {
        myRenderer = GetComponent<Renderer>();
    }
	
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;

        // Looping catches up after a long frame; with a duration of 0.5 and a 1.2-second frame it
        // steps two materials and keeps 0.2 seconds.
        while (timer >= MaterialDuration)
        {
            timer -= MaterialDuration;

            if (++currentMaterial >= Materials.Length)
                currentMaterial = 0;
        }

        myRenderer.material = Materials[currentMaterial];
    }
}
