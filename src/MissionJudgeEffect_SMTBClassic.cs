/*
 * Shows the judge markers for a three-team match. SetTeam lays out the team sprites for the teams
 * in play: three spread at x -380, 0 and 380, or two at ±250 with the unused one moved far off
 * screen. TeamJudge runs on EventHub's OnRecvTeamJudge and makes each flagged team's sprite
 * opaque. Hide clears all three a second later, and Start calls it once so the markers begin
 * hidden.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MissionJudgeEffect_SMTBClassic : MonoBehaviour 
{
	public UISprite m_TeamA;
	public UISprite m_TeamB;
	public UISprite m_TeamC;

	void Start()
	{
		Hide();
		EventHub.Inst.OnRecvTeamJudge += TeamJudge;
	}

	void OnDestroy()
	{
		EventHub.Inst.OnRecvTeamJudge -= TeamJudge;
	}

	public void SetTeam(List<TEAM> list)
	{
		// Any list with three entries takes the three-wide layout. A shorter list is read only by
		// whether it holds TEAM_A and TEAM_B.
		if(list.Count == 3)
		{
			m_TeamA.transform.localPosition = new Vector3(-380.0f, -190.0f, 0.0f);
			m_TeamB.transform.localPosition = new Vector3(0.0f, -190.0f, 0.0f);
			m_TeamC.transform.localPosition = new Vector3(380.0f, -190.0f, 0.0f);
		}
		else if(list.Contains(TEAM.TEAM_A) == true)
		{
			//TeamA에 포함되는데 TeamB도 포함되는거
			if(list.Contains(TEAM.TEAM_B) == true)
			{
				m_TeamA.transform.localPosition = new Vector3(-250.0f, -190.0f, 0.0f);
				m_TeamB.transform.localPosition = new Vector3(250.0f, -190.0f, 0.0f);
				m_TeamC.transform.localPosition = new Vector3(500000.0f, 5000000.0f, 0.0f);
			}
			//TeamA에 포함되는데 TeamC도 포함되는거
			else
			{
				m_TeamA.transform.localPosition = new Vector3(-250.0f, -190.0f, 0.0f);
				m_TeamC.transform.localPosition = new Vector3(250.0f, -190.0f, 0.0f);
				m_TeamB.transform.localPosition = new Vector3(500000.0f, 5000000.0f, 0.0f);
			}
		}
		//TeamA는 없는데 TeamB가 TeamC가 있는거
		else
		{
			m_TeamB.transform.localPosition = new Vector3(-250.0f, -190.0f, 0.0f);
			m_TeamC.transform.localPosition = new Vector3(250.0f, -190.0f, 0.0f);
			m_TeamA.transform.localPosition = new Vector3(500000.0f, 5000000.0f, 0.0f);
		}
	}
	
	public void TeamJudge(bool _teamA, bool _teamB, bool _teamC)
	{
		if(_teamA == true)
		{
			m_TeamA.alpha = 1.0f;
		}
		
		if(_teamB == true)
		{
			m_TeamB.alpha = 1.0f;	
		}
		
		if(_teamC == true)
		{
			m_TeamC.alpha = 1.0f;		
		}

		// Each call schedules its own Hide one second later.
		Invoke("Hide", 1.0f);
	}
	
	void Hide()
	{
		m_TeamA.alpha = 0.0f;
		m_TeamB.alpha = 0.0f;
		m_TeamC.alpha = 0.0f;
	}
}
