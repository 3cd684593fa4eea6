using UnityEngine;

/// <summary>
/// Emits particles on demand from its particle system, drawn with the material it is given.
/// </summary>
public class ParticlesPlayer : MonoBehaviour
{
    public ParticleSystem particles;
    public Renderer particlesRenderer;

    public void ShowParticles(int count) {
        particles.Emit(count);
    }

    public void SetParticlesMaterial(Material material) {
        particlesRenderer.material = material;
    }
}
