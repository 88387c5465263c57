using UnityEngine;

/// <summary>
/// Spring position animation -- moves the object to the specified location over time.
/// </summary>

public class MusicSpring : SpringPanel
{
	/// <summary>
	/// A target with y below 0 is moved to y 3 before the base spring step, so the panel never
	/// settles above its top.
	/// </summary>
	protected override void AdvanceTowardsPosition ()
	{
		// y가 0보다 작을땐 
		if( target.y < 0 )
		{
			target = new Vector3(target.x, 3, target.z);
		}

		base.AdvanceTowardsPosition();
	}
}
