using System.Collections.Generic;

/// <summary>
/// 대기실 관련(유저 이동, 채팅, 변신등)등에 대한 Notify 이벤트를 단일로 처리(싱글톤 처럼 사용)
/// </summary>
public class NetScenario_WaitingRoomNotify : UnityEngine.MonoBehaviour
{
    #region 변수 선언부

    NetComponent_WaitingRoomNotify m_net;

    // 핑 동기화 객체
    private PingRendering m_pingRendering;

    // 무자열 타이머 랭킹시간 상대방에게 요청할 uid 스택
    private List<uint> m_requestRankingRoomTimeUserList = new List<uint>();
    
    #endregion // end 변수선언부

    #region 초기화 함수

    void Awake()
    {
        // May be null if no PingRendering exists when this wakes. AnsStrength then does nothing.
        m_pingRendering = FindObjectOfType<PingRendering>();

        m_net = new NetComponent_WaitingRoomNotify();

        EventHub.Inst.OnSendNetStrength += SendStrength;
        EventHub.Inst.OnRoomAnsNetStrength += AnsStrength;
        EventHub.Inst.OnRoomReqNetStrength += ReqStrength;
        EventHub.Inst.OnSendChangeTitle += ChangeTitle;
        EventHub.Inst.OnSendWaitingRoomMessage += SendWaitingRoomMessage;
        // Requesters are queued here and drained in one batch by
        // GetRequestRankingRoomTimeUserList.
        EventHub.Inst.OnStockRequestRankingRoomTime += StockRequestRankingRoomTime;
        EventHub.Inst.OnSendRankingRoomTime += SendRankingRoomTime;
    }

    #endregion // end 초기화 함수

    #region 핑 정보 전달받기(setroomuser.ping)

    // 핑정보 보내기
    void SendStrength(int slotNumber, int strength)
    {
        m_net.SendStrength(slotNumber, strength);
    }

    void AnsStrength()
    {
        if (m_pingRendering != null)
        {
            m_pingRendering.SendPing();
        }
    }

    void ReqStrength()
    {
        m_net.ReqStrength();
    }

    #endregion // end 핑 정보 전달받기(NotBroadingPrcs::setroomuser.ping)

    #region 칭호 전환(대기실에서, 업적)

    /// <summary>
    /// 칭호 전환후 접속한 브로드케스팅 대기실에 있는 대상들에게 보내기
    /// NotBroadingPrcs::movetitle
    /// </summary>
    /// <param name="_uid">전환대상 uid</param>
    /// <param name="_title1">칭호1</param>
    /// <param name="_title2">칭호2</param>
    /// <param name="_title3">칭호3</param>
    public void ChangeTitle(uint _uid, int _title1, int _title2, int _title3)
    {
        m_net.SendChangeTitle(_uid, _title1, _title2, _title3);
    }

    #endregion // end 칭호 전환(대기실에서, NotBroadingPrcs::movetitle)

    /// <summary>
    /// 대기실 챗 메시지 전달 이벤트
    /// NotBroadingPrcs::chat
    /// </summary>
    private void SendWaitingRoomMessage(string message, string targetUser)
    {
        m_net.SendWaitingRoomMessage(message, targetUser);
    }

    #region 무자열 하기 타이머(게임 시간)

    /// <summary>
    /// 무자열 하기를 하기 위한 랭킹 타이머 요청하기(NotBroadingPrcs::setrankingtime)
    /// </summary>
    public void RequestRankingRoomTime()
    {
        m_net.RequestRankingRoomTime();
    }

    /// <summary>
    /// 타이머 예약
    /// </summary>
    private void StockRequestRankingRoomTime(uint uid)
    {
        // Duplicates are dropped so each uid is answered once per batch.
        if (!m_requestRankingRoomTimeUserList.Contains(uid))
        {
            m_requestRankingRoomTimeUserList.Add(uid);
        }
    }

    /// <summary>
    /// 요청 스택 꺼내기
    /// </summary>
    public void GetRequestRankingRoomTimeUserList(out uint[] uidArray)
    {
        uidArray = m_requestRankingRoomTimeUserList.ToArray();
        m_requestRankingRoomTimeUserList.Clear();
    }

    /// <summary>
    /// 랭킹 타이머 보내기(NotBroadingPrcs::rankingtimesender)
    /// </summary>
    /// <param name="uidArray">해당 타이머를 받을 유저 uid 리스트</param>
    /// <param name="times">보낼 타임</param>
    private void SendRankingRoomTime(uint[] uidArray, uint times)
    {
        m_net.SendRankingRoomTime(uidArray, times);
    }

    #endregion // end 무자열 하기 타이머(게임 시간)

    #region 소멸 함수

    void OnDestroy()
    {
        EventHub.Inst.OnSendNetStrength -= SendStrength;
        EventHub.Inst.OnRoomAnsNetStrength -= AnsStrength;
        EventHub.Inst.OnRoomReqNetStrength -= ReqStrength;
        EventHub.Inst.OnSendChangeTitle -= ChangeTitle;
        EventHub.Inst.OnSendWaitingRoomMessage -= SendWaitingRoomMessage;
        EventHub.Inst.OnStockRequestRankingRoomTime -= StockRequestRankingRoomTime;
        EventHub.Inst.OnSendRankingRoomTime -= SendRankingRoomTime;

        m_net.Dispose();
    }

    #endregion // end 소멸 함수
}
