/*
 * Draws one of four ranking lists from RankingManager into a fixed set of label rows. Enabling the
 * window asks RankingManager to refresh and resets the drawn count, so Update redraws on the next
 * frame. After that, Update redraws only when the current list's count differs from the count
 * recorded at the last draw. The Show methods switch the list and redraw at once. Rows past the
 * data are hidden, and an empty list shows a single no-data row.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The ranking window of the menu bar: the level, fam, couple and IQ tower rankings RankingManager received,
/// one list at a time, a row for each place from the first. Lists fill in as the server's pages
/// arrive, so the rows are drawn again whenever the shown list changes in size.
/// </summary>
public class RankingUI : MonoBehaviour
{
    public enum RankingType
    {
        LEVEL,
        FAM,
        COUPLE,
        IQ,
    }

    public UILabel m_Title;
    public UILabel[] m_Rows;

    private RankingType m_Type = RankingType.LEVEL;
    /// <summary>
    /// Count of entries at the last Draw. The value -1 never equals a real count, so it forces a
    /// redraw on the next Update.
    /// </summary>
    private int m_Shown = -1;

    void OnEnable()
    {
        RankingManager.Inst.RefreshRankings();
        // The reset comes after the refresh request, so the next Update redraws even when the list
        // is still empty: a count of 0 differs from -1.
        m_Shown = -1;
    }

    void Update()
    {
        // Only the count is compared. Entries that change value without changing the count stay as
        // last drawn until the type switches or the window is enabled again.
        if (Count() != m_Shown)
            Draw();
    }

    public void ShowLevel() { Show(RankingType.LEVEL); }
    public void ShowFam() { Show(RankingType.FAM); }
    public void ShowCouple() { Show(RankingType.COUPLE); }
    public void ShowIQ() { Show(RankingType.IQ); }

    private void Show(RankingType _type)
    {
        m_Type = _type;
        Draw();
    }

    public void Close()
    {
        UIManager.Inst.Remove(UITYPE.RANKING_UI);
    }

    private int Count()
    {
        switch (m_Type)
        {
            case RankingType.FAM: return RankingManager.Inst.FamRanking.Count;
            case RankingType.COUPLE: return RankingManager.Inst.CoupleRanking.Count;
            case RankingType.IQ: return RankingManager.Inst.IQRanking.Count;
            // LEVEL and any other value land here, matching the default branch in Draw.
            default: return RankingManager.Inst.LevelRanking.Count;
        }
    }

    private void Draw()
    {
        List<string> rows = new List<string>();
        switch (m_Type)
        {
            case RankingType.FAM:
                m_Title.text = TextManager.Inst.GetText(TextEnum.Ranking_TypeList07_FamPointRanking);
                foreach (FamRankingInfo info in RankingManager.Inst.FamRanking.Values)
                    rows.Add(string.Format("{0}. {1} Lv.{2} {3}", info.NowRank, info.FamName, info.FamLevel, info.FamPoint));
                break;
            case RankingType.COUPLE:
                m_Title.text = TextManager.Inst.GetText(TextEnum.Ranking_TypeList08_CouplePointRanking);
                foreach (CoupleRankingInfo info in RankingManager.Inst.CoupleRanking.Values)
                    rows.Add(string.Format("{0}. {1} & {2} {3}", info.CurrentRank, info.User1Name, info.User2Name, info.CouplePoint));
                break;
            case RankingType.IQ:
                m_Title.text = TextManager.Inst.GetText(TextEnum.Ranking_IQRanking);
                foreach (IQRankingInfo info in RankingManager.Inst.IQRanking.Values)
                    rows.Add(string.Format("{0}. {1} IQ.{2}", info.NowRank, info.NickName, info.IQ));
                break;
            default:
                m_Title.text = TextManager.Inst.GetText(TextEnum.Ranking_TypeList06_LevelRanking);
                foreach (LevelRankingInfo info in RankingManager.Inst.LevelRanking.Values)
                    rows.Add(string.Format("{0}. {1} Lv.{2}", info.NowRank, info.NickName, info.Level));
                break;
        }
        // With no entries one placeholder row appears, but m_Shown still records 0, so a later
        // page that brings entries triggers a redraw.
        if (rows.Count == 0)
            rows.Add(TextManager.Inst.GetText(TextEnum.Ranking_NoneData));
        for (int i = 0; i < m_Rows.Length; i++)
        {
            // Example: 3 entries and 10 labels fill rows 0 to 2 and hide rows 3 to 9. Entries
            // beyond the number of labels are never shown.
            m_Rows[i].text = i < rows.Count ? rows[i] : string.Empty;
            NGUITools.SetActive(m_Rows[i].gameObject, i < rows.Count);
        }
        m_Shown = Count();
    }
}
