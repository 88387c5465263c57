/*
 * Fills one player's row on the result board. Awake finds child widgets by fixed names and blanks
 * them, and Start shows either the ranking-match panel or the badge, depending on the room.
 * SetInfo writes the nickname, score, EXP, beat count, rank sprite and flag markers from a
 * ResultSlot. When the slot carries an item, SetInfo also starts an async icon load and the
 * Animation coroutine, which holds the item back until the linked Result_GetItem clears m_Wait,
 * then slides and fades it in. m_LoadingIconID records whether the load is still pending, so that
 * OnDestroy picks the right release call.
 */
using UnityEngine;
using System.Collections;

public class Result_Bar : MonoBehaviour
{
	private UILabel m_Nickname;
    private UILabel m_EXP;
    private Result_Player_Score m_Score;
    private Result_UserBadge m_Badge;
    private UILabel m_Beat;
	private UISprite m_Rank;

	private UITexture m_ItemIcon;
	private UISprite m_ItemBG;
	private UISprite m_LevelUp;
	private UISprite m_Magic;
	private Transform m_Item;
	private Result_RankingMatch m_RankingMatch;
	private Result_GetItem m_Delay;

    protected ABInfo m_IconABInfo;
    /// <summary>
    /// -1 means no load is pending; it holds the loader ID while loading and is reset in LoadIcon.
    /// </summary>
    protected int m_LoadingIconID = -1;

	void Awake ()
	{
		Transform m_TR = transform;
		m_Nickname = m_TR.FindChild("Nickname").GetComponent<UILabel>();
        m_EXP = m_TR.FindChild("Exp").GetComponent<UILabel>();
        m_Score = m_TR.FindChild("Score").GetComponent<Result_Player_Score>();
        m_Badge = m_TR.FindChild("Badge").GetComponent<Result_UserBadge>();
		m_Rank = m_TR.FindChild("Rank").GetComponent<UISprite>();
		m_Beat = m_TR.FindChild("Beat").GetComponent<UILabel>();
		m_LevelUp = m_TR.FindChild("LevelUp").GetComponent<UISprite>();
		m_Magic = m_TR.FindChild("Magic").GetComponent<UISprite>();
		m_Item = m_TR.FindChild("Item");
		m_ItemIcon = m_Item.FindChild("ItemIcon").GetComponent<UITexture>();
		m_ItemBG = m_Item.FindChild("ItemBG").GetComponent<UISprite>();
		m_ItemBG.spriteName = null;
		m_RankingMatch = m_TR.FindChild("RankingMatch").GetComponent<Result_RankingMatch>();
        Empty();
	}

    void Start()
    {
		if (PlayerInfo.Inst.InRankingMatchRoom == false)
			m_RankingMatch.gameObject.SetActive(false);
		else
			m_Badge.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        DeleteIcon();
    }
	
    IEnumerator Animation()
    {
		// The item starts 15 units below its rest position and climbs 0.375 per tick for about 40
		// ticks, which covers those 15 units.
		m_Item.localPosition -= new Vector3(0, 15f, 0);

		float time = 0;
		UIWidget widet = m_Item.GetComponent<UIWidget>();
		// m_Delay is assigned in SetInfo before SetInfo starts this coroutine.
		while (m_Delay.m_Wait == true)
		{
			yield return null;
		}

		Vector3 vec = new Vector3(0, 0.375f, 0);
		while (time < 0.4f)
		{
			if (widet.alpha < 1f)
			widet.alpha += 0.02f;
			m_Item.localPosition += vec;
			time += 0.01f;
			yield return new WaitForSeconds(0.01f);
		}
		// Snapping to full alpha and the zero position removes any drift from the float-counted
		// loop.
		widet.alpha = 1f;
		m_Item.localPosition = Vector3.zero;
    }


	public void Empty()
	{
		m_Nickname.text = string.Empty;
		m_EXP.text = string.Empty;
		m_Beat.text = string.Empty;
		m_Rank.spriteName = null;
		m_LevelUp.alpha = 0f;
		m_Magic.alpha = 0f;
		m_ItemIcon.mainTexture = null;
	}

	public void SetWinner()
	{
		m_Rank.spriteName = "result_rank_board_tag_trophy";
	}

	public void SetInfo(ResultSlot _info, Result_GetItem _script)
	{
		if (PlayerInfo.Inst.InRankingMatchRoom)
		{
			m_RankingMatch.SetRankPoint(_info.LadderScore, _info.AddLadderScore);
		}
		m_Delay = _script;
		m_Rank.spriteName = ResourcesFileDefine.Ingame_Result.GetSlotRankString(_info.Rank);

		if (_info.Flag[(int)Result_SlotFlag.IsLevelUp])
		{
			// With the level-up flag, the new level (Level + 1) is shown; level 0 shows the name
			// alone.
			m_Nickname.text = string.Format("Lv.{0}  {1}", (_info.Level + 1).ToString(), _info.Name.ToString());
		}
		else if (_info.Level == 0)
		{
			m_Nickname.text = string.Format("{0}", _info.Name.ToString());
		}
        else
        {
            // The Quiz server uses an "IQ." prefix and hides the EXP label.
            if (Server.Inst.currentServer != ServerType.Quiz)
            {
                m_Nickname.text = string.Format("Lv.{0}  {1}", _info.Level.ToString(), _info.Name.ToString());
            }
            else if (Server.Inst.currentServer == ServerType.Quiz)
            {
                m_Nickname.text = string.Format("IQ.{0}  {1}", _info.Level.ToString(), _info.Name.ToString());
            }
        }

        m_Score.SetScore(_info.Score);
        if (Server.Inst.currentServer != ServerType.Quiz)
        {
            m_EXP.enabled = true;
            // The "#,##0" format adds group separators, so 12345 becomes "12,345" under a
            // comma-grouping culture.
            m_EXP.text = _info.Exp.ToString("#,##0");
        }
        else
        {
            m_EXP.enabled = false;
        }        

		m_Beat.text = _info.Beat.ToString("#,##0");
        m_Badge.SetInfo(_info.Flag);

		if (_info.Flag[(int)Result_SlotFlag.IsLevelUp])
		{
			m_LevelUp.alpha = 1f;
		}

		if (_info.Flag[(int)Result_SlotFlag.IsMagicItem])
		{
			m_Magic.alpha = 1f;
		}


        // An ItemType of -1 means no item, so there is no icon load and no item animation.
        if (_info.ItemType == -1)
            return;

		TABLE_TYPE type = (TABLE_TYPE)_info.ItemType;
		ItemInfo info = ItemManager.Item.GetItemInfo(type, _info.ItemID);
		CustomFunction.SetItemTypeSprite(info, m_ItemBG);
        m_IconABInfo = ItemManager.Item.GetIconABInfo((eItemType)_info.ItemType, _info.ItemID);
        {
            if (m_IconABInfo != null)
            {
                // The loader ID is taken before the request so that LoadIcon and DeleteIcon can
                // tell whether this load has finished.
                m_LoadingIconID = AssetBundleLoader.Inst.ID;
                AssetBundleLoader.Inst.LoadTexture(m_IconABInfo, m_IconABInfo.Path, m_LoadingIconID, LoadIcon);
            }
        }		
		StartCoroutine(Animation());
	}

    /// <summary>
    /// If the load is still pending, the pending ID goes to SetUnload; after LoadIcon has run,
    /// UnloadAsset is used instead. Clearing m_IconABInfo makes any later call do nothing.
    /// </summary>
    private void DeleteIcon()
    {
        if (m_IconABInfo != null)
        {
            if (m_LoadingIconID != -1)
            {
                AssetBundleLoader.Inst.SetUnload(m_LoadingIconID, m_IconABInfo.Path);
            }
            else
            {
                AssetBundleLoader.Inst.UnloadAsset(m_IconABInfo);
            }
            m_IconABInfo = null;
        }
    }

    private void LoadIcon(Texture _tex, string _str)
    {
        m_LoadingIconID = -1;
        m_ItemIcon.mainTexture = _tex;
    }
}
