/*
 * Lights badge sprites, taken in order from this object's children, for the flags set in a result
 * flag array.
 */
using UnityEngine;


public class Result_UserBadge : MonoBehaviour {
	private UISprite[]			m_Badge;
	
	private void Awake() {
		Transform trans = transform;
		m_Badge = new UISprite[trans.childCount];
		
		for( int i = 0; i < m_Badge.Length; ++i ) {
			m_Badge[i] = trans.GetChild(i).GetComponent<UISprite>();
			m_Badge[i].alpha = 0f;
		}
	}
	
	/// <summary>
	/// Only turns badges on, so badges lit by earlier calls stay lit. Flags 3 and 6 share badge 2,
	/// and flag indices up to 12 are read.
	/// </summary>
	public void SetInfo( bool[] info ) {
		if (info[4]) {
			m_Badge[0].alpha = 1f;
		}			
		if (info[5]) {
			m_Badge[1].alpha = 1f;
		}
		
		if (info[6] || info[3]) {
			m_Badge[2].alpha = 1f;
		}
		
		if (info[7]){
			m_Badge[3].alpha = 1f;
		}
		
		if (info[9]){
			m_Badge[4].alpha = 1f;
		}
		
		if (info[10]){
			m_Badge[5].alpha = 1f;
		}
		
		if (info[11]){
			m_Badge[6].alpha = 1f;
		}
		
		if (info[12]){
			m_Badge[7].alpha = 1f;
		}

	}

}
