/*
 * Requests one recorded play of a music track in a game mode and turns the server's reply into a
 * PlayData object. A caller sets the target with MusicData before the component runs. OnComponent
 * then sends the request, and RecvPlayData, registered in the constructor for the play-data
 * answer, reads the reply. The reply's mode picks ClassicMode or BubbleMode. Both parse a
 * slash-separated detail string: the first segment is the costume, and each later segment is one
 * judged note. A failure result instead stores an empty, unavailable record for the requested mode
 * through DataError.
 */
using UnityEngine;

public class NetComponent_ReqPlayData : EventComponent_SuccessOrFailure
{
    /// <summary>
    /// Music ID sent with the request; DataError also copies it into the placeholder record.
    /// </summary>
    private int m_ID = 0;
    private GAMEMODE m_Mode;
    /// <summary>
    /// Chooses the request kind byte and whether a reward value is read from the reply.
    /// </summary>
    private bool m_isTopRecord = false;

    /// <summary>
    /// Set when the request is sent and cleared on every return path of RecvPlayData, including the
    /// early exit for reply kind 3.
    /// </summary>
    public bool m_isLoading = false;

    /// <summary>
    /// Last parsed or placeholder record; it keeps its old value when the reply is kind 3 or names
    /// a mode other than classic or bubble.
    /// </summary>
    public PlayData PlayData;

    public NetComponent_ReqPlayData()
        : base()
    {
        this.m_PacketListner.AddPacketProc(PacketType.SC_ANS_PLAYDATA, this.RecvPlayData);
    }

    protected override void OnComponent()
    {
        base.OnComponent();

        this.m_isLoading = true;

        Packet pac = new Packet();

        pac.Refresh();
        pac.Type = 381;
        pac.Write(NetworkManager.Network_Key);
        // A top-record request is sent as kind byte 2 and any other as 1, followed by the mode and
        // the music ID as unsigned 32-bit values.
        if (m_isTopRecord)
        {
            pac.Write((byte)2);
        }
        else
        {
            pac.Write((byte)1);
        }        
        pac.Write((uint)m_Mode);
        pac.Write((uint)m_ID);
        pac.Send();
    }

    /// <summary>
    /// Must be called before the component runs, because OnComponent reads these three fields to
    /// build the packet.
    /// </summary>
    public void MusicData(GAMEMODE _mode, int _musicID, bool _isTopRecord)
    {
        this.m_isTopRecord = _isTopRecord;
        this.m_Mode = _mode;
        this.m_ID = _musicID;
    }

    private void RecvPlayData(Packet _pac)
    {
        // Kind 3 is the kind NetComponent_ReqReward sends and expects on this same reply type;
        // here it only clears the loading flag, with no Success or Failure.
        int packetType = _pac.ReadAsUInt08();
        if(packetType == 3)
        {
            m_isLoading = false;
            return;
        }

        // On result 2 the placeholder record is stored before Failure fires, so listeners still
        // find PlayData set.
        int result = _pac.ReadAsUInt08();
        if(result == 2)
        {
            DataError();
            Failure();
            m_isLoading = false;
            return;
        }

        // The mode comes from the reply, not from m_Mode; an unhandled mode leaves PlayData
        // untouched and fires neither Success nor Failure.
        GAMEMODE eMode = (GAMEMODE)_pac.ReadAsUInt32();

        switch(eMode)
        {
            case GAMEMODE.INDIVIDUAL_CLASSIC:
                this.ClassicMode(_pac);
                break;

            case GAMEMODE.INDIVIDUAL_BUBBLE:
                this.BubbleMode(_pac);
                break;
        }
        m_isLoading = false;
    }

    /// <summary>
    /// Builds a zero-score, unavailable record for m_Mode and m_ID; for any other mode PlayData
    /// keeps its previous value.
    /// </summary>
    private void DataError()
    {
        switch (m_Mode)
        {
            case GAMEMODE.INDIVIDUAL_BUBBLE:
                PlayData_Bubble bubbleData = new PlayData_Bubble();
                bubbleData.Mode = GAMEMODE.INDIVIDUAL_BUBBLE;
                bubbleData.IsAvailable = false;
                bubbleData.TotalScore = 0;
                bubbleData.MusicID = m_ID;
                PlayData = bubbleData;
                break;
            case GAMEMODE.INDIVIDUAL_CLASSIC:
                PlayData_Classic classicData = new PlayData_Classic();
                classicData.Mode = GAMEMODE.INDIVIDUAL_CLASSIC;
                classicData.IsAvailable = false;
                classicData.TotalScore = 0;
                classicData.MusicID = m_ID;
                PlayData = classicData;
                break;
        }
    }

    /// <summary>
    /// Read order must match the reply: music ID, user UID, name and time as 60-length strings,
    /// total score, a reward only for top-record requests, then a detail string of up to 4096.
    /// </summary>
    private void ClassicMode(Packet _pac)
    {
        PlayData_Classic data = new PlayData_Classic();
        data.Mode = GAMEMODE.INDIVIDUAL_CLASSIC;
        data.MusicID = (int)_pac.ReadAsUInt32();
        data.UserUID = _pac.ReadAsUInt32();
        data.UserName = _pac.ReadAsString(60);
        data.Time = _pac.ReadAsString(60);
        data.TotalScore = _pac.ReadAsUInt32();
        if(m_isTopRecord)
        {
            data.Reward = (int)_pac.ReadAsUInt32();
        }        
        string strDetail = _pac.ReadAsString(4096);

        // For a detail "C/a/b" the split gives three parts: part 0 goes to Costume and parts 1 and
        // 2 become a two-entry note array, which is always parts minus one long.
        string[] a = strDetail.Split('/');

        data.Costume = this.Costume(a[0]);

        JudgePlayData_AddFever[] playData_Array = new JudgePlayData_AddFever[a.Length - 1];

        for (int i = 1; i < a.Length; ++i)
        {
            // Classic note segments carry four comma fields, fever included.
            playData_Array[i - 1] = this.ReadPlayDate_AddFever(a[i]);
        }
        data.PlayDataArray = playData_Array;
        data.IsAvailable = true;
        // CheckData runs after IsAvailable is set so that it can clear it again; IsTopRecord is
        // copied even onto records that CheckData rejects.
        CheckData(data);
        data.IsTopRecord = m_isTopRecord;
        this.PlayData = data;

        this.Success();
    }

    private void BubbleMode(Packet _pac)
    {
        PlayData_Bubble data = new PlayData_Bubble();
        data.Mode = GAMEMODE.INDIVIDUAL_BUBBLE;
        data.MusicID = (int)_pac.ReadAsUInt32();
        data.UserUID = _pac.ReadAsUInt32();
        data.UserName = _pac.ReadAsString(60);
        data.Time = _pac.ReadAsString(60);
        data.TotalScore = _pac.ReadAsUInt32();
        if(m_isTopRecord)
        {
            data.Reward = (int)_pac.ReadAsUInt32();
        }        
        string strDetail = _pac.ReadAsString(4096);

        string[] a = strDetail.Split('/');

        data.Costume = this.Costume(a[0]);

        // Bubble note segments carry only three comma fields.
        JudgePlayData[] playData_Array = new JudgePlayData[a.Length - 1];

        for (int i = 1; i < a.Length; ++i)
        {
            playData_Array[i - 1] = this.ReadPlayDate(a[i]);
        }
        data.PlayDataArray = playData_Array;
        data.IsAvailable = true;
        CheckData(data);
        data.IsTopRecord = m_isTopRecord;
        this.PlayData = data;

        this.Success();
    }

    private void CheckData(PlayData_Classic _data)
    {
        // A record with UID 0, no parsed costume or no note entries counts as empty: it is marked
        // unavailable and its score is zeroed.
        if(_data.UserUID == 0 || _data.Costume == null || _data.PlayDataArray.Length == 0)
        {
            _data.IsAvailable = false;
            _data.TotalScore = 0;
        }
    }

    private void CheckData(PlayData_Bubble _data)
    {
        if (_data.UserUID == 0 || _data.Costume == null || _data.PlayDataArray.Length == 0)
        {
            _data.IsAvailable = false;
            _data.TotalScore = 0;
        }
    }

    /// <summary>
    /// Expects at least eight comma fields: a figure ID resolved through ItemManager, six part IDs,
    /// then an accessory count followed by that many accessory IDs. For example,
    /// "1,2,3,4,5,6,7,2,10,11" adds accessories 10 and 11. With fewer than eight fields it returns
    /// null, which CheckData treats as missing data.
    /// </summary>
    private FigureChar Costume(string _str)
    {
        string[] n = _str.Split(',');

        if(n.Length < 8)
        {
            return null;
        }

        FigureChar data = new FigureChar();
        data.m_Figure = ItemManager.Item.GetFigureInfo(System.Convert.ToInt32(n[0]));
        data.m_Hair = System.Convert.ToInt32(n[1]);
        data.m_Face = System.Convert.ToInt32(n[2]);
        data.m_Tunic = System.Convert.ToInt32(n[3]);
        data.m_Pants = System.Convert.ToInt32(n[4]);
        data.m_Shoes = System.Convert.ToInt32(n[5]);
        data.m_Set = System.Convert.ToInt32(n[6]);

        int count = System.Convert.ToInt32(n[7]);
        if (count != 0)
        {
            for (int i = 0; i < count; ++i)
            {
                data.AddAcc = System.Convert.ToInt32(n[8 + i]);
            }
        }

        return data;
    }

    /// <summary>
    /// Reads score, judge and combo, in that order, from one comma-separated note segment.
    /// </summary>
    private JudgePlayData ReadPlayDate(string _str)
    {
        string[] str = _str.Split(',');

        JudgePlayData data = new JudgePlayData();
        data.Score = System.Convert.ToUInt32(str[0]);
        data.Judge = (MISSION_JUDGE)System.Convert.ToInt32(str[1]);
        data.Combo = System.Convert.ToUInt32(str[2]);

        return data;
    }

    /// <summary>
    /// Like ReadPlayDate, but fever is the third field and combo moves to the fourth.
    /// </summary>
    private JudgePlayData_AddFever ReadPlayDate_AddFever(string _str)
    {
        string[] str = _str.Split(',');

        JudgePlayData_AddFever data = new JudgePlayData_AddFever();
        data.Score = System.Convert.ToUInt32(str[0]);
        data.Judge = (MISSION_JUDGE)System.Convert.ToInt32(str[1]);
        data.Fever = System.Convert.ToInt32(str[2]);
        data.Combo = System.Convert.ToUInt32(str[3]);

        return data;
    }
}
