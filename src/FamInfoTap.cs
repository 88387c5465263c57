/*
 * Shows a fam's profile tab. Awake looks up child labels, buttons and the point gauge by object
 * name. SetFamInfo stores the fam and refreshes everything. UpdateButton chooses which of five
 * buttons to show from the player's relation to that fam. UpdateButton also runs whenever EventHub
 * raises OnFamButtonUpdate; the tab subscribes in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;

public class FamInfoTap : MonoBehaviour {

    FamInfo m_FamInfo = null;

    UISlider m_PointGauge;

    UILabel m_Point;
    UILabel m_FamName;
    UILabel m_MasterName;
    UILabel m_MemberCount;
    UILabel m_Introduction;
    UILabel m_Day;

    GameObject m_JoinButton;
    GameObject m_JoinCancelButton;
    GameObject m_LeaveButton;
    GameObject m_BreakUpButton;
    GameObject m_OptionButton;
    GameObject m_InputIntro;

    private void Awake()
    {
        Transform tr = this.transform;

        // Each of these child names must exist under this object; otherwise FindChild returns null
        // and the GetComponent call throws.
        m_FamName = tr.FindChild("FamName").GetComponent<UILabel>();
        m_MasterName = tr.FindChild("FamMaster").GetComponent<UILabel>();
        m_MemberCount = tr.FindChild("MemberCount").GetComponent<UILabel>();
        m_Day = tr.FindChild("Day").GetComponent<UILabel>();
        m_Point = tr.FindChild("Point").GetComponent<UILabel>();
        m_Introduction = tr.FindChild("Introduction").GetComponent<UILabel>();

        m_PointGauge = tr.GetComponentInChildren<UISlider>();

        m_JoinButton = tr.Find("Join").gameObject;
        m_JoinCancelButton = tr.Find("CancelJoin").gameObject;
        m_LeaveButton = tr.Find("Leave").gameObject;
        m_BreakUpButton = tr.Find("BreakUp").gameObject;

        m_InputIntro = tr.Find("IntroductionInput").gameObject;
        m_OptionButton = tr.Find("Option").gameObject;

        EventHub.Inst.OnFamButtonUpdate += UpdateButton;
    }

    void OnDestroy()
    {
        // Unsubscribing keeps EventHub from calling UpdateButton on a destroyed tab.
        EventHub.Inst.OnFamButtonUpdate -= UpdateButton;
    }

    public void SetIntroduction(string _str)
    {
        m_Introduction.text = _str;
    }

    public void SetFamInfo(FamInfo _info)
    {
        m_FamInfo = _info;

        if(PlayerInfo.Inst.FamAdministrator)
            NGUITools.SetActive(m_InputIntro, true);
        else
            NGUITools.SetActive(m_InputIntro, false);


        UpdateFamInfo();
    }

    private void UpdateFamInfo()
    {
        // Logs and returns without touching any label or button when no fam has been set.
        if (m_FamInfo == null)
        {
            DEBUG.Log("팸정보가 없습니다(FamInfoTap)");
            return;
        }

        m_FamName.text = string.Format(TextManager.Inst.GetText(TextEnum.Fam_FamGrade), m_FamInfo.Level, m_FamInfo.FamName);
        m_MasterName.text = m_FamInfo.FamMasterName;
        m_Day.text = string.Format("{0:yyyy.MM.dd}", m_FamInfo.OrganizationDay);
        m_Introduction.text = m_FamInfo.Introduction;
        m_MemberCount.text = string.Format("{0} / {1}", m_FamInfo.NowMemberCount, m_FamInfo.MaxMemberCount);

        // GetFamExp(level) is used as the point count where that level starts, so the gauge covers
        // only the current level's span. Example: 1000 at level 3 and 2500 at level 4, with
        // NowFamPoint 1600, give 600 / 1,500 and a gauge value of 0.4.
        int maxExp = BinaryDataReader.GetFamExp(m_FamInfo.Level + 1);
        int nowExp = BinaryDataReader.GetFamExp(m_FamInfo.Level);
        int totalExp = maxExp - nowExp;
        int currentExp = m_FamInfo.NowFamPoint - nowExp;

        // totalExp and currentExp are computed before this check but are used only when a next
        // level exists.
        if (maxExp == -1) // 팸 최대 경험치
        {
            m_Point.text = "Max";
            m_PointGauge.value = 1.0f;
        }
        else
        {
            m_Point.text = string.Format("{0} / {1}", CustomFunction.ConvertToStringWithComma(currentExp), CustomFunction.ConvertToStringWithComma(totalExp));
            // Float division so the slider gets a fraction of the level span rather than an
            // integer quotient.
            m_PointGauge.value = (float)currentExp / (float)totalExp;
        }

        UpdateButton();
    }

    /// <summary>
    /// Relies on m_FamInfo having been set through SetFamInfo. Five layouts: the master of this fam
    /// sees break-up and option, a member sees leave, a player in another fam sees nothing, a
    /// player without a fam whose FamUID matches sees cancel-join, and everyone else sees join.
    /// </summary>
    private void UpdateButton()
    {
        if (PlayerInfo.Inst.IsFam == true)
        {
            if (PlayerInfo.Inst.m_UID == m_FamInfo.MasterUID)
            {
                // 팸마니까 가입 & 가입취소 & 팸원 버튼을 숨김
                NGUITools.SetActive(m_JoinButton, false);
                NGUITools.SetActive(m_JoinCancelButton, false);
                NGUITools.SetActive(m_LeaveButton, false);
                NGUITools.SetActive(m_BreakUpButton, true);

                NGUITools.SetActive(m_OptionButton, true);
            }
            else if (PlayerInfo.Inst.FamUID == m_FamInfo.FamUID)
            {
                // 팸원이니까 가입 & 가입취소 버튼 숨김. 팸탈퇴 버튼 켬
                NGUITools.SetActive(m_JoinButton, false);
                NGUITools.SetActive(m_JoinCancelButton, false);
                NGUITools.SetActive(m_LeaveButton, true);
                NGUITools.SetActive(m_BreakUpButton, false);
                NGUITools.SetActive(m_OptionButton, false);
            }
            else
            {
                NGUITools.SetActive(m_JoinButton, false);
                NGUITools.SetActive(m_JoinCancelButton, false);
                NGUITools.SetActive(m_LeaveButton, false);
                NGUITools.SetActive(m_BreakUpButton, false);
                NGUITools.SetActive(m_OptionButton, false);
            }
        }
        else
        {
            if (PlayerInfo.Inst.FamUID == m_FamInfo.FamUID)
            {
                // 가입 중인 상태니까
                NGUITools.SetActive(m_JoinButton, false);
                NGUITools.SetActive(m_JoinCancelButton, true);
                NGUITools.SetActive(m_LeaveButton, false);
                NGUITools.SetActive(m_BreakUpButton, false);
                NGUITools.SetActive(m_OptionButton, false);
            }
            else
            {
                // 팸 버튼만 보여줌
                NGUITools.SetActive(m_JoinButton, true);
                NGUITools.SetActive(m_JoinCancelButton, false);
                NGUITools.SetActive(m_LeaveButton, false);
                NGUITools.SetActive(m_BreakUpButton, false);
                NGUITools.SetActive(m_OptionButton, false);
            }
        }
    }
}
