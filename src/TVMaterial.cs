/*
 * Animates a per-object copy of a TV material. It cycles through textures every textureDuration,
 * picks a random offset every positionDuration, and drives _SecondaryTexIntensity from a sum of
 * sine waves. The same noise also switches LightmapController's blinking state.
 */
using UnityEngine;

public class TVMaterial : MonoBehaviour {

    public Material material;
    public Texture2D[] textures;

    public float textureDuration;
    public float positionDuration;
    public float randomPositionIntensity;
    public float flickSpeed = 1;
    public int octaves = 8;

    public LIController LightmapController;

    private float timer = 0;
    private int currentTexture = 0;
    private float timerPosition = 0;
    private Vector4 positionVector = new Vector4();

    // Use this for initialization
    void Start () 
    {
        // Copying the material keeps these per-frame changes from reaching other renderers that
        // share the original.
        material = new Material(material);

        GetComponent<MeshRenderer>().material = material;
    }
	
	// Update is called once per frame
	void Update () 
    {
        timer += Time.deltaTime;
        // A loop rather than an if, so long frames skip several textures: with a duration of 0.1
        // and a delta of 0.25, two textures advance and 0.05 carries over. textureDuration must be
        // above zero.
        while (timer >= textureDuration)
        {
            timer -= textureDuration;
            currentTexture++;

            if (currentTexture >= textures.Length)
                currentTexture = 0;
        }

        timerPosition += Time.deltaTime;
        if (timerPosition >= positionDuration)
        {
            timerPosition = 0;

            // Each axis gets a uniform offset between minus and plus randomPositionIntensity.
            positionVector.x = (Random.Range(0.0f, 2.0f) -1) * randomPositionIntensity;
            positionVector.y = (Random.Range(0.0f, 2.0f) -1) * randomPositionIntensity;
        }

        float noise = 0;
        float time = Time.time;
        float amplitude = 0.5f;
        float speed = flickSpeed;

        // Each octave runs 1.9 times faster at half the amplitude (0.5, 0.25, and so on), so the
        // sum stays between -1 and 1.
        for (int octave = 0; octave < octaves; octave++)
        {
            noise += Mathf.Sin(time * speed) * amplitude;
            speed *= 1.9f;
            amplitude *= 0.50f;
        }

        // Maps the sum to the range 0 to 1; blinking is on whenever the raw sum is zero or below.
        noise = (noise + 1) / 2;

        LightmapController.SetBlinkingState(noise <= 0.5f);

        material.SetTexture("_MainTex", textures[currentTexture]);
        material.SetFloat("_Timer", Time.time);
        material.SetVector("_RandomOffset", positionVector);
        material.SetFloat("_SecondaryTexIntensity", noise);
	}
}
