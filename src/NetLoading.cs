using UnityEngine;

/// <summary>
/// The "waiting for the server" overlay (Prefab/NetLoading_UI under UI Root). Each StartLoading
/// counts one pending request; the overlay shows while any is pending.
/// </summary>
public class NetLoading : MonoBehaviour
{
	private static NetLoading m_instance = null;

	/// <summary>
	/// The overlay of the scene, made when first asked for if no NetLoading_UI woke up yet.
	/// </summary>
	public static NetLoading Inst
	{
		get
		{
			if (m_instance == null)
			{
				GameObject obj = GameObject.Find("NetLoading_UI");
				if (obj == null)
					obj = new GameObject("NetLoading_UI");
				m_instance = obj.GetComponent<NetLoading>();
				if (m_instance == null)
					m_instance = obj.AddComponent<NetLoading>();
			}
			return m_instance;
		}
	}

	public static bool m_isNowLoading = false;

	private int m_Count = 0;

	public int Count { get { return m_Count; } }

	void Awake()
	{
		m_instance = this;
	}

	void OnDestroy()
	{
		if (m_instance == this)
		{
			m_instance = null;
			m_isNowLoading = false;
		}
	}

	public int GetLoadingCount()
	{
		return m_Count;
	}

	public void StartLoading()
	{
		++m_Count;
		Refresh();
	}

	/// <summary>
	/// One pending request has its answer.
	/// </summary>
	public void EndLoading()
	{
		if (m_Count > 0)
			--m_Count;
		Refresh();
	}

	/// <summary>
	/// Ends the waiting at once: every pending request, or with false only one.
	/// </summary>
	public void EndLoadingImmediately(bool _isAll = true)
	{
		if (_isAll)
			m_Count = 0;
		else if (m_Count > 0)
			--m_Count;
		Refresh();
	}

	/// <summary>
	/// A new scene starts with nothing pending.
	/// </summary>
	public void InitLoading()
	{
		m_Count = 0;
		Refresh();
	}

	private void Refresh()
	{
		m_isNowLoading = m_Count > 0;
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).gameObject.SetActive(m_isNowLoading);
	}
}
