/*
 * Snapshots a transform's local position, rotation and scale, plus its parent's name, so that Init
 * can later restore all three and Init_NotScale can restore all but scale.
 */
using UnityEngine;

public class NewBoneInfo
{
	public NewBoneInfo(Transform obj)
	{
		transform = obj;
		// The transform must have a parent; passing a root transform throws here.
		parentName = obj.parent.name;

		position = obj.localPosition;
		rotation = obj.localRotation;
		scale = obj.localScale;
	}

	public Transform transform { get; set; }
	public string parentName { get; set; }
	public Vector3 position { get; set; }
	public Quaternion rotation { get; set; }
	public Vector3 scale { get; set; }

	public void Init()
	{
		transform.localPosition = position;
		transform.localRotation = rotation;
		transform.localScale = scale;
	}

	public void Init_NotScale()
	{
		transform.localPosition = position;
		transform.localRotation = rotation;
	}
}
