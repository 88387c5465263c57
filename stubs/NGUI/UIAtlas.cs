// Stand-in for NGUI: a sprite atlas, a list of named sprite rectangles; written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	/// <summary>One sprite of the atlas: its name and size in pixels.</summary>
	[System.Serializable]
	public class SpriteData
	{
		public string name;
		public int width;
		public int height;
	}

	[SerializeField] List<SpriteData> mSprites = new List<SpriteData>();

	public List<SpriteData> spriteList { get { return mSprites; } }

	public SpriteData GetSprite(string spriteName)
	{
		if (string.IsNullOrEmpty(spriteName)) return null;
		for (int i = 0; i < mSprites.Count; ++i)
			if (mSprites[i] != null && mSprites[i].name == spriteName) return mSprites[i];
		return null;
	}
}
