/*
 * Holds the classic and bubble song tables by song ID, and the base song info by asset name. Awake
 * loads all three from BinaryDataReader and must run before any other member is used. The ID
 * lookups, the random-selection passes and the record updates all read the two filtered song
 * tables. ResetPlayList fills a jukebox index, either from the saved playlist or from base entries
 * flagged for the jukebox. Cut-line thresholds are parsed once from a '|'-separated text entry and
 * served in groups of three by GetCutline.
 */
using UnityEngine;
using System.Collections.Generic;

public class MusicInfoTable : MonoBehaviour {

    /// <summary>
    /// Classic songs keyed by ID. Awake replaces this table with a filtered copy. Key 0 is the
    /// fallback entry that GetMusicInfo(int, GAMEMODE) returns for an unknown ID.
    /// </summary>
    private Dictionary<int, MusicInfo> m_MusicInfo_Classic;

    private Dictionary<int, MusicInfo> m_MusicInfo_Bubble;

    /// <summary>
    /// Jukebox entries keyed by consecutive positions 0 to Count-1, in play order; ResetPlayList
    /// clears and rebuilds it.
    /// </summary>
    private Dictionary<int, MusicInfo> m_JukeBoxIndex = new Dictionary<int, MusicInfo>();

    /// <summary>
    /// Base song info keyed by asset name. Awake filters both song tables against these keys.
    /// </summary>
    private Dictionary<string, MusicBaseInfo> m_MusicBaseInfo = new Dictionary<string, MusicBaseInfo>();

    /// <summary>
    /// -1 until ResetPlayList adds an entry. After that it is one past the last jukebox key; for
    /// example, it is 5 after keys 0 to 4 are added.
    /// </summary>
    private int m_LastIndex = -1;
    public int LastIndex { get { return m_LastIndex; } }

    /// <summary>
    /// Flat array read in groups of three. Offsets 0, 3, 6 and 9 hold the classic level bands, and
    /// offsets 12, 15, 18 and 21 hold the bubble level bands, so all bands need at least 24 parsed
    /// values.
    /// </summary>
    private int[] m_cutLine;
    /// <summary>
    /// Maps the level to the start of its three-value group and copies that group out. For example,
    /// bubble level 8 gives arrIndex 18, which returns m_cutLine[18..20]. A level outside 1-10
    /// leaves arrIndex at 0, so even in bubble mode it gets the group for classic levels 1-3.
    /// </summary>
    public int[] GetCutline(bool isBubble, int level)
    {
        int arrIndex = 0;
        if(!isBubble)
        {
            switch(level)
            {
                case 1:
                case 2:
                case 3: arrIndex = 0; break;
                case 4:
                case 5:
                case 6: arrIndex = 3; break;
                case 7:
                case 8: arrIndex = 6; break;
                case 9:
                case 10:arrIndex = 9; break;
            }
        }
        else
        {
            switch(level)
            {
                case 1:
                case 2:
                case 3: arrIndex = 12; break;
                case 4:
                case 5:
                case 6: arrIndex = 15; break;
                case 7:
                case 8: arrIndex = 18; break;
                case 9:
                case 10:arrIndex = 21; break;
            }
        }
        // The result is a new array, so a caller that edits it does not change m_cutLine.
        int[] cutLine = new int[3];
        for (int i = 0, max = 3; i < max; i++ )
        {
            cutLine[i] = m_cutLine[arrIndex + i];
        }
        return cutLine;
    }

    /// <summary>
    /// Must finish before any lookup, because the song tables and m_cutLine are only assigned here.
    /// </summary>
    private void Awake()
    {
        m_MusicBaseInfo = BinaryDataReader.MusicListTable_Base;

        // 게임에서 사용할 곡만 삽입.
        m_MusicInfo_Classic = BinaryDataReader.MusicInfo_TableClassic;
        m_MusicInfo_Bubble = BinaryDataReader.MusicInfo_TableBubble;

        // Keeps an entry if its AssetName is empty or is a key in the base info. Any other entry
        // is dropped, so a song without base info never reaches lookups or random selection.
        var eIt = m_MusicInfo_Classic.GetEnumerator();
        var newDict = new Dictionary<int, MusicInfo>();
        while (eIt.MoveNext())
        {
            var item = eIt.Current;

            // An entry with an empty asset name skips the base-info check and is always kept.
            if(item.Value.AssetName != string.Empty)
            {
                if (!m_MusicBaseInfo.ContainsKey(eIt.Current.Value.AssetName))
                    continue;
            }

            newDict.Add(eIt.Current.Key, eIt.Current.Value);
        }
        // The filtered dictionary replaces the reference taken from BinaryDataReader. That source
        // dictionary is not modified.
        m_MusicInfo_Classic = newDict;

        eIt = m_MusicInfo_Bubble.GetEnumerator();
        newDict = new Dictionary<int, MusicInfo>();
        while (eIt.MoveNext())
        {
            var item = eIt.Current;
            if(item.Value.AssetName != string.Empty)
            {
                if (!m_MusicBaseInfo.ContainsKey(eIt.Current.Value.AssetName))
                    continue;
            }

            newDict.Add(eIt.Current.Key, eIt.Current.Value);
        }
        m_MusicInfo_Bubble = newDict;

        // 컷라인 처리
        string cutline = TextManager.Inst.GetText(TextEnum.Ingame_Cutline);
        // Each '|'-separated piece goes through int.Parse, so one non-numeric piece throws a
        // FormatException and stops Awake.
        string[] cutlines = cutline.Split('|');
        int cutSize =cutlines.Length;
        m_cutLine = new int[cutSize];
        for(int i = 0; i < cutSize; i++)
        {
            m_cutLine[i] = int.Parse(cutlines[i]);
        }

    }

    /// <summary>
    /// The jukebox can be built two ways. If a saved playlist exists, the saved IDs are matched
    /// against GetMusicInfo() and the matching songs are added in PlayListID order. If nothing is
    /// saved, or no saved ID matches, every base entry with JukeBox set is added instead.
    /// </summary>
    public void ResetPlayList()
    {
        m_JukeBoxIndex.Clear();
        string playList = PlayerPrefsManager.GetPlayListData();

        if(playList != null)
        {
            int playListInt = 0;

            var importedList = GetMusicInfo();
            // The saved string becomes a map from song ID to its saved play position (PlayListID).
            var saveList = CustomFunction.StringToDictionary(playList);
            var playListMusicInfo = new List<MusicInfo>();

            for (int i = 0, max = importedList.Count; i < max; i++)
            {
                if (saveList.ContainsKey(importedList[i].ID))
                {
                    importedList[i].SortingID = importedList[i].SortingID;
                    importedList[i].PlayListID = saveList[importedList[i].ID];

                    playListMusicInfo.Add(importedList[i]);
                }
            }

            // Clearing playList here sends control into the default jukebox branch below.
            if(playListMusicInfo.Count == 0)
            {
                playList = null;
            }
            else
            {
                // Orders by saved position. For example, PlayListIDs 3, 1 and 2 end up under keys
                // 0, 1 and 2 as the songs whose PlayListID is 1, 2 and 3.
                playListMusicInfo.Sort((x, y) => x.PlayListID.CompareTo(y.PlayListID));

                for (int i = 0; i < playListMusicInfo.Count; i++)
                {
                    m_JukeBoxIndex.Add(playListInt, playListMusicInfo[i]);
                    ++playListInt;

                    m_LastIndex = playListInt;
                }
            }
        }

        if(playList == null)
        {
            // The jukebox order here follows the enumeration order of the base-info values.
            var ItorStart = m_MusicBaseInfo.Values.GetEnumerator();
            int playListInt = 0;
            while(ItorStart.MoveNext())
            {
                if (!ItorStart.Current.JukeBox)
                    continue;

                // Each jukebox entry is a new MusicInfo holding only the base info.
                var temp = new MusicInfo();
                temp.SetBaseInfo(ItorStart.Current);
                   
                m_JukeBoxIndex.Add(playListInt, temp);
                ++playListInt;

                m_LastIndex = playListInt;
            }
        }
    }

    /**
     * 모드별 곡 정보 반환 함수
     * @param [GAMEMODE] _mode 게임 모드.
     * @return [int] 해당 곡 정보의 ID 
     */
    public int FirstMusicIndex(GAMEMODE _mode)
    {
        // Returns the ID of the first value in enumeration order whose ID is not 0. An empty
        // table, a table whose only IDs are 0, or an unknown mode type all fall through to return
        // 1.
        switch(CustomFunction.GetModeType(_mode))
        {
            case GAMEMODE_TYPE.BUBBLE:
                Dictionary<int, MusicInfo>.ValueCollection vCollectionBubble = m_MusicInfo_Bubble.Values;
                var ItorBubbles = vCollectionBubble.GetEnumerator();
                while (ItorBubbles.MoveNext())
                {
                    if (ItorBubbles.Current.ID != 0)
                        return ItorBubbles.Current.ID;
                }
                break;
            case GAMEMODE_TYPE.CLASSIC:
                Dictionary<int, MusicInfo>.ValueCollection vCollectionClassic = m_MusicInfo_Classic.Values;
                var ItorClassics = vCollectionClassic.GetEnumerator();
                while (ItorClassics.MoveNext())
                {
                    if (ItorClassics.Current.ID != 0)
                        return ItorClassics.Current.ID;
                }
                break;
            default:
                DEBUG.Log("모드확인필요(FirstMusicIndex)"); break;
        }

        return 1;
    }


    /**
     * 기본 정보 반환 함수
     * @param [string] _assetName 기본 정보의 index
     * @return [MusicBaseInfo] 기본 곡 정보 
     */
    public MusicBaseInfo GetBaseInfo(string _assetName)
    {
        // The null check comes first because Dictionary.ContainsKey throws ArgumentNullException
        // for a null key.
        if(_assetName == null)
        {
            DEBUG.Log("에셋네임이 null값입니다.(GetBaseInfo)");
            return null;
        }

        if (m_MusicBaseInfo.ContainsKey(_assetName))
            return m_MusicBaseInfo[_assetName];
        else
        {
            DEBUG.Log("기본 정보가 존재하지 않습니다.(GetBaseInfo)");
            return null;
        }
    }

    /**
     * MusicList에 해당 해당 곡이 있는지 체크 하는 함수
     * @param [int] _id 곡 정보의 ID
     * @param [GAMEMODE] _mode 게임 모드.
     * @return [bool] 곡 정보가 존재하는지에 대한 결과 값
     */
    public bool CheckMusicList(int _id, GAMEMODE _mode)
    {
        // Reports membership in the filtered table only. A song dropped in Awake counts as absent,
        // and any mode type other than bubble or classic gives false.
        switch(CustomFunction.GetModeType(_mode))
        {
            case GAMEMODE_TYPE.BUBBLE:
                if (m_MusicInfo_Bubble.ContainsKey(_id))
                   return true;
                else
                    return false;
            case GAMEMODE_TYPE.CLASSIC:
                if (m_MusicInfo_Classic.ContainsKey(_id))
                    return true;
                else
                    return false;
            default :
                return false;
        }

    }

    /// <summary>
    /// Converts the score to a record through CustomFunction.GetRecordByScore, using the mode's
    /// song info. The record is stored only when the ID is in that mode's table; other mode types
    /// change nothing.
    /// </summary>
    public void SetMusicInfo(GAMEMODE mode, int id, int score)
    {
        MusicInfo info;
        int record;
        switch (CustomFunction.GetModeType(mode))
        {
            case GAMEMODE_TYPE.BUBBLE:
                info = SoundManager.MusicInfoTable.GetMusicInfo(id, GAMEMODE.INDIVIDUAL_BUBBLE);

                record = CustomFunction.GetRecordByScore(true, score, info);
                if(m_MusicInfo_Bubble.ContainsKey(id))
                    m_MusicInfo_Bubble[id].Record = record;
                break;
            case GAMEMODE_TYPE.CLASSIC:
                info = SoundManager.MusicInfoTable.GetMusicInfo(id, GAMEMODE.INDIVIDUAL_CLASSIC);

                record = CustomFunction.GetRecordByScore(false, score, info);
                if(m_MusicInfo_Classic.ContainsKey(id))
                    m_MusicInfo_Classic[id].Record = record;
                break;
        }
    }


    /**
     * MusicList에 해당 해당 곡에 대한 정보를 반환하는 함수
     * @param [int] _id 곡 정보의 ID
     * @param [GAMEMODE] _mode 게임 모드.
     * @return [MusicInfo]곡 정보 
     */
    public MusicInfo GetMusicInfo(int _id, GAMEMODE _mode)
    {
        // An unknown ID returns the key-0 entry and sets m_isRandomMusic on the waiting room if
        // one exists. If key 0 is also missing, the indexer throws KeyNotFoundException. Any mode
        // type other than bubble or classic takes the classic fallback.
        switch(CustomFunction.GetModeType(_mode))
        {
           
            case GAMEMODE_TYPE.BUBBLE:
                if (m_MusicInfo_Bubble.ContainsKey(_id))
                    return m_MusicInfo_Bubble[_id];
                else
                {
                    if (Waitingroom_State.Inst != null)
                        Waitingroom_State.Inst.m_isRandomMusic = true;

                    return m_MusicInfo_Bubble[0];
                }
            case GAMEMODE_TYPE.CLASSIC:
                if (m_MusicInfo_Classic.ContainsKey(_id))
                    return m_MusicInfo_Classic[_id];
                else
                {
                    if (Waitingroom_State.Inst != null)
                        Waitingroom_State.Inst.m_isRandomMusic = true;

                    return m_MusicInfo_Classic[0];
                }
           
            default:
                if (Waitingroom_State.Inst != null)
                    Waitingroom_State.Inst.m_isRandomMusic = true;

                return m_MusicInfo_Classic[0];
        }

    }

    /**
     * MusicList에 해당 해당 곡에 대한 정보를 반환하는 함수
     * @param [GAMEMODE] _mode 게임 모드.
     * @return [MusicInfo[]]곡 정보 리스트
     */
    public MusicInfo[] GetMusicInfo(GAMEMODE _mode)
    {
        // Returns a new array holding the values of one table. Changing the array does not change
        // the table, but its MusicInfo objects are the same ones the table holds.
        MusicInfo[] infos = null;
        GAMEMODE_TYPE type = CustomFunction.GetModeType(_mode);
        switch(type)
        {
          case GAMEMODE_TYPE.CLASSIC:
                infos = new MusicInfo[m_MusicInfo_Classic.Count];
                m_MusicInfo_Classic.Values.CopyTo(infos, 0);
                break;
            case GAMEMODE_TYPE.BUBBLE:
                infos = new MusicInfo[m_MusicInfo_Bubble.Count];
                m_MusicInfo_Bubble.Values.CopyTo(infos, 0);
                break;

            default:
                DEBUG.Log("없는 모드 타입입니다.(클래식/버블)");
                infos = new MusicInfo[m_MusicInfo_Classic.Count];
                m_MusicInfo_Classic.Values.CopyTo(infos, 0);
                break;
        }

        return infos;
    }

    /**
     * MusicList에 해당 해당 곡에 대한 정보를 반환하는 함수(기록실에 사용함)
     */
    public List<MusicInfo> GetMusicInfo()
    {
        // Builds one fresh MusicInfo per base entry whose Index is not 0, keyed by asset name. It
        // then overlays BPM and Label from both mode tables and returns the values as a list.
        Dictionary<string, MusicInfo> dict = new Dictionary<string, MusicInfo>();
        var eIt = m_MusicBaseInfo.Values.GetEnumerator();

        while(eIt.MoveNext())
        {
            var bInfo = eIt.Current;
            if(bInfo.Index == 0)
                continue;

          
            MusicInfo temp = new MusicInfo();
            temp.SetBaseInfo(bInfo);
            temp.SetInfo(bInfo.Index, 0, 0, string.Empty, 0, 0, string.Empty,0,bInfo.ABInfo.AssetName );
            // Add throws ArgumentException if two base entries produce the same AssetName.
            dict.Add(temp.AssetName, temp);
        }

        // The table applied second wins when an asset appears in both. In RANK_BUBBLE the bubble
        // BPM and Label end up on the entry; in any other ranking mode the classic values do.
        if(PlayerInfo.Inst.RankingMode == GAMEMODE.RANK_BUBBLE)
        {
            var cEit = m_MusicInfo_Classic.GetEnumerator();

            while(cEit.MoveNext())
            {
                var info = cEit.Current;

                MusicInfo value = info.Value;

                if (value.AssetName == string.Empty)
                    continue;

                // The indexer throws KeyNotFoundException if this asset has no built entry, for
                // example when its base entry has Index 0.
                dict[value.AssetName].SetInfo(value.BPM, value.Label);
            }

            var bEit = m_MusicInfo_Bubble.GetEnumerator();

            while(bEit.MoveNext())
            {
                var info = bEit.Current;

                MusicInfo value = info.Value;

                if (value.AssetName == string.Empty)
                    continue;

                dict[value.AssetName].SetInfo(value.BPM, value.Label);
            }
        }
        else
        {
            var bEit = m_MusicInfo_Bubble.GetEnumerator();

            while (bEit.MoveNext())
            {
                var info = bEit.Current;

                MusicInfo value = info.Value;

                if (value.AssetName == string.Empty)
                    continue;

                dict[value.AssetName].SetInfo(value.BPM, value.Label);
            }

            var cEit = m_MusicInfo_Classic.GetEnumerator();

            while (cEit.MoveNext())
            {
                MusicInfo value = cEit.Current.Value;

                if (value.AssetName == string.Empty)
                    continue;

                dict[value.AssetName].SetInfo(value.BPM, value.Label);
            }
        }
        

        // The list order follows the enumeration order of dict.
        var list = new List<MusicInfo>();

        var dIt = dict.GetEnumerator();
        while(dIt.MoveNext())
        {
            list.Add(dIt.Current.Value);
        }

        return list;
    }

    /**
     * 회의실 입장 곡
     */
    public MusicInfo[] GetRandomInfo_MeetingRoom(GAMEMODE _mode)
    {
        // Picks songs whose MissionCount is at least the mode's threshold (12 for classic, 9 for
        // bubble) and whose Level is 4 to 7. Any other mode type keeps the empty dictionary and
        // returns an empty array.
        var listInfo = new System.Collections.Generic.List<MusicInfo>();
        var dictionary = new Dictionary<int,MusicInfo>();
        int lv10UnlockCount = 0;
        switch(CustomFunction.GetModeType(_mode))
        {
            case GAMEMODE_TYPE.CLASSIC:
                // This is a reference to the live table, not a copy; the loop only reads it.
                dictionary = m_MusicInfo_Classic;
                lv10UnlockCount = 12;
                break;
            case GAMEMODE_TYPE.BUBBLE:
                dictionary = m_MusicInfo_Bubble;
                lv10UnlockCount = 9;
                break;
        }

        var ItorInfo = dictionary.GetEnumerator();

        while(ItorInfo.MoveNext())
        {
            var info = ItorInfo.Current.Value;

            if(info.MissionCount >= lv10UnlockCount &&
               info.Level >= 4 && info.Level <= 7)
            {
                listInfo.Add(info);
            }
        }

        return listInfo.ToArray();
        
    }

    /**
     * 무작위 곡 선정 함수
     * @param [GAMEMODE] _mode 게임 모드.
     * @param [MusicBPMSection] _bpm BPM
     * @param [LevelSection] _level 난이도
     * @return [MusicInfo[]] 무작위로 선정된 곡 정보 리스트 
     */
     public MusicInfo[] GetRandomInfo(GAMEMODE _mode, MusicBPMSection _bpm, LevelSection _level)
    {
        // In the meeting room the BPM and level filters are ignored and the meeting-room selection
        // is returned instead.
        if(PlayerInfo.Inst.InMeetingRoom)
        {
            return GetRandomInfo_MeetingRoom(_mode);
        }
        MusicInfo[] infos;
        switch (CustomFunction.GetModeType(_mode))
        {
            case GAMEMODE_TYPE.CLASSIC:
                infos = new MusicInfo[m_MusicInfo_Classic.Count];
                m_MusicInfo_Classic.Values.CopyTo(infos, 0);
                break;
            case GAMEMODE_TYPE.BUBBLE:
                infos = new MusicInfo[m_MusicInfo_Bubble.Count];
                m_MusicInfo_Bubble.Values.CopyTo(infos, 0);
                break;
            default:
                infos = new MusicInfo[m_MusicInfo_Classic.Count];
                m_MusicInfo_Classic.Values.CopyTo(infos, 0);
                break;
        }

        // First
        List<MusicInfo> list = new List<MusicInfo>();
        // The first pass requires both filters. Every pass starts at position 1, so array position
        // 0 is never matched.
        for (int i = 1; i < infos.Length; i++)
        {
            if (CheckInfo(infos[i], _bpm) && CheckInfo(infos[i], _level))
                list.Add(infos[i]);
        }

        // A later pass can reuse list without clearing it, because each pass returns as soon as
        // list is non-empty. For example, with BPM110_130 and Level5, if no song matches both but
        // one song is 120 BPM at level 3, the second pass returns just that song.
        if (list.Count != 0)
        {
            MusicInfo[] musicInfos = new MusicInfo[list.Count];
            list.CopyTo(musicInfos, 0);

            return musicInfos;
        }
        // Second
        for (int i = 1; i < infos.Length; i++)
        {
            if (CheckInfo(infos[i], _bpm))
                list.Add(infos[i]);
        }

        if (list.Count != 0)
        {
            MusicInfo[] musicInfos = new MusicInfo[list.Count];
            list.CopyTo(musicInfos, 0);

            return musicInfos;

        }

        // Third
        for (int i = 1; i < infos.Length; i++)
        {
            if (CheckInfo(infos[i], _level))
                list.Add(infos[i]);
        }

        if (list.Count != 0)
        {
            MusicInfo[] musicInfos = new MusicInfo[list.Count];
            list.CopyTo(musicInfos, 0);

            return musicInfos;

        }

        // If no pass matches, the whole table is returned, including position 0.
        return infos;
    }

     // 머지 테이블
     public MusicInfo[] GetRandomMusic(List<MusicInfo> list, MusicBPMSection bpm, LevelSection level)
     {
         // Runs the same three-pass narrowing as GetRandomInfo over a list the caller supplies.
         // Position 0 of that list is skipped, and the whole list comes back as an array when
         // nothing matches.
         MusicInfo[] infos = new MusicInfo[list.Count];
         list.CopyTo(infos, 0);

         // First
         List<MusicInfo> removeList = new List<MusicInfo>();
         for (int i = 1; i < infos.Length; i++)
         {
             if (CheckInfo(infos[i], bpm) && CheckInfo(infos[i], level))
                 removeList.Add(infos[i]);
         }

         if (removeList.Count != 0)
         {
             MusicInfo[] musicInfos = new MusicInfo[removeList.Count];
             removeList.CopyTo(musicInfos, 0);

             return musicInfos;
         }
         // Second
         for (int i = 1; i < infos.Length; i++)
         {
             if (CheckInfo(infos[i], bpm))
                 removeList.Add(infos[i]);
         }

         if (removeList.Count != 0)
         {
             MusicInfo[] musicInfos = new MusicInfo[removeList.Count];
             removeList.CopyTo(musicInfos, 0);

             return musicInfos;

         }

         // Third
         for (int i = 1; i < infos.Length; i++)
         {
             if (CheckInfo(infos[i], level))
                 removeList.Add(infos[i]);
         }

         if (removeList.Count != 0)
         {
             MusicInfo[] musicInfos = new MusicInfo[removeList.Count];
             removeList.CopyTo(musicInfos, 0);

             return musicInfos;

         }

         return infos;
     }

     // 머지 테이블 -- 룸 생성 팝업
     public void CheckSection(GAMEMODE _mode, MusicBPMSection _bpm, LevelSection _level)
     {
         // Repeats GetRandomInfo's pass order without collecting songs. It returns silently if one
         // song meets both filters. Otherwise it shows Error1 when only BPM matches, Error2 when
         // only level matches, and Error3 when neither matches.
         MusicInfo[] infos;
         switch (CustomFunction.GetModeType(_mode))
         {
             case GAMEMODE_TYPE.CLASSIC:
                 infos = new MusicInfo[m_MusicInfo_Classic.Count];
                 m_MusicInfo_Classic.Values.CopyTo(infos, 0);
                 break;
             case GAMEMODE_TYPE.BUBBLE:
                 infos = new MusicInfo[m_MusicInfo_Bubble.Count];
                 m_MusicInfo_Bubble.Values.CopyTo(infos, 0);
                 break;
             default:
                 infos = new MusicInfo[m_MusicInfo_Classic.Count];
                 m_MusicInfo_Classic.Values.CopyTo(infos, 0);
                 break;
         }

         // First
         for (int i = 1; i < infos.Length; i++)
         {
             if (CheckInfo(infos[i], _bpm) && CheckInfo(infos[i], _level))
                 return;
         }

         for (int i = 1; i < infos.Length; i++)
         {
             if (CheckInfo(infos[i], _bpm))
             {
                 UIManager.Inst.Popup_Message(TextEnum.ModeSetting_RandomMusic_Error1);
                 return;
             }
         }

         for (int i = 1; i < infos.Length; i++)
         {
             if (CheckInfo(infos[i], _level))
             {
                 UIManager.Inst.Popup_Message(TextEnum.ModeSetting_RandomMusic_Error2);
                 return;
             }
         }

         UIManager.Inst.Popup_Message(TextEnum.ModeSetting_RandomMusic_Error3);
     }

    private bool CheckInfo(MusicInfo _info, LevelSection _level)
    {
        // ID 0 never matches, even for RANDOM. This keeps that entry out of every level-filtered
        // pass.
        if (_info.ID == 0)
            return false;

        switch (_level)
        {
            case LevelSection.RANDOM:       return true; 
            case LevelSection.Level1:
                 if (_info.Level == 1)
                     return true;
                break;
            case LevelSection.Level2:
                if (_info.Level == 2)
                    return true;
                break;
            case LevelSection.Level3:
                if (_info.Level == 3)
                    return true;
                break;
            case LevelSection.Level4:
                 if (_info.Level == 4)
                    return true;
                break;
            case LevelSection.Level5:
                if (_info.Level == 5)
                    return true;
                break;
            case LevelSection.Level6:
                if (_info.Level == 6)
                    return true;
                break;
            case LevelSection.Level7:
                 if (_info.Level == 7)
                    return true;
                break;
            case LevelSection.Level8:
                if (_info.Level == 8)
                    return true;
                break;
            case LevelSection.Level9:
                if (_info.Level == 9)
                    return true;
                break;
            case LevelSection.Level10:
                if (_info.Level == 10)
                    return true;
                break;
            // Paired sections match either level; for example, Level3_4 accepts level 3 or level
            // 4.
            case LevelSection.Level3_4:
                if (_info.Level == 3 || _info.Level == 4)
                    return true;
                break;
            case LevelSection.Level5_6:
                if (_info.Level == 5 || _info.Level == 6)
                    return true;
                break;
            case LevelSection.Level7_8:
                if (_info.Level == 7 || _info.Level == 8)
                    return true;
                break;
            case LevelSection.Level9_10:
                if (_info.Level == 9 || _info.Level == 10)
                    return true;
                break;
        }

        // Reached when the level does not fit the section, or when the section has no case here.
        return false;
    }

    private bool CheckInfo(MusicInfo _info, MusicBPMSection _bpm)
    {
        // Ranges include the lower bound and exclude the upper one, so 110 BPM falls in
        // BPM110_130, not BPM90_110. BPM60_90 has no lower bound and accepts anything below 90.
        // Unlike the level check, this one does not reject ID 0.
        switch (_bpm)
        {
            case MusicBPMSection.RANDOM:  return true; 
            case MusicBPMSection.BPM60_90:
                if (_info.BPM < 90)
                    return true;
                break;
            case MusicBPMSection.BPM90_110:
                if (_info.BPM >= 90 && _info.BPM < 110)
                    return true;
                break;
            case MusicBPMSection.BPM110_130:
                if (_info.BPM >= 110 && _info.BPM < 130)
                    return true;
                break;
            case MusicBPMSection.BPM130_150:
                if (_info.BPM >= 130 && _info.BPM < 150)
                    return true;
                break;
            case MusicBPMSection.BPM150_170:
                if (_info.BPM >= 150 && _info.BPM < 170)
                    return true;
                break;
            case MusicBPMSection.BPM170_200:
                if (_info.BPM >= 170 && _info.BPM < 200)
                    return true;
                break;
            case MusicBPMSection.BPM200_:
                if (_info.BPM >= 200)
                    return true;
                break;
        }

        return false;
    }

   /// <summary>
   /// Valid keys run from 0 to GetLength()-1 after ResetPlayList; any other index throws
   /// KeyNotFoundException.
   /// </summary>
   public MusicInfo GetJukeBoxIndex(int _index)
    {
        return m_JukeBoxIndex[_index];
    }

    public int GetLength()
    {
        return m_JukeBoxIndex.Count;
    }

    static System.Comparison<MusicInfo> bin;
}
