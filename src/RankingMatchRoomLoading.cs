/*
 * Fills the ranking room-loading screen on Start. It clamps today's play count, finds the player
 * in the group ranking, picks a seven-row window for RankingWrap, shows the group badge, and saves
 * grade and rank to PlayerPrefs.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class RankingMatchRoomLoading : MonoBehaviour
{
    public RankingMatchWrap RankingWrap;

    public UISprite GroupSprite;
    public UILabel GroupLabel;

    public UILabel Today;
    public UILabel Season;

    uint m_dayMaxPlayCount = 5;

    // Use this for initialization
    void Start()
    {
        uint playTime = PlayerInfo.Inst.TodayPlayTime;
        if (playTime > m_dayMaxPlayCount)
            playTime = m_dayMaxPlayCount;

        Today.text = playTime.ToString();
        Season.text = m_dayMaxPlayCount.ToString();

        Dictionary<uint, LadderUserInfo> rankingInfoList = RankingManager.Inst.GetGroupRanking();
        LadderUserInfo[] rankingInfo = new LadderUserInfo[rankingInfoList.Count];
        rankingInfoList.Values.CopyTo(rankingInfo, 0);

        // myIndex is one-based; 0 means the player is absent, which leaves the list unfilled.
        int myIndex = 0;
        int startIndex = 0;

        for (int i = 0; i < rankingInfo.Length; i++)
        {
            if (rankingInfo[i].UID == PlayerInfo.Inst.m_UID)
            {
                myIndex = i + 1;
                break;
            }
        }

        if(myIndex == 0)
        {
            DEBUG.Log("해당 그룹에 플레이어의 정보가 없습니다.");
        }
        else
        {
            // Same window rule as RankingMatchPopup: 20 entries with myIndex 10 give startIndex 6,
            // placing the player fourth of seven rows.
            if (myIndex < 4 || rankingInfo.Length <= 7) {
                startIndex = 0;
            }
            else if (myIndex > rankingInfoList.Count - 3)
            {
                startIndex = rankingInfoList.Count - 7;
            }
            else if (rankingInfo.Length < myIndex + 3)
            {
                startIndex = rankingInfo.Length - 7;
            }
            else {
                startIndex = myIndex - 4;
            }

            int infoCount = rankingInfo.Length < 7 ? rankingInfo.Length : 7;

            // Runs before SetItemInfo, which lays the children out in their current order from
            // startIndex.
            RankingWrap.SortBasedOnScrollMovement();
            RankingWrap.SetItemInfo(rankingInfoList.Values.ToList<LadderUserInfo>(), startIndex);
        }

        GroupLabel.text = RankingManager.Inst.GetGroupStr();
        if (rankingInfo.Length > 0)
        {
            GroupSprite.spriteName = ResourcesFileDefine.RankingMatch.GetGroupBadge(rankingInfo[0].LadderGrade);
            PlayerPrefs.SetInt("RankingMatchGrade", rankingInfo[0].LadderGrade);
        }
        // Stored after the list is filled, so the previous rank is still in place while
        // SetItemInfo runs.
        if (myIndex > 0)
            PlayerPrefs.SetInt("RankingMatchRank", rankingInfo[myIndex - 1].NowRank);

        // Resets the spring panel last, after SetItemInfo has moved the scroll view to the start
        // row.
        GetComponentInChildren<CustomSpringPanel>().Reset();
    }
}
