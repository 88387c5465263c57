/*
 * Shows a score with digit sprites, with m_ScoreNum[0] as the units digit and a separator sprite
 * after every third digit; unused sprites are deactivated.
 */
using UnityEngine;

public class Result_Player_Score : MonoBehaviour {

	public UISprite[]			m_ScoreNum;
	public UISprite[]			m_Comma;

	private void Awake() {
		Init();
	}

	private void Init() {
		for( int i = 0; i < m_ScoreNum.Length; ++i ) {
			m_ScoreNum[i].spriteName = null;
		}

		for( int i = 0; i < m_Comma.Length; ++i ) {
			m_Comma[i].spriteName = null;
		}
	}

	/// <summary>
	/// Example: 1234567 writes 7, 6, 5, separator 0, then 4, 3, 2, separator 1, then 1, ending with
	/// seven digits and two separators. A score of 0 still shows one zero; a score longer than the
	/// array logs an error and is cut off.
	/// </summary>
	public void SetScore( uint _score ) {
		int totalSpriteCount = 0;
		int commaIndex = 0;

		while( true ) {
			if( m_ScoreNum.Length - 1 < totalSpriteCount ) {
				Debug.LogError( "Score Length Over!! - m_ScoreNum.Length : " + m_ScoreNum.Length + ", Score : " + _score.ToString() );
				break;
			}

			NGUITools.SetActive( m_ScoreNum[totalSpriteCount].gameObject, true );
			SetScoreNum( m_ScoreNum[totalSpriteCount], _score%10 );
			_score /= 10;
			++totalSpriteCount;

			if( _score == 0 )
				break;

			if( totalSpriteCount%3 == 0 ) {
				NGUITools.SetActive( m_Comma[commaIndex].gameObject, true );
				m_Comma[commaIndex].spriteName = "result_score_total_k";
				++commaIndex;
			}
		}
		
		for( int i = totalSpriteCount; i < m_ScoreNum.Length; ++i ) {
			NGUITools.SetActive( m_ScoreNum[i].gameObject, false );
		}
		
		for( int i = commaIndex; i < m_Comma.Length; ++i ) {
			NGUITools.SetActive( m_Comma[i].gameObject, false );
		}
	}

	private void SetScoreNum( UISprite _sprite, uint _num ) {
		_sprite.spriteName = ResourcesFileDefine.Ingame_Result.GetScoreNumString(_num);
	}
}
