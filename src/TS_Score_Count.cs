/*
 * Writes two teams' player counts and scores into labels, and shows the trophy over the winning
 * side's position or hides it.
 */
using UnityEngine;

//플레이어 카운트 표시
public class TS_Score_Count : MonoBehaviour 
{
	public UILabel RedCount;
	public UILabel BlueCount;
	public UILabel RedScore;
	public UILabel BlueScore;
	public GameObject Trophy;
			
	Transform TrophyTR;
	
	Vector3 TeamPos_A=new Vector3(-260, 296, 0);
	Vector3 TeamPos_B=new Vector3(260, 296, 0);
	void Awake()
	{
		TrophyTR = Trophy.transform;
		NGUITools.SetActive(Trophy, false);
	}
	public void SetCount( int _teamACount, int _teamBCount, int _teamAScore, int _teamBScore, TEAM _WinnerTeam)
	{
		RedCount.text = _teamACount.ToString();
		BlueCount.text = _teamBCount.ToString();
		// The "#,##0" format groups thousands and always shows at least one digit. For example,
		// 1234567 gives "1,234,567" with a comma separator, and 0 gives "0".
		RedScore.text = string.Format("{0:#,##0}",_teamAScore);
		BlueScore.text = string.Format("{0:#,##0}",_teamBScore);
		
		
		switch(_WinnerTeam) 
		{
			case TEAM.TEAM_A: 
				NGUITools.SetActive(Trophy, true);
				TrophyTR.localPosition = TeamPos_A; 
			break;
			
			case TEAM.TEAM_B: 
				NGUITools.SetActive(Trophy, true);
				TrophyTR.localPosition = TeamPos_B;
			break;
			
			// Any value other than TEAM_A or TEAM_B, such as no winner, hides the trophy.
			default: 
				NGUITools.SetActive(Trophy, false);
			break;
		}
	}
}
