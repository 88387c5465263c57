// Stand-in for NGUI: plays the atlas sprites whose names start with a prefix on the sprite beside it, frame by frame; written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] int mFPS = 30;
	[SerializeField] string mPrefix = "";
	[SerializeField] bool mLoop = true;

	UISprite mSprite;
	readonly List<string> mSpriteNames = new List<string>();
	int mIndex;
	float mDelta;
	bool mActive = true;

	public int framesPerSecond
	{
		get { return mFPS; }
		set { mFPS = value; }
	}

	/// <summary>Sprites whose names start with it are the frames.</summary>
	public string namePrefix
	{
		get { return mPrefix; }
		set
		{
			if (mPrefix == value) return;
			mPrefix = value ?? "";
			RebuildSpriteList();
		}
	}

	public int frames { get { if (mSprite == null) RebuildSpriteList(); return mSpriteNames.Count; } }

	void Start()
	{
		RebuildSpriteList();
	}

	void Update()
	{
		if (!mActive || mSpriteNames.Count < 2 || mFPS <= 0) return;
		mDelta += Time.deltaTime;
		float rate = 1f / mFPS;
		while (mDelta >= rate)
		{
			mDelta -= rate;
			if (++mIndex >= mSpriteNames.Count)
			{
				mIndex = 0;
				if (!mLoop) { mActive = false; break; }
			}
		}
		mSprite.spriteName = mSpriteNames[mIndex];
	}

	/// <summary>Finds the frames: the atlas's sprites with the prefix, in name order.</summary>
	void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite == null || mSprite.atlas == null) return;
		List<UIAtlas.SpriteData> sprites = mSprite.atlas.spriteList;
		for (int i = 0; i < sprites.Count; ++i)
			if (sprites[i] != null && sprites[i].name != null && (string.IsNullOrEmpty(mPrefix) || sprites[i].name.StartsWith(mPrefix)))
				mSpriteNames.Add(sprites[i].name);
		mSpriteNames.Sort(string.CompareOrdinal);
		mIndex = 0;
	}

	public void Play()
	{
		mActive = true;
	}

	public void Pause()
	{
		mActive = false;
	}
}
