using UnityEngine;

/// <summary>
/// Plays the particle effect of its object (or of a child) on demand.
/// </summary>
public class ParticlesController : MonoBehaviour
{
    public ParticleSystem particles;

    public void Play()
    {
        if (particles == null)
        {
            particles = GetComponentInChildren<ParticleSystem>();
        }

        if (particles != null)
        {
            particles.Play();
        }
    }
}
