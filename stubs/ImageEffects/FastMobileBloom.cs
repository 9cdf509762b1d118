// Stand-in for the FastMobileBloom image effect: its settings are kept, nothing is drawn.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class FastMobileBloom : MonoBehaviour
    {
        public float threshold;
        public float intensity;
        public float blurSize;
        public int blurIterations;
        public Shader fastBloomShader;
    }
}
