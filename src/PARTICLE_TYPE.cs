/// <summary>
/// Particle effect. The emotion sheet's enumParticle column holds the number, and the particle
/// table is keyed by the name.
/// </summary>
public enum PARTICLE_TYPE
{
    SuccessLove = 0,
}
