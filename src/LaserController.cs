/*
 * Holds a particle system and a scale factor defaulting to 1.
 */
using UnityEngine;

public class LaserController : MonoBehaviour
{
    public ParticleSystem particle;
    public float scaleParam = 1f;
}
