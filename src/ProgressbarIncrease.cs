/*
 * Animates an experience bar on click: AddExp is added over 20 steps of 0.05 seconds, and the bar
 * crosses level boundaries read from BinaryDataReader.GetExp(level) and GetExp(level + 1). Awake
 * starts the level at 1 and experience at 0, and both live only in this component.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Progress bar label updater.
/// </summary>
/// 
public class ProgressbarIncrease : MonoBehaviour
{
	public UnityEngine.AudioSource Audio;

	UIProgressBar m_ExpProgressBar = null;
	UILabel m_ExpLabel = null;
	UILabel m_LevelLabel = null;
	BoxCollider m_BoxCollider = null;

	int m_Level;
	int m_Exp;

	public int AddExp = 100;

	void Awake()
	{
		m_Exp = 0;
		m_Level = 1;

		m_ExpProgressBar = GetComponent<UIProgressBar>();;
		m_ExpLabel = transform.Find("exp").GetComponent<UILabel>();
		m_LevelLabel = transform.Find("level").GetComponent<UILabel>();
		m_BoxCollider = GetComponent<BoxCollider>();

		//내레벨
		int preLevelExp = BinaryDataReader.GetExp( m_Level );
		//다음레벨
		int nextLevelExp = BinaryDataReader.GetExp( m_Level + 1 );

		// The fraction of the way from this level's threshold to the next level's threshold.
		float progress = (float)(m_Exp - preLevelExp) / (float)(nextLevelExp - preLevelExp);

		m_ExpProgressBar.value = progress;
		m_ExpLabel.text = string.Format("{0}/{1}", m_Exp.ToString("#,##0"), (nextLevelExp - preLevelExp).ToString("#,##0"));
		m_LevelLabel.text = m_Level.ToString();
	}

	void OnClick()
	{
		// 사운드 추가
		Audio.Play();

		// The collider stays off until the coroutine ends, so clicks during the animation do not
		// start a second one.
		m_BoxCollider.enabled = false;
		StartCoroutine( iProgressExpbar(AddExp));
	}

	IEnumerator iProgressExpbar( int _addExp )
	{
		//증가하는 경험치
		int addExp = _addExp;

		//내레벨 경험치
		int preMaxExp = BinaryDataReader.GetExp( m_Level );
		//다음레벨 경험치
		int nextMaxExp = BinaryDataReader.GetExp( m_Level + 1 );

		//내경험치
		int currentExp = m_Exp - preMaxExp;
		//경험치바
		int currentMaxExp = nextMaxExp - preMaxExp;

		//초기화
		m_ExpProgressBar.value = (float)currentExp / (float)currentMaxExp;

		// This is integer division and the remainder is added after the loop: 105 gives 5 per step
		// with 5 left over, and any amount below 20 adds 0 per step.
		int addPerExp = addExp / 20;
		for( int count = 20; count > 0; --count )
		{
			yield return new WaitForSeconds(0.05f);
			currentExp += addPerExp;
			addExp -= addPerExp;

			float value = (float)currentExp / (float)currentMaxExp;

			// When the bar reaches the top, the level rises and the bar's range is read again for
			// the new level.
			if( value >= 1.0f )
			{
				--value;
				
				currentExp = 0;
				
				++m_Level;
				m_LevelLabel.text = m_Level.ToString();
				
				preMaxExp = BinaryDataReader.GetExp( m_Level );
				nextMaxExp = BinaryDataReader.GetExp( m_Level + 1 );
				
				currentMaxExp = nextMaxExp - preMaxExp;
			}

			m_ExpProgressBar.value = value;
			m_ExpLabel.text = string.Format("{0}/{1}", currentExp.ToString("#,##0"), currentMaxExp.ToString("#,##0"));
		}

		// Applies the remainder from the division above in a single step.
		if( addExp > 0  )
		{
			currentExp += addExp;

			float value = (float)currentExp / (float)currentMaxExp;
			
			if( value >= 1.0f )
			{
				--value;
				
				currentExp -= currentMaxExp;
				++m_Level;
				
				m_LevelLabel.text = m_Level.ToString();
				
				preMaxExp = BinaryDataReader.GetExp( m_Level );
				nextMaxExp = BinaryDataReader.GetExp( m_Level + 1 );
				
				currentMaxExp = nextMaxExp - preMaxExp;
			}
			
			m_ExpProgressBar.value = value;
			m_ExpLabel.text = string.Format("{0}/{1}", currentExp.ToString("#,##0"), currentMaxExp.ToString("#,##0"));
		}

		//증가전경험치 더하기 연산
		m_Exp += _addExp;
		
		// The collider is re-enabled only after m_Exp has taken the full amount.
		m_BoxCollider.enabled = true;
	}
}
