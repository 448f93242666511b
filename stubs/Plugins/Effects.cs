// Stand-ins for renderer effects (not rebuilt: nothing is drawn): the light shafts, the vignette
// image effect and the fire effect, holding the values the game's scripts set and read.
using UnityEngine;

public class LightShafts : MonoBehaviour
{
    public Camera[] m_Cameras;
}

public class Fire : MonoBehaviour
{
    public float m_Brightness;
}

namespace UnityStandardAssets.ImageEffects
{
    public class VignetteAndChromaticAberration : MonoBehaviour
    {
        public float intensity;
    }
}
