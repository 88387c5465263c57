using UnityEngine;

/// <summary>
/// Base of the game's self-made singletons (BundleLoader, BinaryDataReader, WaitingRoomState, ...).
/// Inst gives the component already in the scene, or on first use makes a GameObject named after
/// the type with the component on it, kept across scene loads. When that object is destroyed
/// (a WaitCall removes itself once it has fired), the next Inst makes a new one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T m_Inst;

	public static T Inst
	{
		get
		{
			if (m_Inst == null)
			{
				m_Inst = (T)FindObjectOfType(typeof(T));
				if (m_Inst == null)
				{
					GameObject go = new GameObject(typeof(T).Name);
					m_Inst = go.AddComponent<T>();
					DontDestroyOnLoad(go);
				}
			}
			return m_Inst;
		}
	}
}
