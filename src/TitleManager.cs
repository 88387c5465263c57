/*
 * Singleton lookup over the title table read from BinaryDataReader, either by ID or at random by
 * good or bad style.
 */
using UnityEngine;
using System.Collections.Generic;

public class TitleManager : MonoBehaviour {

	private Dictionary<int, TitleInfo> m_TitleInfo;
	private static TitleManager m_Inst;
	public static TitleManager Inst {
		get {
			return m_Inst;
		}
	}

	private void Start () {
		// Inst is only assigned in Start, so callers that read it earlier get null.
		m_Inst = this;
		m_TitleInfo = BinaryDataReader.TitleList;
	}

	public TitleInfo GetTitleInfo( int id ) {
		if(m_TitleInfo == null) {
			return null;
		}

		if(m_TitleInfo.ContainsKey(id)) {
			return m_TitleInfo[id];
		}
		return null;
	}

	#region 필요없는 함수에요 주의!!!
	public void UpdateTitle() {
		ItemManager.UpdateUserInfo (USERINFO_TYPE.TITLE_INVEN, true);
	}
	#endregion

	public TitleInfo GetRandom( bool _isGood ) {
		// Scans keys upward from a random start in [0, Count) and wraps to 0, so only IDs below
		// Count are candidates; with Count 5 and start 3 it checks 3, 4, 0, 1, 2 in turn.
		int pos = Random.Range (0, m_TitleInfo.Count);

		while(true) {

			if(m_TitleInfo.ContainsKey(pos) && m_TitleInfo[pos].IsGoodTitle == _isGood) {
				return m_TitleInfo[pos];
			}
			pos += 1;
			if(pos >= m_TitleInfo.Count) {
				pos = 0;
			}
		}
	}

	
}
