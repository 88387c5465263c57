/*
 * On click, sets every CharInfo object in the scene to a uniform scale of 1.2 when m_Type1 is
 * true, or back to 1 otherwise.
 */
using UnityEngine;

public class CharScale : MonoBehaviour {
	public bool m_Type1 = true;
	
	public void OnClick()
	{
		if(m_Type1)
		{
			CharInfo[] charInfo = FindObjectsOfType<CharInfo>();
			foreach(CharInfo temp in charInfo)
			{
				temp.transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
			}
		}
		else
		{
			CharInfo[] charInfo = FindObjectsOfType<CharInfo>();
			foreach(CharInfo temp in charInfo)
			{
				temp.transform.localScale = new Vector3(1f, 1f, 1f);
			}
		}
	}
}
