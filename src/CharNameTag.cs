/*
 * Drives a character's floating name tag: it follows the head bone each frame, turns to face the
 * active camera, and rebuilds its label, rank or brooch icon and title from a CharInfo. SetPos
 * must run before the tag can track anything. Refresh stores the CharInfo that every EventHub
 * handler then checks by UID before acting. Level, IQ and profile events patch that stored
 * CharInfo and re-run Refresh, while the fixed-tag event stops LateUpdate tracking. A lucky-coin
 * event plays a short bounce-and-flip coroutine on a child sprite.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharNameTag : MonoBehaviour
{
	Transform m_TR;
	Vector3 m_CulVector3 = Vector3.zero;
	
	Transform m_Head;
	public Transform tfHead
	{
		get { return m_Head; }
	}

	UIWidget m_Widget;

    GameObject m_ItsMe;

	CharInfo m_Info;

	TextureAsset m_RankIcon;
	float m_rankIconZeroY;

    /// <summary>
    /// While true, LateUpdate skips facing the camera; Start clears it when a MainCamera exists,
    /// and ChangeCamera clears it as well.
    /// </summary>
    bool m_Pass = true;

	Transform m_CamTR;

	void Awake() 
	{
		m_TR = transform;
		m_Widget = m_TR.GetComponent<UIWidget>();

        // These lookups go by child name, so Awake throws if "ItsMe", "RankIcon" or "LuckyCoin" is
        // missing.
        m_ItsMe = m_TR.Find("ItsMe").gameObject;
        
		m_RankIcon = m_TR.Find("RankIcon").GetComponent<TextureAsset>();
		m_luckyCoinSprite = m_TR.Find("LuckyCoin").GetComponent<UISprite>();
        m_luckyCoinSprite.alpha = 0;

		// Refresh computes the icon's Y from this base value each time, so repeated refreshes do
		// not drift.
		m_rankIconZeroY = m_RankIcon.transform.localPosition.y;

		// The tag starts invisible; the first Refresh shows it unless Hide(true) came first.
		m_Widget.alpha = 0;

		// OnDestroy removes each of these handlers; adding one here without removing it there
		// leaves EventHub calling into a destroyed tag.
		EventHub.Inst.OnChangeCamera += ChangeCamera;
		EventHub.Inst.OnFeverTime += Hide;
		EventHub.Inst.OnHideNameTag += Hide;
		EventHub.Inst.OnChangePlayerInfo += ChangePlayerInfo;
		EventHub.Inst.OnLevelUp += OnLevelUp;
		EventHub.Inst.OnIQUp += OnIQUp;
		EventHub.Inst.OnLuckyCoin += OnLuckyCoin;
		EventHub.Inst.OnFixedNameTag += SetFixedNameTag;

		// Brooch icons are drawn at 100 in game mode and 150 elsewhere, while ladder rank icons
		// always use 100.
		if(SceneManager.InGameMode) m_broochSize = 100;
		else						m_broochSize = 150;
	}
    /// <summary>
    /// Only the tag whose stored CharInfo has this UID reacts; it writes the new level into that
    /// CharInfo and redraws.
    /// </summary>
    private void OnLevelUp(uint _uid, string _nickname, int _level)
    {
        if(m_Info!=null && m_Info.m_UID == _uid)
        {
            m_Info.Level = _level;
            Refresh(m_Info);
        }
    }

    private void OnIQUp(uint _uid, int _IQ)
    {
        if (m_Info != null && m_Info.m_UID == _uid)
        {
            m_Info.IQ = _IQ;
            Refresh(m_Info);
        }
    }

	void Start()
	{
        if(GameObject.FindWithTag("MainCamera") != null) {
			m_CamTR = GameObject.FindWithTag("MainCamera").transform;
			m_Pass = false;
		}
		else
		{
            m_Pass = true;
		}
		m_TR = transform;

        // In the waiting room the parent gets a depth sorter, which reads a UIPanel from the
        // parent in its Awake.
        if (SceneManager.NowScene == SCENE.WAITINGROOM)
        {
            m_TR.parent.gameObject.AddComponent<CharNameTag_Depth>();
        }
	}

    void OnDestroy()
    {
        EventHub.Inst.OnChangeCamera -= ChangeCamera;
        EventHub.Inst.OnChangePlayerInfo -= ChangePlayerInfo;
        EventHub.Inst.OnFeverTime -= Hide;
        EventHub.Inst.OnHideNameTag -= Hide;
		EventHub.Inst.OnLevelUp -= OnLevelUp;
        EventHub.Inst.OnIQUp -= OnIQUp;
		EventHub.Inst.OnLuckyCoin -= OnLuckyCoin;
		EventHub.Inst.OnFixedNameTag -= SetFixedNameTag;
    }

    private bool m_nameTagIsFixed = false;
    
    void LateUpdate()
    {
        // Once a fixed position is set, the tag stops following both head and camera, and nothing
        // here clears the flag.
        if (m_nameTagIsFixed) return;

		if (!m_Pass && m_CamTR != null)
			m_TR.rotation = m_CamTR.rotation;

		if (m_Head != null)
		{
			// The offset is added in world space, so the tag stays m_diffHeight above the head
			// however the head turns.
			TempPosVector = m_Head.position + DiffVector;
			m_TR.position = TempPosVector;
		}
    }

	/// <summary>
	/// The flag is kept so that a later Refresh does not make a hidden tag visible again.
	/// </summary>
	public void Hide(bool _isHide)
	{
		m_isHideNametag = _isHide;
		if (_isHide)
			m_Widget.alpha = 0;
		else
			m_Widget.alpha = 1;
	}

	private void SetFixedNameTag(uint _uid, Vector3 _pos, Quaternion _rot)
	{
		if (m_Info == null || m_Info.m_UID != _uid) return;
		m_nameTagIsFixed = true;

		m_TR.localPosition = _pos;
		m_TR.localRotation = _rot;

		// The sibling SpeechBalloon gets the same fixed position and rotation so it stays with the
		// tag.
		var speechBaboon = transform.parent.GetComponentInChildren<SpeechBalloon>();
		speechBaboon.SetFixedNameTag(_pos);
		speechBaboon.transform.localRotation = _rot;
	}

	public void ChangeCamera(Transform _cam)
	{
        m_Pass = false;
		m_CamTR = _cam;
	}
	
	private void ChangePlayerInfo()
	{
		if(m_Info == null) {
			DEBUG.Log("m_Info가 없음 CharNameTag");
			return;
		}

		// Only the local player's own tag copies nickname, family and ladder grade from
		// PlayerInfo; without a family, FamUID 0 makes Refresh drop the family line.
		if (PlayerInfo.Inst.m_UID == m_Info.m_UID)
		{
			m_Info.NickName = PlayerInfo.Inst.NickName;

			if(PlayerInfo.Inst.IsFam == true) {
				m_Info.FamUID = PlayerInfo.Inst.FamUID;
				m_Info.FamName = PlayerInfo.Inst.FamName;
			}
			else
			{
				m_Info.FamUID = 0;
				m_Info.FamName = string.Empty;
			}
            
            m_Info.LadderGrade = PlayerInfo.Inst.LadderGrade;
            Refresh(m_Info);
        }
	}

	public void SetPos(Transform _tr, float _diffHeight)
	{
		// The head is reached by a fixed Bip01 bone path; if any bone on it is missing, a null
		// result throws.
		m_Head = _tr.FindChild("Bip01").FindChild("Bip01 Pelvis").FindChild("Bip01 Spine").FindChild("Bip01 Spine1").
			
		FindChild("Bip01 Neck").FindChild("Bip01 Head");
		m_diffHeight = _diffHeight;
		DiffVector = new Vector3(0, m_diffHeight, 0);
	}
	
	public void Refresh(CharInfo _info)
	{
		m_Info = _info;

		if(m_isHideNametag == false)
			m_Widget.alpha = 1;

		// The branches are checked in this order: meeting room, rotation room, level 0, then the
		// normal level or IQ display.
		if (PlayerInfo.Inst.InMeetingRoom)
		{
			NameLabel.text = CustomFunction.GetAnonymousNickName(_info.NickName);	

			var gender = CustomFunction.GetMeetingGender(_info.NickName);
            
			switch(gender)
			{
			case GENDER.NONE:	m_RankIcon.Remove();																	 break;
			case GENDER.MALE:	m_RankIcon.SetTexture_Icon(TableManager.Inst.GetBroochABInfo(BroochType.Male_Meeting)); break;
			case GENDER.FEMALE:	m_RankIcon.SetTexture_Icon(TableManager.Inst.GetBroochABInfo(BroochType.Female_Meeting));break;
			}

			// This places the icon left of the centred label: icon width 100 and label width 200
			// give -(50 + 100) = -150, then -20 gives -170.
			var posX = -(m_RankIcon.width / 2.0f + NameLabel.width / 2.0f);

			var posY = m_rankIconZeroY;
			// The line count is the printed height divided by the font size, so a two-line label
			// raises the icon. For example, base Y 20, height 60 and 2 lines give 20 + 30 = 50,
			// halved to 25, then placed at 35.
			var lineCount = (int)(NameLabel.printedSize.y / NameLabel.fontSize);
			if (lineCount > 1)
				posY += NameLabel.height / lineCount * (lineCount - 1);
			posY /= 2;
			m_RankIcon.transform.localPosition = new Vector3(posX - 20, posY + 10);


            //닉네임 밑 아이콘 나오던거 제거
			TitleBG.alpha = 0;
			TitleLabel.text = string.Empty;
		}
		else if (PlayerInfo.Inst.InRotationRoom)
		{
			NameLabel.text = CustomFunction.GetAnonymousNickName(_info.NickName);

			var posX = -(m_RankIcon.width / 2.0f + NameLabel.width / 2.0f);

			var posY = m_rankIconZeroY;
			var lineCount = (int)(NameLabel.printedSize.y / NameLabel.fontSize);
			if (lineCount > 1)
				posY += NameLabel.height / lineCount * (lineCount - 1);
			posY /= 2;

			m_RankIcon.alpha = 0;
			TitleBG.alpha = 0;
			TitleLabel.text = string.Empty;

		}
		else if (_info.Level == 0)
		{
			// Level 0 shows the name in yellow NGUI colour tags, with no level prefix, icon or
			// title.
			if (_info.FamUID == 0)
                NameLabel.text = string.Format("[ffff00]{0}[-]", _info.NickName);
            else
                NameLabel.text = string.Format("[ffff00]{0}\n［{1}］[-]", _info.NickName, _info.FamName);

			m_RankIcon.alpha = 0;
			TitleLabel.text = string.Empty;
			TitleBG.alpha = 0;
		}
		else
		{
            // On the quiz server the prefix shows IQ instead of level.
            if(Server.Inst.currentServer != ServerType.Quiz)
            {
                if (_info.FamUID == 0)
                    NameLabel.text = string.Format("Lv. {0}  {1}", _info.Level, _info.NickName);
                else
                    NameLabel.text = string.Format("Lv. {0}  {1}\n［{2}］", _info.Level, _info.NickName, _info.FamName);
            }
            else
            {
                if (_info.FamUID == 0)
                    NameLabel.text = string.Format("IQ. {0}  {1}", _info.IQ, _info.NickName);
                else
                    NameLabel.text = string.Format("IQ. {0}  {1}\n［{2}］", _info.IQ, _info.NickName, _info.FamName);
            }

			// A nonzero BroochID takes precedence over the ladder-grade rank icon.
			if (_info.BroochID != 0)
            {
				m_RankIcon.SetTexture_Icon(TableManager.Inst.GetBroochABInfo(_info.BroochID));
				m_RankIcon.width = m_broochSize;
				m_RankIcon.height = m_broochSize;
			}
            else
            {
				m_RankIcon.SetTexture_Icon(Helper.GetRankIconString(_info.LadderGrade));
				m_RankIcon.width = 100;
				m_RankIcon.height = 100;
			}

			var posX = -(m_RankIcon.width / 2.0f + NameLabel.width / 2.0f);

			var posY = m_rankIconZeroY;
			var lineCount = (int)(NameLabel.printedSize.y / NameLabel.fontSize);
			if (lineCount > 1)
				posY += NameLabel.height / lineCount * (lineCount - 1);
			posY /= 2;
			m_RankIcon.transform.localPosition = new Vector3(posX - 20, posY + 10);
            // The title sits 13 units above the top of the name label.
            TitleLabel.transform.localPosition = new Vector3(0, NameLabel.height + NameLabel.transform.localPosition.y + 13, 0);

			TitleLabel.text = _info.TitleString;
			// An empty or null title hides the background; otherwise the background is 40 wider
			// than the title label.
			if (_info.TitleString == null || _info.TitleString == string.Empty)
            {
				TitleBG.alpha = 0;
			}
            else
            {
				TitleBG.alpha = 1;
                TitleBG.width = TitleLabel.width + 40;
            }
		}

		// The ItsMe marker is shown only when the CharInfo says this is the player.
		Player(_info.Player);
	}

	void Player(bool _isPlayer)
	{
		if (_isPlayer)
			NGUITools.SetActive(m_ItsMe, true);
		else
			NGUITools.SetActive(m_ItsMe, false);
	}

	public UILabel NameLabel;
	public UILabel TitleLabel;
	public UISprite TitleBG;

	Vector3 TempPosVector = new Vector3();
	Vector3 DiffVector;

	private UISprite m_luckyCoinSprite;

    bool m_isHideNametag = false;

	private Coroutine m_lucyCoinCoroutine;

	float m_diffHeight;

	private void OnLuckyCoin(uint uid)
	{
		if (m_Info == null || uid != m_Info.m_UID) return;

		// The running animation is stopped first so two coroutines never move the same sprite.
		if(m_lucyCoinCoroutine != null){
			StopCoroutine(m_lucyCoinCoroutine);
		}
		m_lucyCoinCoroutine = StartCoroutine(Co_LuckyCoin());
	}

    /// <summary>
    /// Runs for 20 frames. The coin rises 8 per frame from 140, reaches 220 after 10 frames, then
    /// falls back to 140. Its X scale steps by 0.3 each frame and swings between about +1 and -1,
    /// which flips the coin.
    /// </summary>
    IEnumerator Co_LuckyCoin()
    {
        m_luckyCoinSprite.alpha = 1;
        var tf = m_luckyCoinSprite.transform;

        int lowY = 140;
        int topY = 220;
        tf.localPosition = new Vector3(0, lowY, 0);
        tf.localScale = Vector3.one;

        int count = 20;

        bool isUp = false;
        bool isBack = false;
        while (count > 0)
        {
            // Each step waits one frame, so the animation length depends on frame rate, not time.
            yield return Yielders.EndOfFrame;
            var position = tf.localPosition;
            var positionY = position.y;
            var scaleX = tf.localScale.x;

            if (positionY >= topY)
            {
                isUp = true;
            }
            if (isUp == true)
            {
                tf.localPosition = new Vector3(0, positionY - 8, 0);
            }
            else
            {
                tf.localPosition = new Vector3(0, positionY + 8, 0);
            }

            if (scaleX <= -1)
            {
                isBack = true;
            }
			else if (scaleX >= 1)
            {
                isBack = false;
            }

			if (isBack == true)
			{
				tf.localScale = new Vector3(scaleX + 0.3f, 1, 1);
			}
			else
			{
				tf.localScale = new Vector3(scaleX - 0.3f, 1, 1);
			}
            count--;
        }
        m_luckyCoinSprite.alpha = 0;
    }


    private int m_broochSize;
}
