/*
 * Shows one player's row on a team scoreboard. SetUser binds a UserInfo, and TS_Score_Team then
 * calls SetScore and SetRank to update the score text, out state, delay marker, row height and
 * rank sprite. RoundComplete is subscribed from Awake until OnDestroy and clears the out state
 * between rounds. OnEnable adds mode-specific handlers for either the crazy-count badge in team
 * bubble modes or the bomb tag in bomb modes. OnDisable removes those handlers using the mode
 * cached at enable time.
 */
using UnityEngine;

public class TS_Score_Slot : MonoBehaviour
{
	private const string BOMB1 = "rank_tag_bomb1";
	private const string BOMB2 = "rank_tag_bomb2";
	private const string BOMB3 = "rank_tag_bomb3";

	public UserInfo m_UserInfo;

	public UILabel UserNameLabel;
	public UILabel ScoreLabel;

	public UISprite RankSprite;
	public UISprite BaseSprite;

	public UISprite BombSprite;

	public GameObject OutObj;
	public GameObject ConnectErrorObj;
	public GameObject m_DisObj;
	/// <summary>
	/// True while the disconnect marker is shown. Disconnect sets it, and SetOut clears it.
	/// </summary>
	public bool m_isDisconnet{ get{ return m_DisObj.activeSelf; }  }

	public GameObject CrazyObj;
	public UISprite CrazySprite;
	public UISprite UnitSprite;
	public UISprite TenSprite;
	public UISprite HundredSprite;
	
	public int m_Slot;

	Transform m_TR;
	uint m_uid;
	bool m_isOut;
	public bool Out{ get { return m_isOut; } }

	TEAM m_Team;
	public uint m_Score;
	int m_Rank;
	public int m_Exp;
	public int m_Beat;
	public uint Score
	{
		get
		{
			return m_Score;
		}
		set
		{
			m_Score = value;

			if(m_Score < 0)
			{
				ScoreLabel.text = "0";
			}
			else
			{
				ScoreLabel.text = m_Score.ToString();
			}
	   }
	}
	
	public int Rank
	{
		get
		{
			return m_Rank;
		}
		set
		{
			m_Rank = value ;
			// The rank sprite depends on rank, team and out state together. Setting Rank is
			// therefore how the sprite gets refreshed after any of them changes.
			RankSprite.spriteName = ResourcesFileDefine.InGame_TS_Classic.Rank(m_Rank, m_Team, m_isOut);
		}
	}
	
	public bool m_isPlayer{get{return m_UserInfo.IsPlayer;}}
	
	GAMEMODE m_mode;

	int m_crazyCount = 0;
	int m_preUnitCount = 0;

	void Awake()
	{
		NGUITools.SetActive(OutObj, false);
		NGUITools.SetActive(ConnectErrorObj, false);
		NGUITools.SetActive(m_DisObj, false);
		// Subscribed in Awake and removed in OnDestroy, so a disabled slot still gets
		// RoundComplete and comes back in play after a disable and re-enable.
		EventHub.Inst.OnRoundComplete += RoundComplete;
		m_TR = transform;

	}

	void OnEnable()
	{
		NGUITools.SetActive(CrazyObj, false);

		// The mode is cached so OnDisable removes exactly the handlers added here, even if
		// SceneManager.GameMode has changed since.
		m_mode = SceneManager.GameMode;

		switch(m_mode)
		{
		case GAMEMODE.TEAM_BUBBLE:
		case GAMEMODE.ROTATION_TEAM_BUBBLE:
			EventHub.Inst.OnInitCrazyCount += InitCrazyCount;
			EventHub.Inst.OnIncreaseCrazyCount += IncreaseCrazyCount;
			break;
		case GAMEMODE.BOMB_CLASSIC:
		case GAMEMODE.BOMB_BUBBLE:
		case GAMEMODE.FAMBOMB_CLASSIC:
		case GAMEMODE.FAMBOMB_BUBBLE:
		case GAMEMODE.ROTATION_BOMB_CLASSIC:
		case GAMEMODE.ROTATION_BOMB_BUBBLE:
			// The bomb tag starts hidden until an OnRecvBombActiveOn event names this slot's uid.
			BombSprite.alpha = 0;
			EventHub.Inst.OnRecvBombActiveOn += OnBombSprite;
			break;		
		}
		
	}
	
	void OnDisable()
	{
		switch(m_mode)
		{	
		case GAMEMODE.TEAM_BUBBLE:
		case GAMEMODE.ROTATION_TEAM_BUBBLE:
			EventHub.Inst.OnInitCrazyCount -= InitCrazyCount;
			EventHub.Inst.OnIncreaseCrazyCount -= IncreaseCrazyCount;
			break;
		case GAMEMODE.BOMB_CLASSIC:	
		case GAMEMODE.BOMB_BUBBLE:
		case GAMEMODE.FAMBOMB_CLASSIC:
		case GAMEMODE.FAMBOMB_BUBBLE:
		case GAMEMODE.ROTATION_BOMB_CLASSIC:
		case GAMEMODE.ROTATION_BOMB_BUBBLE:
			EventHub.Inst.OnRecvBombActiveOn -= OnBombSprite;
			break;		
		}
	}

	void OnDestroy()
	{
		EventHub.Inst.OnRoundComplete -= RoundComplete;
	}

	public void SetUser(UserInfo _userInfo)
	{
		m_UserInfo = _userInfo;
		m_Slot = _userInfo.m_SlotNum;
		m_uid = _userInfo.m_UID;
		UserNameLabel.text = _userInfo.NickName;
		m_Team = _userInfo.m_Team;
		m_isOut =false;
		// Rank is set through the field, so the rank sprite is not rebuilt here. Score goes
		// through its property so the label shows "0".
		m_Rank = 1;
		Score = 0;
	}
	
	public void SetScore( uint _score,bool _isOut, bool _isJudged)
	{
		if(_isOut)
		{
			SetOut();
		}
		// An unjudged score shows the connection-error marker, unless the player is already out.
		Delay(!_isJudged);
		Score = _score;
	}
	
	public void SetRank( int _rank, float _y)
	{
		Vector3 pos = m_TR.localPosition;
		// The row is moved only when its height differs, keeping its x and z.
		if(pos.y != _y)
		{
			m_TR.localPosition = new Vector3( m_TR.localPosition.x,_y,m_TR.localPosition.z);
		}
		Rank = _rank;
	}
	
	//딜레이 됐는지 연결 됐는지
	void Delay(bool _isDelay)
	{
		if(_isDelay && m_isOut == false)
		{
			NGUITools.SetActive(ConnectErrorObj, true);
		}
		else
		{
			NGUITools.SetActive(ConnectErrorObj, false);
		}
	}
	
	#region Bomb
	private void OnBombSprite(uint uid, byte bombLevel)
	{
		// Each bomb event names one uid, and every other slot hides its tag, so a single event
		// leaves at most this one slot showing a bomb. A level outside 1 to 3 shows the tag with
		// its previous sprite name.
		if(m_uid == uid)
		{
			BombSprite.alpha = 1;
			switch(bombLevel)
			{
			case 1:
				BombSprite.spriteName = BOMB1;
				break;
			case 2:
				BombSprite.spriteName = BOMB2;
				break;
			case 3:	
				BombSprite.spriteName = BOMB3;
				break;
			}				
		}
		else
		{
			BombSprite.alpha = 0;
		}
	}
	#endregion

	#region CrazyCount
	private void InitCrazyCount()
	{
		SetCrazyCount(0);
	}

	private void IncreaseCrazyCount(int slot)
	{
		// Every slot hears this event, so each one ignores increments meant for another slot
		// number.
		if(slot != m_Slot)
		{
			return;
		}
		m_crazyCount += 1;
		SetCrazyCount(m_crazyCount);
	}

	private void SetCrazyCount(int crazyCount)
	{
		// A count of zero clears the stored count and hides the badge entirely.
		if(crazyCount == 0)
		{
			m_crazyCount = 0;
			NGUITools.SetActive(CrazyObj, false);
			return;
		}

		NGUITools.SetActive(CrazyObj, true);
		int count = crazyCount;
		int index = 0;
		int[] numbers = new int[]{-1,-1,-1};
			
		// Digits are stored least significant first, and index ends as the digit count. For
		// example, 42 gives {2, 4, -1} with index 2, and the -1 makes the hundreds sprite
		// transparent through SetNumberSprite's default case.
		while(count > 0)
		{
			numbers[index++] = count % 10;
			count = count / 10;
		}

		SetNumberSprite(UnitSprite, numbers[0]);
		SetNumberSprite(TenSprite, numbers[1]);
		SetNumberSprite(HundredSprite, numbers[2]);
			
		// Sprites are repositioned only when the digit count changes. In the TEAM_A layout, each
		// digit sits 18 units right of the previous one, with the crazy sprite after the last
		// digit. For example, two digits put tens at 0, units at 18 and the crazy sprite at 36.
		if(m_preUnitCount != index)
		{
			m_preUnitCount = index;

			switch(m_Team)
			{
			case TEAM.TEAM_A:
				switch(index)
				{
				case 1:
					UnitSprite.transform.localPosition = new Vector3(0.0f, 0.0f , 0.0f);
					CrazySprite.transform.localPosition = new Vector3(18.0f, -2f , 0.0f);
					break;
				case 2:
					TenSprite.transform.localPosition = new Vector3(0.0f, 0.0f , 0.0f);
					UnitSprite.transform.localPosition = new Vector3(18.0f, 0.0f , 0.0f);
					CrazySprite.transform.localPosition = new Vector3(36.0f, -2f , 0.0f);
					break;
				case 3:
					HundredSprite.transform.localPosition = new Vector3(0.0f, 0.0f , 0.0f);
					TenSprite.transform.localPosition = new Vector3(18.0f, 0.0f , 0.0f);
					UnitSprite.transform.localPosition = new Vector3(36.0f, 0.0f , 0.0f);			
					CrazySprite.transform.localPosition = new Vector3(54.0f, -2f , 0.0f);
					break;
				}
				break;
			}
		}
	}

	private void SetNumberSprite(UISprite sprite, int count)
	{
		switch(count)
		{
		case 0:
			sprite.spriteName = "rank_combo_num0";
			break;
		case 1:
			sprite.spriteName = "rank_combo_num1";
			break;						
		case 2:
			sprite.spriteName = "rank_combo_num2";
			break;			
		case 3:
			sprite.spriteName = "rank_combo_num3";
			break;			
		case 4:
			sprite.spriteName = "rank_combo_num4";
			break;			
		case 5:
			sprite.spriteName = "rank_combo_num5";
			break;			
		case 6:
			sprite.spriteName = "rank_combo_num6";
			break;			
		case 7:
			sprite.spriteName = "rank_combo_num7";
			break;			
		case 8:
			sprite.spriteName = "rank_combo_num8";
			break;			
		case 9:
			sprite.spriteName = "rank_combo_num9";
			break;			
		default:
			sprite.alpha = 0;
			return;
		}
		sprite.alpha = 1;
		// MakePixelPerfect resizes the sprite to match the newly named atlas frame.
		sprite.MakePixelPerfect();
	}
	#endregion

	void SetOut()
	{
		// Team bubble modes never show the out marker, but the slot is still flagged out below.
		switch(m_mode)
		{
		case GAMEMODE.TEAM_BUBBLE:
		case GAMEMODE.ROTATION_TEAM_BUBBLE:
			break;
		default:
			NGUITools.SetActive(OutObj, true);
			break;
		}



		// An out player's disconnect marker is hidden, so m_isDisconnet reads false from here on.
		NGUITools.SetActive(m_DisObj, false);
		m_isOut = true; 
		switch(m_Team)
		{
		case TEAM.TEAM_A:
			BaseSprite.spriteName = "rank_survival_red_base_out";		
			break;
		case TEAM.TEAM_B:
			BaseSprite.spriteName = "rank_survival_blue_base_out";	
			break;		
		}
	
	}
	
	void RoundComplete()
	{
		if(m_isOut)
		{
			m_isOut = false;

			switch(m_mode)
			{
			case GAMEMODE.TEAM_BUBBLE:
			case GAMEMODE.ROTATION_TEAM_BUBBLE:
				break;
			default:
				NGUITools.SetActive(OutObj, false);
				break;
			}

			switch(m_Team)
			{
			case TEAM.TEAM_A:
				BaseSprite.spriteName = "rank_survival_red_base";		
				break;
			case TEAM.TEAM_B:
				BaseSprite.spriteName = "rank_survival_blue_base";	
				break;		
			}
			// Reassigning Rank rebuilds the rank sprite now that m_isOut is false.
			Rank = m_Rank;
		}
	}

	public int GetCrazyCount()
	{
		return m_crazyCount;
	}

	public void Disconnect()
	{
		// A disconnected slot drops to a score of 0 before the marker is shown.
		Score = 0;
		m_DisObj.SetActive(true);
	}
}
