/*
 * Forwards particle-system scaling, with or without children, to ParticleScaler through extension
 * methods; ParticleScalerOptions holds four flags, each defaulting to true.
 */
using UnityEngine;

public static class ParticleExtensions
{
	public static void Scale(this ParticleSystem particles, float scale, bool includeChildren = true)
	{
		ParticleScaler.Scale(particles, scale, includeChildren);
	}
	public static void ScaleByTransform(this ParticleSystem particles, float scale, bool includeChildren = true)
	{
		ParticleScaler.ScaleByTransform(particles, scale, includeChildren);
	}
}

public class ParticleScalerOptions
{
    public bool shape = true;
    public bool velocity = true;
	public bool clampVelocity = true;
    public bool force = true;
}
