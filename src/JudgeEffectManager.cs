/*
 * Shows team-battle judgement effects in response to three EventHub events. Crazy counts are
 * compared so the higher team gets win sprites and the lower gets lose sprites, while a tie gives
 * both win sprites; each count is drawn as up to three digit bubbles. The winner banner scales
 * down and fades, and the out banner holds and then fades. A delayed coroutine resets the crazy
 * count through EventHub unless BubbleManager reports a touched keynote.
 */
using System.Collections;
using UnityEngine;

public class JudgeEffectManager : MonoBehaviour
{
	private const string m_red  = "win_red";
	private const string m_blue = "win_blue";
    public JudgeEffect_Bubble_TS Team_A_Judge;
    public JudgeEffect_Bubble_TS Team_A_Hundred;
    public JudgeEffect_Bubble_TS Team_A_Ten;
    public JudgeEffect_Bubble_TS Team_A_Unit;
    public JudgeEffect_Bubble_TS Team_B_Judge;
    public JudgeEffect_Bubble_TS Team_B_Hundred;
    public JudgeEffect_Bubble_TS Team_B_Ten;
    public JudgeEffect_Bubble_TS Team_B_Unit;
    
	public UISprite WinnerSprite;
	public UISprite OutSprite;
	private Transform m_winnerTrans;

    /// <summary>
    /// Offsets for the digit bubbles, all raised 60: one digit is centred, and two or three digits
    /// spread 35 or 70 units to either side. m_zero hides the winner banner by scale.
    /// </summary>
    private Vector3 m_zero = new Vector3(0,0,0);
    private Vector3 m_one = new Vector3(0, 60, 0);
    private Vector3 m_two1 = new Vector3(35, 60, 0);
    private Vector3 m_two2 = new Vector3(-35, 60, 0);
    private Vector3 m_three1 = new Vector3(70, 60, 0);
    private Vector3 m_three2 = new Vector3(0, 60, 0);
    private Vector3 m_three3 = new Vector3(-70, 60, 0);

	private string[] m_winSpriteName =
	{
		"teamsv_win_0",
		"teamsv_win_1",
		"teamsv_win_2",
		"teamsv_win_3",
		"teamsv_win_4",
		"teamsv_win_5",
		"teamsv_win_6",
		"teamsv_win_7",
		"teamsv_win_8",
		"teamsv_win_9"
	};

	private string[] m_loseSpriteName =
	{
		"teamsv_lose_0",
		"teamsv_lose_1",
		"teamsv_lose_2",
		"teamsv_lose_3",
		"teamsv_lose_4",
		"teamsv_lose_5",
		"teamsv_lose_6",
		"teamsv_lose_7",
		"teamsv_lose_8",
		"teamsv_lose_9"
	};

	/// <summary>
	/// The winner banner starts at 1.4 and shrinks by 0.07 per step until it reaches 0.7 or less,
	/// which takes about ten steps.
	/// </summary>
	private Vector3 m_baseScale = new Vector3(1.4f,1.4f,1.4f);
	private Vector3 m_minusScale = new Vector3(0.07f,0.07f,0.07f);

	/// <summary>
	/// Subscribes here, matched by removal in OnDestroy, and hides both banners: the winner banner
	/// by zero scale and the out banner by zero alpha.
	/// </summary>
	void Awake()
	{
        EventHub.Inst.OnTeamCrazy += OnTeamCrazy;
		EventHub.Inst.OnWinnerTeam += WinnerTeam;
		EventHub.Inst.OnOutPlayer += OutPlayer;

		m_winnerTrans = WinnerSprite.transform;
		m_winnerTrans.localScale = m_zero;
		OutSprite.alpha = 0;
	}

	void OnDestroy()
	{
        EventHub.Inst.OnTeamCrazy -= OnTeamCrazy;
		EventHub.Inst.OnWinnerTeam -= WinnerTeam;
		EventHub.Inst.OnOutPlayer -= OutPlayer;
	}

    /// <summary>
    /// Example: A 12 and B 5 shows A with win sprites and B with lose sprites. A team with a zero
    /// count is skipped by SetTeamCrazy, yet the cleanup coroutine starts on every call.
    /// </summary>
    void OnTeamCrazy(int crazyCountTeamA, int crazyCountTeamB)
    {
        if (crazyCountTeamA > crazyCountTeamB)
        {
            SetTeamCrazy(true, crazyCountTeamA, true);
            SetTeamCrazy(false, crazyCountTeamB, false);
        }
        else if (crazyCountTeamB > crazyCountTeamA)
        {
            SetTeamCrazy(false, crazyCountTeamB, true);
            SetTeamCrazy(true, crazyCountTeamA, false);
        }
        else if (crazyCountTeamA == crazyCountTeamB)
        {
            SetTeamCrazy(true, crazyCountTeamA, true);
            SetTeamCrazy(false, crazyCountTeamB, true);
        }

        StartCoroutine(iCleanCrazyCount());
    }

	/// <summary>
	/// TEAM_A gets the red banner, and every other team gets blue.
	/// </summary>
	void WinnerTeam(TEAM team)
	{
		if ( team == TEAM.TEAM_A )
		{
			WinnerSprite.spriteName = m_red;
		}
		else
		{
			WinnerSprite.spriteName = m_blue;
		}

		StartCoroutine( iWaitForDisable() );
	}

    /// <summary>
    /// Digits are split lowest first: 128 gives retCount 8, 2, 1 and i 3, so units sit at x 70,
    /// tens at 0 and hundreds at -70. For 7, tens and hundreds stay -1, and SetCrazyCount skips
    /// them, leaving their sprites untouched. Counts must stay below 1000, since a fourth digit
    /// would index past the three-slot array. Zero or negative counts draw nothing.
    /// </summary>
    void SetTeamCrazy(bool isTeamA, int crazyCount, bool isWin)
    {
        int[] retCount = null;
        eBubbleMissionJudge eType = isWin ? eBubbleMissionJudge.STATE_CARZY : eBubbleMissionJudge.FAIL;
        string sprite = "teamsv_lose_carzy";
        if (isWin)
            sprite = "teamsv_win_carzy";

        if (isTeamA)
        {
            var count = crazyCount;
            if (count > 0)
            {
                var i = 0;
                retCount = new int[3] { -1, -1, -1 };
                while (count > 0)
                {
                    retCount[i] = count % 10;
                    count = count / 10;
                    ++i;
                }

                switch (i)
                {
                    case 1:
                        Team_A_Unit.transform.localPosition = m_one;
                        break;
                    case 2:
                        Team_A_Unit.transform.localPosition = m_two1;
                        Team_A_Ten.transform.localPosition = m_two2;
                        break;
                    case 3:
                        Team_A_Unit.transform.localPosition = m_three1;
                        Team_A_Ten.transform.localPosition = m_three2;
                        Team_A_Hundred.transform.localPosition = m_three3;
                        break;
                }

                SetCrazyCount(retCount[0], isWin, Team_A_Unit, eType);
                SetCrazyCount(retCount[1], isWin, Team_A_Ten, eType);
                SetCrazyCount(retCount[2], isWin, Team_A_Hundred, eType);
                Team_A_Judge.SetSprite(sprite);
                Team_A_Judge.SetEffectSprite(eType);
            }
        }
        else
        {
            var count = crazyCount;
            if (count > 0)
            {
                var i = 0;
                retCount = new int[3] { -1, -1, -1 };
                while (count > 0)
                {
                    retCount[i] = count % 10;
                    count = count / 10;
                    ++i;
                }

                switch (i)
                {
                    case 1:
                        Team_B_Unit.transform.localPosition = m_one;
                        break;
                    case 2:
                        Team_B_Unit.transform.localPosition = m_two1;
                        Team_B_Ten.transform.localPosition = m_two2;
                        break;
                    case 3:
                        Team_B_Unit.transform.localPosition = m_three1;
                        Team_B_Ten.transform.localPosition = m_three2;
                        Team_B_Hundred.transform.localPosition = m_three3;
                        break;
                }

                SetCrazyCount(retCount[0], isWin, Team_B_Unit, eType);
                SetCrazyCount(retCount[1], isWin, Team_B_Ten, eType);
                SetCrazyCount(retCount[2], isWin, Team_B_Hundred, eType);
                Team_B_Judge.SetSprite(sprite);
                Team_B_Judge.SetEffectSprite(eType);
            }
        }
    }

    /// <summary>
    /// Only digits 0 to 9 are drawn. The -1 placeholder for a missing digit returns early.
    /// </summary>
    void SetCrazyCount(int count, bool isWin, JudgeEffect_Bubble_TS effect, eBubbleMissionJudge judge)
    {
        if (count > 9 || count < 0)
            return;

        effect.SetSprite(isWin ? m_winSpriteName[count] : m_loseSpriteName[count]);
        effect.SetEffectSprite(judge);
    }

	void OutPlayer()
	{
		StartCoroutine( iPlayerOut() );
	}

	/// <summary>
	/// Holds full opacity for 1.5 s, then drops alpha by 0.05 per 0.01 s wait, about 20 steps,
	/// until it is no longer above zero.
	/// </summary>
	IEnumerator iPlayerOut()
	{
		OutSprite.alpha = 1.0f;

		yield return Yielders.GetSecond(1.5f);

		while( OutSprite.alpha > 0.0f )
		{
			OutSprite.alpha -= 0.05f;
			yield return Yielders.GetSecond(0.01f);
		}
	}

	IEnumerator iWaitForDisable()
	{
		WinnerSprite.gameObject.SetActive(true);
		WinnerSprite.alpha = 1.0f;
		Transform tr = WinnerSprite.transform;
		tr.localScale = m_baseScale;

		while( tr.localScale.x > 0.7f )
		{
			yield return Yielders.GetSecond(0.01f);
			tr.localScale -= m_minusScale;
		}

		yield return Yielders.GetSecond(0.9f);

		// Fades by 0.1 per step, after which the banner is deactivated.
		while( WinnerSprite.alpha > 0.0f )
		{
			yield return Yielders.GetSecond(0.01f);
			WinnerSprite.alpha -= 0.1f;
		}


		WinnerSprite.gameObject.SetActive(false);
	}

    /// <summary>
    /// Waits 0.9 s and then twenty 0.01 s waits before deciding whether to reset the crazy count. A
    /// touched keynote keeps the count.
    /// </summary>
    IEnumerator iCleanCrazyCount()
    {
		yield return Yielders.GetSecond(0.9f);

        int count = 20;

        while ( count > 0 )
        {
            count--;
		    yield return Yielders.GetSecond(0.01f);
        }

        if( BubbleManager.Inst.GetTouchedKeynote() == false )
        {
            EventHub.InitCrazyCount();
        }
    }
}
