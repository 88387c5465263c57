/*
 * Fills the lobby name tag and wallet panels from PlayerInfo and keeps them current through
 * EventHub events. Awake finds each label by child name, adds the quiz suffix to both wallet
 * backgrounds on the quiz server, shows the compact wallet and subscribes to level-ups. OnEnable
 * and OnDisable add and remove the wallet, profile, family and nickname handlers as a pair. Start
 * does a full UpdateInfo, and each handler rewrites only its own labels, reading amounts from
 * PlayerInfo rather than from the event argument.
 */
using UnityEngine;
using System.Collections;
using System;

public class LobbyTag : MonoBehaviour
{
    private UILabel m_NameLabel;

    private UILabel m_LevelLabel;

    private UILabel m_FamName;

    private GameObject m_FamBase;

    private GameObject m_NormalWallet;
    private UILabel m_CashLabel;
    private UILabel m_GameMoneyLabel;

    private GameObject m_ExtendWallet;
    private UILabel m_ExtendCashLabel;
    private UILabel m_ExtendGameMoneyLabel;
    private UILabel m_ExtendLuckyCoinLabel;
    private UILabel m_ExtendGoldLabel;

    private void Awake()
    {
        // Labels are found by fixed child names under NameTag, Cash and ExtendCash, so the prefab
        // must keep those names.
        Transform _base = transform.FindChild("NameTag");

        m_NameLabel = _base.FindChild("NameLabel").GetComponent<UILabel>();
        m_LevelLabel = _base.FindChild("LevelLabel").GetComponent<UILabel>();
        m_FamBase = _base.FindChild("FamBase").gameObject;
        m_FamName = m_FamBase.GetComponentInChildren<UILabel>();

        _base = transform.FindChild("Cash");
        m_CashLabel = _base.FindChild("CashLabel").GetComponent<UILabel>();
        m_GameMoneyLabel = _base.FindChild("GameMoneyLabel").GetComponent<UILabel>();
        m_NormalWallet = _base.gameObject;

        CheckUISprite(_base.FindChild("CashBase").GetComponent<UISprite>());

        _base = transform.FindChild("ExtendCash");
        m_ExtendWallet = _base.gameObject;
        m_ExtendCashLabel = _base.FindChild("ExtendCashLabel").GetComponent<UILabel>();
        m_ExtendGameMoneyLabel = _base.FindChild("ExtendGameMoneyLabel").GetComponent<UILabel>();
        m_ExtendLuckyCoinLabel = _base.FindChild("ExtendLuckyCoinLabel").GetComponent<UILabel>();
        m_ExtendGoldLabel = _base.FindChild("ExtendGoldLabel").GetComponent<UILabel>();

        CheckUISprite(_base.FindChild("CashBase").GetComponent<UISprite>());

        // Starts with the compact wallet visible; ExtendOn and ExtendOff swap the two panels.
        ExtendOff();

        // The level-up handler stays subscribed for the object's whole life and is removed in
        // OnDestroy, unlike the other handlers, which follow the enabled state.
        EventHub.Inst.OnLevelUp += LevelUp;
    }

    private void CheckUISprite(UISprite sprite)
    {
        if (Server.Inst.currentServer == ServerType.Quiz)
        {
            // Appends to the current sprite name, so each sprite must pass through here only once,
            // as it does in Awake.
            sprite.spriteName += "_quiz";
        }
    }

    private void LevelUp(uint _uid, string _nickname, int _level)
    {
        // Only the player's own level-up changes the label; level-ups of other players are
        // ignored.
        if (_uid == PlayerInfo.Inst.m_UID)
        {
            m_LevelLabel.text = String.Format("Level.{0}", _level);
        }
    }

    public void OpenChargeCashUI()
    {
        // Touch input stays off until iWaitForChargeCashUI sees that the charge UI has loaded.
        TouchCtrl.setTouchUI(false);

        SceneManager.Inst.CreateUI_AddScene(UITYPE.CHARGE_CASH);

        StartCoroutine(iWaitForChargeCashUI());
    }

    IEnumerator iWaitForChargeCashUI()
    {
        while (!UIManager.Inst.Loaded(UITYPE.CHARGE_CASH))
            yield return null;

        TouchCtrl.setTouchUI(true);
    }

    private void OnEnable()
    {
        // 지갑 이벤트
        EventHub.Inst.OnChangeCash += OnChangeCash;
        EventHub.Inst.OnChangeGameMoney += OnChangeGameMoney;
        EventHub.Inst.OnChangeGold += OnChangeGold;
        EventHub.Inst.OnChangeMileage += OnChangeLuckyCoin;

        // 렙업 이벤트 - 남의 정보면 체크 안해도 됨
        EventHub.Inst.OnChangePlayerInfo += UpdateInfo;

        // 패밀리 이름 변경 이벤트
        EventHub.Inst.OnChangeFamName += ChangeFamName;

        EventHub.Inst.OnChangeNickName += ChangeNickName;
    }

    private void OnDisable()
    {
        EventHub.Inst.OnChangeCash -= OnChangeCash;
        EventHub.Inst.OnChangeGameMoney -= OnChangeGameMoney;
        EventHub.Inst.OnChangeGold -= OnChangeGold;
        EventHub.Inst.OnChangeMileage -= OnChangeLuckyCoin;

        EventHub.Inst.OnChangePlayerInfo -= UpdateInfo;

        EventHub.Inst.OnChangeFamName -= ChangeFamName;

        EventHub.Inst.OnChangeNickName -= ChangeNickName;
    }

    private void Start()
    {
        UpdateInfo();
    }

    private void OnDestroy()
    {
        EventHub.Inst.OnLevelUp -= LevelUp;
    }

    private void UpdateInfo()
    {
        // On the quiz server the level slot shows IQ instead of level.
        if (Server.Inst.currentServer != ServerType.Quiz)
            m_LevelLabel.text = String.Format("Level.{0}", PlayerInfo.Inst.Level);
        else
            m_LevelLabel.text = String.Format("IQ.{0}", PlayerInfo.Inst.CurrentIQ);

        m_NameLabel.text = PlayerInfo.Inst.NickName;

        // N0 groups thousands and drops decimals; for example, 1234567 shows as 1,234,567 under an
        // English culture.
        m_CashLabel.text = String.Format("{0:N0}", PlayerInfo.Inst.Cash);
        m_GameMoneyLabel.text = String.Format("{0:N0}", PlayerInfo.Inst.GameMoney);
        m_ExtendCashLabel.text = String.Format("{0:N0}", PlayerInfo.Inst.Cash);
        m_ExtendGameMoneyLabel.text = String.Format("{0:N0}", PlayerInfo.Inst.GameMoney);
        m_ExtendLuckyCoinLabel.text = String.Format("{0:N0}", PlayerInfo.Inst.Mileage);
        m_ExtendGoldLabel.text = String.Format("{0:N0}", PlayerInfo.Inst.Gold);

        // The family badge is shown only when the player belongs to a family.
        if (PlayerInfo.Inst.IsFam)
        {
            m_FamName.text = PlayerInfo.Inst.FamName;
            NGUITools.SetActive(m_FamBase, true); 
        }
        else
        {
            NGUITools.SetActive(m_FamBase, false); 
        }
    }

    private void ChangeFamName(uint _uid, string _name)
    {
        // Compares against the player's family UID, so renames of other families leave the label
        // alone.
        if (PlayerInfo.Inst.FamUID == _uid)
        {
            m_FamName.text = _name;
        }
    }

    private void ChangeNickName(uint _uid, string _newName)
    {
        // 자신의 정보면
        if (PlayerInfo.Inst.m_UID == _uid)
        {
            m_NameLabel.text = _newName;
        }
    }

    #region 지갑 이벤트 - 메뉴바에서 이벤트 받아서 처리
    /// <summary>
    /// The event value is ignored, and both the compact and the extended labels reread PlayerInfo.
    /// </summary>
    private void OnChangeCash(int _cash)
    {
        m_CashLabel.text = String.Format("{0:N0}", PlayerInfo.Inst.Cash);
        m_ExtendCashLabel.text = String.Format("{0:N0}", PlayerInfo.Inst.Cash);
    }

    private void OnChangeGameMoney(int _gameMoney)
    {
        m_GameMoneyLabel.text = String.Format("{0:N0}", PlayerInfo.Inst.GameMoney);
        m_ExtendGameMoneyLabel.text = String.Format("{0:N0}", PlayerInfo.Inst.GameMoney);
    }

    private void OnChangeLuckyCoin(uint _luckyCoin)
    {
        m_ExtendLuckyCoinLabel.text = String.Format("{0:N0}", PlayerInfo.Inst.Mileage);
    }

    private void OnChangeGold(uint _gold)
    {
        m_ExtendGoldLabel.text = String.Format("{0:N0}", PlayerInfo.Inst.Gold);
    }
    #endregion

    public void CharacterInfoOpen()
    {
        CharacterInfo_UI.Inst.Open(PlayerInfo.Inst.m_UID);
    }

    public void OnStateButton()
    {
        UIManager.Inst.Notice("캐릭터 상세정보 보기기능은 현재 미구현 상태입니다.", NoticeType.Normal);
    }

    public void CashRechargeButton()
    {
        UIManager.Inst.Notice("캐시 충전기능은 현재 미구현 상태입니다.", NoticeType.Normal);
    }

    #region 확장지갑 On/Off
    /// <summary>
    /// Only one of the two wallet panels is active at a time.
    /// </summary>
    public void ExtendOn()
    {
        m_NormalWallet.SetActive(false);
        m_ExtendWallet.SetActive(true);
    }

    public void ExtendOff()
    {
        m_NormalWallet.SetActive(true);
        m_ExtendWallet.SetActive(false);
    }
    #endregion
}
