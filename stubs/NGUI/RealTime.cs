// Stand-in for NGUI: time that ignores Time.timeScale; written from the callers in src/.

using UnityEngine;

public static class RealTime
{
	/// <summary>Seconds of the last frame, unscaled.</summary>
	public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}
