/*
 * Handles the quiz game-mode network exchange. The constructor registers RecvGameMode and
 * RecvResult on m_PacketListner, and Dispose removes them. Info, Start, Decision and Spin each
 * build a CS_REQ_GAMEMODE packet with the network key, the mode and a QuizDataType sub-code.
 * Replies on SC_ANS_GAMEMODE are split by that sub-code, and each payload goes to the matching
 * public delegate. SC_NOTIFY_GAMERESULT delivers the final ranking to delegateIngameResult. Packet
 * reads are sequential, so each handler must read fields in exactly the order the server writes
 * them.
 */
using System.Collections.Generic;
using UnityEngine;

// OX퀴즈 시작
public class NetScenario_IngameQuiz : EventComponent_SuccessOrFailure
{
    public delegate void DelegateDefault();
    /// <summary>
    /// Receives the quiz IDs and the chance IDs in the order they appear in the INFO reply.
    /// </summary>
    public delegate void DelegateInfo(uint[] quizIDs, uint[] chanceIDs);
    public delegate void DelegateQuizStart(int quizIndex, bool isChance, uint chanceUID, uint chanceID, uint chanceQuizeID);
    public delegate void DelegateQuizResult(string answer, bool isChance, uint chanceUID, QuizUserData[] userDatas);
    public delegate void DelegateUseChance(uint UID);
    public delegate void DelegateQuizOrderUser(uint UID, int order);
    public delegate void DelegateIngameResult(ResultSlot[] slot);

    /// <summary>
    /// Private, so it can only be set through Info. It is cleared after its first INFO reply, so
    /// each Info call gets at most one callback.
    /// </summary>
    DelegateInfo delegateInfo; // 방 안으로 입장했을 때 정보를 받을 델리게이트
    public DelegateQuizStart delegateQuizStart;       // 퀴즈 시작 시 쓰일 델리게이트
    public DelegateQuizResult delegateQuizResult;     // 퀴즈 정답 발표 시 쓰일 델리게이트
    public DelegateUseChance delegateUseChance;       // 찬스 사용 비율 델리게이트
    public DelegateQuizOrderUser delegateQuizOrderUser;     // 대기열 순서 보내주는 델리게이트
    public DelegateIngameResult delegateIngameResult; // 게임 결과 받을 델리게이트
    public DelegateDefault delegateSpin; // SC_SPIN 델리게이트

    //==============================================================================
    /// <summary>
    /// 통신 처리 객체 생성 (메세지 패킷 프로시저 설정)
    /// </summary>
    public NetScenario_IngameQuiz()
    {
        // Registering here means the object handles replies as soon as it is created. Dispose must
        // run to take both handlers off the listener.
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_GAMEMODE, RecvGameMode);
        m_PacketListner.AddPacketProc(PacketType.SC_NOTIFY_GAMERESULT, RecvResult);
    }

    /// <summary>
    /// 통신 처리 객체 소멸 (메세지 패킷 프로시저 제거)
    /// </summary>
    public override void Dispose()
    {
        // Removes the same method groups the constructor added. Without these calls, the handlers
        // would stay registered after Dispose.
        m_PacketListner.RemovePacketProc(PacketType.SC_ANS_GAMEMODE, RecvGameMode);
        m_PacketListner.RemovePacketProc(PacketType.SC_NOTIFY_GAMERESULT, RecvResult);
        base.Dispose();
    }

    // 게임모드 받았을 때 처리
    private void RecvGameMode(Packet _pac)
    {
        // A leading UInt16 selects the game mode. Only QUIZ_KING and QUIZ_TEAM are parsed; any
        // other mode is logged and the rest of the packet is not read.
        GAMEMODE nManageMode = (GAMEMODE)_pac.ReadAsUInt16();	// 게임모드 파싱
        switch (nManageMode)
        {
            case GAMEMODE.QUIZ_KING:
            case GAMEMODE.QUIZ_TEAM:

                // This sub-code byte decides how the remaining fields are laid out.
                byte mode = _pac.ReadAsUInt08();
                switch (mode)
                {
                    case (byte)QuizDataType.INFO:     // INFO
                        // If no delegate is set, the payload is not read and nothing is reported.
                        if (delegateInfo != null)
                        {
                            // The layout is a count byte, that many UInt32 quiz IDs, then a count
                            // byte and that many UInt32 chance IDs. For example, a count of 3
                            // followed by three UInt32 values gives a three-element quizID array.
                            // Each list holds at most 255 IDs.
                            short quizCount = _pac.ReadAsUInt08();
                            uint[] quizID = new uint[quizCount];
                            for (int i = 0; i < quizCount; i++)
                            {
                                quizID[i] = _pac.ReadAsUInt32();
                            }
                            short chanceCount = _pac.ReadAsUInt08();
                            uint[] chanceID = new uint[chanceCount];
                            for (int i = 0; i < chanceCount; i++)
                            {
                                chanceID[i] = _pac.ReadAsUInt32();
                            }
                            delegateInfo(quizID, chanceID);
                            // A later INFO reply is ignored unless Info is called again.
                            delegateInfo = null;
                        }

                        break;
                    case (byte)QuizDataType.QUIZ_START:
                        if (delegateQuizStart != null)
                        {
                            int quizIndex = (int)_pac.ReadAsUInt08();
                            // A flag byte of 1 means a chance round; any other value means a
                            // normal round.
                            bool isChance = _pac.ReadAsUInt08() == 1 ? true : false;
                            uint chanceUID = _pac.ReadAsUInt32();
                            uint chanceID = _pac.ReadAsUInt32();
                            uint chanceQuizeID = _pac.ReadAsUInt32();
                            delegateQuizStart(quizIndex, isChance, chanceUID, chanceID, chanceQuizeID);
                        }
                        break;
                    case (byte)QuizDataType.QUIZ_DECISION:
                        if (delegateQuizResult != null)
                        {
                            // The fields are the answer string, a chance flag byte, the chance
                            // user's UID, then a byte count of per-user records.
                            string answer = _pac.ReadAsString(200);
                            bool isChance = _pac.ReadAsUInt08() == 1 ? true : false;
                            uint chanceUID = _pac.ReadAsUInt32();
                            int count = (int)_pac.ReadAsUInt08();
                            QuizUserData[] datas = new QuizUserData[count];

                            for (int i = 0; i < count; i++)
                            {
                                // Each record holds a UID, total gold, that user's answer, a rank
                                // byte and a signed gold change. The change is read as Int32, so
                                // it can be negative.
                                QuizUserData data = new QuizUserData();
                                data.UID = _pac.ReadAsUInt32();
                                data.amountGold = _pac.ReadAsUInt32();
                                data.rightAnswer = _pac.ReadAsString(200);
                                data.rank = _pac.ReadAsUInt08();
                                data.increaseGold = _pac.ReadAsInt32();
                                datas[i] = data;
                            }
                            delegateQuizResult(answer, isChance, chanceUID, datas);
                        }
                        break;
                    case (byte)QuizDataType.QUIZ_CHANCE_USE_PERCENT:
                        if (delegateUseChance != null)
                        {
                            uint uid = _pac.ReadAsUInt32();
                            delegateUseChance(uid);
                        }
                        break;
                    // QUIZ_SPIN carries no payload; the delegate is just invoked.
                    case (byte)QuizDataType.QUIZ_SPIN:
                        {
                            if (delegateSpin != null)
                            {
                                delegateSpin();
                            }
                        }
                        break;
                    case (byte)QuizDataType.QUIZ_ORDER_USER:
                        {
                            if (delegateQuizOrderUser != null)
                            {
                                uint uid = _pac.ReadAsUInt32();
                                // The queue position is a single byte, so it ranges from 0 to 255.
                                int order = _pac.ReadAsUInt08();
                                delegateQuizOrderUser(uid, order);
                            }
                        }
                        break;
                }
                break;

            default:
                Debug.LogError("RecvGameMode Different Mode Data : " + nManageMode.ToString());
                break;
        }
    }

    // 게임 결과 받았을 때 처리
    private void RecvResult(Packet _pac)
    {
        // Result packets use the same UInt16 mode prefix as RecvGameMode.
        GAMEMODE nManageMode = (GAMEMODE)_pac.ReadAsUInt16();	// 게임모드 파싱
        switch (nManageMode)
        {
            case GAMEMODE.QUIZ_KING:
            case GAMEMODE.QUIZ_TEAM:
                // A count byte is followed by that many fixed-layout slot records.
                byte count = _pac.ReadAsUInt08();
                ResultSlot[] slot = new ResultSlot[count];

                for (int i = 0; i < count; i++)
                {
                    ResultSlot s = new ResultSlot();
                    s.Slot = _pac.ReadAsUInt08();
                    s.Rank = _pac.ReadAsUInt08();
                    s.Score = _pac.ReadAsUInt32();
                    s.Beat = (int)_pac.ReadAsUInt32();
                    s.MagicGauge = (int)_pac.ReadAsUInt32();
                    s.ItemType = _pac.ReadAsUInt08();
                    s.ItemID = (int)_pac.ReadAsUInt32();
                    s.ItemExpration = _pac.ReadAsUInt08();
                    // The 32-bit flag word is expanded into a 32-entry bool array. Each position j
                    // is filled by CustomFunction.ReadBit, so callers can index flags instead of
                    // masking.
                    uint flag = _pac.ReadAsUInt32();
                    s.Flag = new bool[32];

                    for (int j = 0; j < 32; j++)
                    {
                        s.Flag[j] = CustomFunction.ReadBit(flag, j);
                    }
                    slot[i] = s;
                }
                List<ResultSlot> list = new List<ResultSlot>(slot);

                // Sorts ascending by Rank, so ranks that arrive as 3, 1, 2 are delivered as 1, 2,
                // 3. List.Sort is not stable, so slots with equal ranks may change relative order.
                list.Sort(delegate(ResultSlot x, ResultSlot y)
                {
                    return x.Rank.CompareTo(y.Rank);
                });

                // If no listener is set, the parsed and sorted result is dropped.
                if (delegateIngameResult != null) delegateIngameResult(list.ToArray());

                break;

            default:
                Debug.LogError("QuizResult Different Mode Data : " + nManageMode.ToString());
                break;
        }
    }
    //==============================================================================
    /// <summary>
    /// 퀴즈 정보 요청
    /// </summary>
    public void Info(GAMEMODE mode, DelegateInfo callback)
    {
        // The callback is stored before sending so it is in place when the reply arrives. A second
        // Info call before that reply replaces the first callback.
        delegateInfo = callback;
        OnComponent();
        // 패킷 구성
        Packet pac = new Packet();

        pac.Refresh();									// 패킷 초기화
        pac.Type = (ushort)PacketType.CS_REQ_GAMEMODE;			// 패킷분류(필수!!)
        // Every request starts with the same header: network key, mode as UInt16, then the
        // QuizDataType sub-code byte.
        pac.Write(NetworkManager.Network_Key);        // 인증키 쓰기
        pac.Write((ushort)mode);
        pac.Write(((byte)QuizDataType.INFO));
        pac.Send();
    }
    // START 시작
    public void Start(GAMEMODE mode, bool chance, int quizIndex)
    {
        OnComponent();
        // 패킷 구성
        Packet pac = new Packet();

        pac.Refresh();									// 패킷 초기화
        pac.Type = (ushort)PacketType.CS_REQ_GAMEMODE;			// 패킷분류(필수!!)
        pac.Write(NetworkManager.Network_Key);        // 인증키 쓰기
        pac.Write((ushort)mode);
        pac.Write((byte)QuizDataType.QUIZ_START);
        // quizIndex is cast to a byte. Values above 255 wrap; for example, 256 is sent as 0.
        pac.Write(chance ? (byte)QuizDataType.QUIZ_START_CHANCE : (byte)QuizDataType.QUIZ_START_NOR);  // Nor면 2, 찬스면 1
        pac.Write((byte)quizIndex);
        pac.Send();
    }
    // DECISION 결정
    public void Decision(GAMEMODE mode, string rightAnswer)
    {
        OnComponent();
        // 패킷 구성
        Packet pac = new Packet();

        pac.Refresh();									// 패킷 초기화
        pac.Type = (ushort)PacketType.CS_REQ_GAMEMODE;			// 패킷분류(필수!!)
        pac.Write(NetworkManager.Network_Key);        // 인증키 쓰기
        pac.Write((ushort)mode);
        pac.Write(((byte)QuizDataType.QUIZ_DECISION));

        // If the length-bounded write reports failure, a popup is shown. The packet is sent either
        // way.
        if (pac.Write(rightAnswer, 100) == false)
        {
            UIManager.Inst.Popup_OK("RightAnswer Length OverCount", 0, 150, null);
        }
        pac.Send();
    }

    // SPIN 돌려!
    public void Spin(GAMEMODE mode)
    {
        OnComponent();
        // 패킷 구성
        Packet pac = new Packet();

        pac.Refresh();									// 패킷 초기화
        pac.Type = (ushort)PacketType.CS_REQ_GAMEMODE;			// 패킷분류(필수!!)
        pac.Write(NetworkManager.Network_Key);        // 인증키 쓰기
        pac.Write((ushort)mode);
        // Only the sub-code is sent. The server's QUIZ_SPIN reply then fires delegateSpin.
        pac.Write(((byte)QuizDataType.QUIZ_SPIN));
        pac.Send();
    }
    //==============================================================================
}
// OX퀴즈 끝
