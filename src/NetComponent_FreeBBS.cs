/// <summary>
/// Handles a community board's posts and comments over one request packet type and one reply packet
/// type. Each public method stores its arguments in fields, sets a request code from 1 to 6 and
/// calls OnComponent, which serializes only the fields that code needs. Fields keep their values
/// between calls, so OnComponent sends whatever was stored last. Replies are matched against the
/// board type stored by the latest request and dispatched by request code. They become Success or
/// Failure calls, or text and comment records passed to EventHub.
/// </summary>
public class NetComponent_FreeBBS : EventComponent_SuccessOrFailure
{
    /// boardNUmber:
    ///     1 - 딴지 게시판
    ///     2 - 부탁 해결 사항 게시판

    byte m_bbsType;           // 게시판 종류
    /// <summary>
    /// Request code from 1 to 6, set by the last public call; it selects which fields OnComponent
    /// writes.
    /// </summary>
    byte m_reqType;           // 전송할 패킷 종류
    ulong m_textUID;          // UID
    string m_title;           // 제목
    string m_context;         // 게시글
    /// <summary>
    /// Holds the character count of m_context, not its byte count. A string longer than 65,535
    /// characters wraps when cast, so 70,000 characters is stored as 4,464.
    /// </summary>
    ushort m_contextLength;   // 글의 크기
    ulong m_commentUID;       // 댓글의 UID
    uint m_commentType;       // 댓글의 속성

    //----------------------------------
    public NetComponent_FreeBBS()
    {
        m_PacketListner.AddPacketProc(PacketType.SC_ANS_FREEBBS, Recv);
    }

    //----------------------------------
    protected override void OnComponent()
    {
        base.OnComponent();

        Packet packet = new Packet();
        packet.Refresh();
        packet.Type = (int)PacketType.CS_REQ_FREEBBS;
        packet.Write(NetworkManager.Network_Key);
        // Every request starts with the request code and the board type, and Recv expects each
        // reply to open with the same two bytes.
        packet.Write(m_reqType);
        packet.Write(m_bbsType);

        switch (m_reqType)
        {
            case 1: // 텍스트 쓰기
                packet.Write(m_textUID);
                // Posts put the title and body in fixed 200-byte and 1000-byte fields, while
                // comment writes below send the body without a size argument.
                packet.Write(m_title, 200);
                packet.Write(m_contextLength);
                packet.Write(m_context, 1000);
                break;

            case 2: // 텍스트 삭제
                packet.Write(m_textUID);
                break;

            case 3: // 텍스트 리스트 획득
                packet.Write(m_textUID);                       // 마지막 요청 UID
                // The board number is sent so that RecvShowTextList can check the reply against
                // CommunityBoard.UniqueNumber.
                packet.Write(CommunityBoard.UniqueNumber);     // 게시판 고유 번호
                break;

            case 4: // 댓글 쓰기
                packet.Write(m_textUID);
                packet.Write(m_commentUID);
                packet.Write(m_commentType);
                packet.Write(m_contextLength);
                packet.Write(m_context);
                break;

            case 5: // 댓글 삭제
                packet.Write(m_commentUID);
                break;

            case 6: // 댓글 리스트 획득
                packet.Write(m_textUID);
                break;
        }

        packet.Send();
    }

    //----------------------------------
    public void WriteText(byte bbsType, ulong textUID, string title, string context)
    {
        m_reqType = 1;
        m_bbsType = bbsType;
        m_textUID = textUID;
        m_title = title;
        m_context = context;
        m_contextLength = (ushort)context.Length;
        OnComponent();
    }

    //----------------------------------
    public void DeleteText(byte bbsType, ulong textUID)
    {
        m_reqType = 2;
        m_bbsType = bbsType;
        m_textUID = textUID;
        OnComponent();
    }

    //----------------------------------
    public void ShowTextList(byte bbsType, ulong lastTextUID)
    {
        m_reqType = 3;
        m_bbsType = bbsType;
        m_textUID = lastTextUID;
        OnComponent();
    }

    //----------------------------------
    public void WriteComment(byte bbsType, ulong textUID, ulong commentUID, int commentType, string context = "")
    {
        m_reqType = 4;
        m_bbsType = bbsType;
        m_textUID = textUID;
        m_commentUID = commentUID;
        m_commentType = (uint)commentType;
        m_context = context;
        m_contextLength = (ushort)context.Length;
        OnComponent();
    }

    //----------------------------------
    public void DeleteComment(byte bbsType, ulong commentUID)
    {
        m_reqType = 5;
        m_bbsType = bbsType;
        m_commentUID = commentUID;
        OnComponent();
    }

    //----------------------------------
    public void ShowCommentList(byte bbsType, ulong textUID)
    {
        m_reqType = 6;
        m_bbsType = bbsType;
        m_textUID = textUID;
        OnComponent();
    }

    //----------------------------------
    void Recv(Packet pac)
    {
        byte reqType = pac.ReadAsUInt08();
        // A reply for a board type other than the one in the last request is dropped after its
        // first two bytes. If two board types are requested back to back, replies for the first
        // are ignored.
        if (pac.ReadAsUInt08() != m_bbsType)
            return;

        switch (reqType)
        {
            case 1: // 텍스트 쓰기            
                RecvWriteText(pac);
                break;

            case 2: // 텍스트 삭제
                RecvDeleteText(pac);
                break;

            case 3: // 텍스트 리스트 얻기
                RecvShowTextList(pac);
                break;

            case 4: // 댓글 쓰기
                RecvWriteComment(pac);
                break;

            case 5: // 댓글 삭제
                RecvDeleteComment(pac);
                break;

            case 6: // 댓글 리스트 획득
                RecvShowCommentList(pac);
                break;
        }
    }

    //----------------------------------
    void RecvWriteText(Packet pac)
    {
        byte result = pac.ReadAsUInt08();

        switch (result)
        {
            case 1: // 성공
                Success();
                break;

            case 2: // 실패
                Failure();
                break;

            default:
                // Result codes other than 1 or 2 are reported as Failure with Int32.MinValue,
                // which keeps them apart from a plain code-2 failure.
                Failure(System.Int32.MinValue);
                break;
        }
    }

    //----------------------------------
    void RecvDeleteText(Packet pac)
    {
        byte result = pac.ReadAsUInt08();

        switch (result)
        {
            case 1: // 성공
                Success();
                break;

            case 2: // 실패
                Failure();
                break;
            default:
                Failure(System.Int32.MinValue);
                break;
        }
    }

    //----------------------------------
    void RecvShowTextList(Packet pac)
    {
        // Each reply carries one post, and posts for another board number are skipped.
        if (pac.ReadAsUInt32() != CommunityBoard.UniqueNumber)
            return;

        FreeBBSTextData textData = new FreeBBSTextData();
        textData.TextUID = pac.ReadAsUInt64();
        textData.VisualUID = pac.ReadAsUInt64();
        textData.WriterUID = pac.ReadAsUInt32();
        textData.WriterName = pac.ReadAsString(60);
        ushort figureLength = pac.ReadAsUInt16();
        // A zero figure length leaves Costume unset. Otherwise the length is in characters and
        // twice that many bytes are read, so a length of 12 reads 24 bytes.
        if (figureLength != 0)
        {
            string figure = pac.ReadAsString(figureLength * 2);
            textData.Costume = CustomFunction.GetFigure(figure);
        }
        // The date, title and body follow in that order. The body length prefix is in characters,
        // so its byte count is doubled.
        textData.WrittenDay = pac.ReadAsString(60);
        textData.Title = pac.ReadAsString(200);
        ushort ContextLength = pac.ReadAsUInt16();
        textData.Context = pac.ReadAsString(ContextLength * 2);
        textData.CommentCount = pac.ReadAsUInt32();
        textData.LikeCount = pac.ReadAsUInt32();

        EventHub.SetFreeBBSTextData(textData);
    }

    //----------------------------------
    void RecvWriteComment(Packet pac)
    {
        byte result = pac.ReadAsUInt08();

        switch (result)
        {
            case 1: // 성공
                Success();
                break;

            case 2: // 실패
                Failure();
                break;

            default:
                Failure(System.Int32.MinValue);
                break;
        }
    }

    //----------------------------------
    void RecvDeleteComment(Packet pac)
    {
        byte result = pac.ReadAsUInt08();

        switch (result)
        {
            case 1: // 성공
                Success();
                break;

            case 2: // 실패
                Failure();
                break;

            default:
                Failure(System.Int32.MinValue);
                break;
        }
    }

    //----------------------------------
    void RecvShowCommentList(Packet pac)
    {
        // Each reply carries one comment. The name and date here are 30-byte fields, half the 60
        // bytes used in the text list.
        FreeBBSCommentData data = new FreeBBSCommentData();
        data.TextUID = pac.ReadAsUInt64();
        data.CommentUID = pac.ReadAsUInt64();
        data.WriterUID = pac.ReadAsUInt32();
        data.WriterName = pac.ReadAsString(30);
        ushort costumeLength = pac.ReadAsUInt16();
        // As in the text list, comment costume and context lengths are in characters, so twice
        // that many bytes are read.
        string Costume = pac.ReadAsString(costumeLength * 2);
        // Unlike the text list, the figure is parsed even when its length is zero.
        data.Costume = CustomFunction.GetFigure(Costume);
        data.WrittenDay = pac.ReadAsString(30);
        ushort ContextLength = pac.ReadAsUInt16();
        data.Context = pac.ReadAsString(ContextLength * 2);
        data.CommentType = pac.ReadAsUInt32();

        EventHub.SetFreeBBSCommentData(data);
    }
}
