/*
 * Shared base for the note parts. It caches the transform and box collider on Awake and provides
 * overridable depth, position and show/hide helpers, which the head, arrow and judge replace.
 */
using UnityEngine;

public class InGame_KeyNoteBase : MonoBehaviour
{
	public UISprite Sprite;

	public InGame_KeyNote KeyNote;

	protected Transform mTrans;
	protected BoxCollider mBox;

	protected virtual void Awake()
	{
		mTrans = transform;
		// Null when no BoxCollider is attached; the head's touch handling uses it, so that part
		// needs one.
		mBox = GetComponent<BoxCollider>();
	}

	public virtual void SetDepth(int depth)
	{
		Sprite.depth = depth;
	}

	public virtual int GetSpriteWidth()
	{
		return Sprite.width;
	}

	public virtual Vector3 GetPosition()
	{
		return mTrans.localPosition;
	}

	public virtual void EnableGameObject()
	{
		gameObject.SetActive(true);
	}

	public virtual void DisableGameObject()
	{
		gameObject.SetActive(false);
	}
}
