// Stand-in for NGUI's inventory example: a scene's list of item templates; written from the callers in src/.

using System.Collections.Generic;
using UnityEngine;

public class InvDatabase : MonoBehaviour
{
	static readonly List<InvDatabase> mList = new List<InvDatabase>();

	public List<InvBaseItem> items = new List<InvBaseItem>();

	/// <summary>The enabled databases.</summary>
	public static InvDatabase[] list { get { return mList.ToArray(); } }

	void OnEnable() { mList.Add(this); }

	void OnDisable() { mList.Remove(this); }

	/// <summary>The template with the id in any enabled database, or null.</summary>
	public static InvBaseItem FindByID(int id)
	{
		for (int d = 0; d < mList.Count; ++d)
		{
			List<InvBaseItem> items = mList[d].items;
			for (int i = 0; i < items.Count; ++i)
				if (items[i] != null && items[i].id16 == id) return items[i];
		}
		return null;
	}
}
