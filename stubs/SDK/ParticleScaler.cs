// Stand-in for the Particle Scaler plugin (ParticleScaler): the engine stand-in keeps a particle system's size only in its transform, so both forms scale transforms.
using UnityEngine;

public static class ParticleScaler
{
    // Scales the system; its child systems follow unless includeChildren is false, in which case they keep their size.
    public static void Scale(ParticleSystem particles, float scale, bool includeChildren)
    {
        if (particles == null || scale == 0f)
            return;

        particles.transform.localScale *= scale;
        if (includeChildren)
            return;

        foreach (ParticleSystem child in particles.GetComponentsInChildren<ParticleSystem>(true))
        {
            if (child != particles && child.transform.parent == particles.transform)
                child.transform.localScale /= scale;
        }
    }

    public static void ScaleByTransform(ParticleSystem particles, float scale, bool includeChildren)
    {
        Scale(particles, scale, includeChildren);
    }
}
