// Stand-in for NGUI: tweens the object's local rotation between two sets of Euler angles; written from the callers in src/.

using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		Vector3 e = from * (1f - factor) + to * factor;
		value = Quaternion.Euler(e.x, e.y, e.z);
	}
}
