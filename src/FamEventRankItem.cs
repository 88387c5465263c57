/*
 * Draws one row of the fam event ranking and keeps one selected row across all instances through
 * the static currentItem. SetData fills the row from a member's data. OnClickItem moves the
 * highlight to this row and asks FamManager to preview that member.
 */
using UnityEngine;

public class FamEventRankItem : MonoBehaviour {

    static private FamEventRankItem currentItem;

    public UISprite spRank;
    public UISprite spGenderIcon;
    public UISprite spBack;
    public UISprite spSelect;

    public UILabel lbRank;
    public UILabel lbUserName;
    public UILabel lbScore;

    uint uid;

    private void Awake()
    {
        SelectItem(false);
    }

    private void SelectItem(bool isSelect)
    {
        spSelect.enabled = isSelect;
    }

    public void SetData(int rank, FamMemberInfo info)
    {
        uid = info.UID;
        // The local player's own row gets the highlighted background.
        spBack.spriteName = (info.UID == PlayerInfo.Inst.m_UID) ? "fam_event_slot_me" : "fam_event_slot";

        spRank.enabled = false;
        lbRank.enabled = false;

        // A member with no contribution shows a dash whatever rank it was given. Ranks 1 to 3 get
        // a sprite and higher ranks show the number.
        if (info.eventContribution > 0)
        {
            switch (rank)
            {
                case 1:
                    this.spRank.enabled = true;
                    this.spRank.spriteName = "ranking_tag_palce1";
                    break;
                case 2:
                    this.spRank.enabled = true;
                    this.spRank.spriteName = "ranking_tag_palce2";
                    break;
                case 3:
                    this.spRank.enabled = true;
                    this.spRank.spriteName = "ranking_tag_palce3";
                    break;
                default:
                    this.lbRank.enabled = true;
                    this.lbRank.text = rank.ToString();
                    break;
            }
        }
        else
        {
            lbRank.enabled = true;
            lbRank.text = "-";
        }

        this.spGenderIcon.spriteName = (info.Gender == GENDER.MALE) ? "ranking_tag_male" : "ranking_tag_female";
        this.lbUserName.text = info.NickName;
        // N0 adds group separators and no decimals, e.g. 12345 becomes 12,345 under an English
        // culture.
        this.lbScore.text = info.eventContribution.ToString("N0");
    }

    public void OnClickItem()
    {
        // Clicking the already selected row does nothing, so the preview is not requested again.
        if (FamEventRankItem.currentItem == this)
            return;

        FamManager.Inst.Preview(uid);

        if (FamEventRankItem.currentItem != null)
        {
            currentItem.SelectItem(false);
        }

        this.SelectItem(true);
        FamEventRankItem.currentItem = this;
    }
}
