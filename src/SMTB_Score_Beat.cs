/*
 * Shows a beat count as four digit sprites, padded with leading zeros. A scale tween replays on
 * every change. SetPlayer picks which sprite set the digits use and resets them to zero.
 * SetBeatCount redraws only when the value actually changes.
 */
using UnityEngine;

public class SMTB_Score_Beat : MonoBehaviour
{
	//=========================================
	// Private UnityEngine.Transform
	//=========================================
	Transform m_TR;

	//=========================================
	// Private.. member
	//=========================================
	int m_NowBeat;

	//=========================================
	// Public member
	//=========================================
	public UISprite[] m_Count;
	public TweenScale m_TweenScale;

	/// <summary>
	/// Selects the sprite set that GetSMTB_BeatScoreString returns. It is set by SetPlayer and used
	/// for every digit drawn later.
	/// </summary>
	bool m_isPlayer;

	void Awake()
	{
		m_TR = transform;
	}

	/// <summary>
	/// The display is redrawn only when the count differs from the stored one. Because m_NowBeat
	/// starts at 0, a first call with 0 neither redraws nor plays the tween.
	/// </summary>
	public void SetBeatCount(int _count)
	{
		if(m_NowBeat != _count)
			ChangeBeat(_count);
	}

	/// <summary>
	/// Stores the side and shows 0000 in that side's sprites. m_NowBeat is left untouched, so a
	/// later call with the previously stored count will not redraw.
	/// </summary>
	public void SetPlayer(bool _isPlayer)
	{
		m_isPlayer = _isPlayer;
		m_Count[0].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString(0, _isPlayer);
		m_Count[1].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString(0, _isPlayer);
		m_Count[2].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString(0, _isPlayer);
		m_Count[3].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString(0, _isPlayer);
	}

	void ChangeBeat(int _count)
	{
		m_NowBeat = _count;

		// Restarts the tween from its beginning, so each change pops even if the last one is still
		// playing.
		m_TweenScale.ResetToBeginning();
		m_TweenScale.PlayForward();

		// Splits the count into thousands, hundreds, tens and units, filling the unused leading
		// slots with 0. For example, 1234 gives 1,2,3,4, 305 gives 0,3,0,5, and 57 gives 0,0,5,7.
		if(_count >= 1000)
		{
			m_Count[0].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString(_count/1000, m_isPlayer);
			m_Count[1].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString((_count%1000)/100, m_isPlayer);
			m_Count[2].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString((_count%100)/10, m_isPlayer);
			m_Count[3].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString(_count%10, m_isPlayer);
		}
		else if(_count >= 100)
		{
			m_Count[0].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString(0, m_isPlayer);
			m_Count[1].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString(_count/100, m_isPlayer);
			m_Count[2].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString((_count%100)/10, m_isPlayer);
			m_Count[3].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString(_count%10, m_isPlayer);
		}
		else if(_count >= 10)
		{
			m_Count[0].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString(0, m_isPlayer);
			m_Count[1].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString(0, m_isPlayer);
			m_Count[2].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString(_count/10, m_isPlayer);
			m_Count[3].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString(_count%10, m_isPlayer);
		}
		else
		{
			m_Count[0].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString(0, m_isPlayer);
			m_Count[1].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString(0, m_isPlayer);
			m_Count[2].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString(0, m_isPlayer);
			m_Count[3].spriteName = ResourcesFileDefine.Ingame_SMTB.GetSMTB_BeatScoreString(_count, m_isPlayer);
		}
	}
}
