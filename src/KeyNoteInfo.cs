/*
 * Loads a binary key-note chart into a lazily created shared instance and answers scoring and
 * mission queries over it. The loader is chosen by the caller: a stream from BundleLoader, or a
 * TextAsset under Resources. Call SetLevelOfDifficulty before either loader, because the
 * difficulty selects the file. Loading reads a fixed header, builds one time group per block with
 * Resize, lets each group read its own notes, and then flattens every group's notes into one list.
 * All count, interval and path queries scan that flat list.
 */
using UnityEngine;
using System.Collections.Generic;

public class KeyNoteInfo 
{
    static KeyNoteInfo mInst = null;
    /// <summary>
    /// The first read creates an empty instance. Assigning null makes the next read create a fresh
    /// one.
    /// </summary>
    public static KeyNoteInfo Inst
    {
        get
        {
            if (mInst == null)
                mInst = new KeyNoteInfo();
            return mInst;
        }

        set
        {
            mInst = value;
        }
    }

    string _KeyNoteInfoName = string.Empty;
    float _BlockTime;
    float _BPM = 120f;
    float _BeatTime;
    int _DivisionBeat = 8;

    //키노트 애니매이션 정보
    float _NoteCircleSize = 380f;                // 링 사이즈
    float _NoteCircleDecreaseTime = 2f;         // 링 감소 시간
    float _NoteDotInterval = 1f;                // 드래그, 체인들 도우미 들 사이 간격

    List<KeyNoteInfoGroup> _KeyNoteInfoGroupList = new List<KeyNoteInfoGroup>();
    List<KeyNoteBaseInfo> _TotalKeyNoteBaseInfoList = new List<KeyNoteBaseInfo>();

    float _StartDelayTime;                                      //시작시 노트가 나오기까지 대기 하는 시간
    float _DeviceSoundDelay = 0.1f;                             // 기기로 소리가 나갈때 일어나는 딜레이 
    /// <summary>
    /// Only GetMissionComboList clears and refills this list, so it reflects the last call to that
    /// method.
    /// </summary>
    List<uint> _DanceTimeList = new List<uint>();              //춤추는 타이밍

    eLevelOfDifficulty _LevelOfDifficulty;

    public string GetKeyNoteInfoName() {
        return _KeyNoteInfoName;
    }
    public float GetBPM() {
        return _BPM;
    }
    public float GetBlockTime() {
        return _BlockTime;
    }
    public int GetDivisionBeat() {
        return _DivisionBeat;
    }
    public float GetBeatTime() {
        return _BeatTime;
    }
    public float GetStartDelayTime() {
        return _StartDelayTime;
    }
    public float GetNoteCircleSize() {
        return _NoteCircleSize;
    }
    public float GetNoteCircleDecreaseTime() {
        return _NoteCircleDecreaseTime;
    }
    public float GetNoteDotInterval() {
        return _NoteDotInterval;
    }
    public int GetKeyNoteGroupCount() {
        return _KeyNoteInfoGroupList.Count;
    }
    public int GetKeyNoteBaseInfoCount() {
        return _TotalKeyNoteBaseInfoList.Count;
    }

    /// <summary>
    /// 기기로 소리가 나갈때 일어나는 딜레이 
    /// </summary>
    /// <returns></returns>
    public float GetDeviceSoundDelay() {
        return _DeviceSoundDelay;
    }
    /// <summary>
    /// Returns a new array, so changes to the array leave the stored list unchanged.
    /// </summary>
    public KeyNoteBaseInfo[] GetKeyNoteBaseInfoList() {
        return _TotalKeyNoteBaseInfoList.ToArray();
    }
    /// <summary>
    /// 난이도 설정
    /// </summary>
    public void SetLevelOfDifficulty(eLevelOfDifficulty eLevel)
    {
        _LevelOfDifficulty = eLevel;
    }

    /// <summary>
    /// Returns null for any index outside the flat list instead of throwing.
    /// </summary>
    public KeyNoteBaseInfo GetTotalkeyNoteBaseInfo(int Index) {
        if (Index < 0 || Index >= _TotalKeyNoteBaseInfoList.Count)
            return null;

        return _TotalKeyNoteBaseInfoList[Index];
    }
    /// <summary>
    /// 전체 비트 갯수
    /// </summary>
    /// <returns></returns>
    public uint GetTotalNotesCount() {
        int Count = _TotalKeyNoteBaseInfoList.Count;
        for (int i = 0; i < _TotalKeyNoteBaseInfoList.Count; i++) {
            KeyNoteBaseInfo BaseInfo = _TotalKeyNoteBaseInfoList[i];

            if (BaseInfo.GetKeyNoteKind() == eKeyNoteKind.Long) {
                KeyNoteLongInfo LongInfo = (KeyNoteLongInfo)BaseInfo;
                Count += ( LongInfo.GetTakeBeat() - 1 );
            } else if (BaseInfo.GetKeyNoteKind() == eKeyNoteKind.Chain) {
                KeyNoteChainInfo ChainInfo = (KeyNoteChainInfo)BaseInfo;
                Count += ( ChainInfo.GetHitBeat() - 1 );
            }
        }

        return (uint)Count;
    }

    /// <summary>
    /// 아직 못 끝낸 비트 갯수
    /// </summary>
    /// <returns></returns>
    public uint GetRemainBeat(int lastPlayedBeat) {
        uint result = 0;
        int Count = _TotalKeyNoteBaseInfoList.Count;
        for (int i = 0; i < _TotalKeyNoteBaseInfoList.Count; i++) {

            if(lastPlayedBeat < _TotalKeyNoteBaseInfoList[i].GetBeat())
            {
                result++;
            }
        }
        return result;
    }

    /// <summary>
    /// 지나쳐 버린 비트
    /// </summary>
    /// <returns></returns>
    public uint GetSkipedBeat(int nextBeat, int currentBeat) {
        uint result = 0;
        int Count = _TotalKeyNoteBaseInfoList.Count;

        for (int i = 0; i < _TotalKeyNoteBaseInfoList.Count; i++)
        {
            if (nextBeat <= _TotalKeyNoteBaseInfoList[i].GetBeat() && currentBeat > _TotalKeyNoteBaseInfoList[i].GetBeat())
            {
                result++;
            }
        }
        return result;
    }
    /// <summary>
    /// 미션 형식의 키노트 구간 
    /// </summary>
    /// <returns></returns>
    public float[] GetMissionIntervalList() {
        List<float> missionIntervalList = new List<float>();

        int Count = _TotalKeyNoteBaseInfoList.Count;
        
        // The flat list must hold at least one note. The first note always opens the first
        // segment, whatever its order. Example: times 1,2,3,4 with orders 0,0,1,0 give segments
        // 1..2 and 3..4, so the result is [1,1].
        float prevTime = _TotalKeyNoteBaseInfoList[0].GetTime();
        float prevTime2 = 0f;
        for (int i = 1; i < Count; i++) {
            KeyNoteBaseInfo info = _TotalKeyNoteBaseInfoList[i];
            // Any nonzero order opens a new segment here, even one equal to or lower than the
            // previous.
            if (info.GetOrder() != 0) {
                prevTime2 = _TotalKeyNoteBaseInfoList[i - 1].GetTime();
                missionIntervalList.Add(prevTime2 - prevTime);
                prevTime = info.GetTime();
            }
        }

        // The last segment is closed by the final note's time, so the result has one more entry
        // than the number of later notes with a nonzero order.
        prevTime2 = _TotalKeyNoteBaseInfoList[Count - 1].GetTime();
        missionIntervalList.Add(prevTime2 - prevTime);

        return missionIntervalList.ToArray();
    }
    /// <summary>
    /// 마지막 미션번호 
    /// </summary>
    /// <returns></returns>
    public uint GetLastOrder() {
        uint LastOrder = 0;

        int count = _TotalKeyNoteBaseInfoList.Count;
        for (int i = 0; i < count; i++) {
            uint order = _TotalKeyNoteBaseInfoList[i].GetOrder();
            if (order != 0) {
                if (order > LastOrder) {
                    LastOrder = order;
                } else {
                    DEBUG.Log(string.Format("미션 번호 오류 {0}비트", _TotalKeyNoteBaseInfoList[i].GetBeat()));
                }
            }
        }

        return LastOrder;
    }
    /// <summary>
    /// 미션 형식의 키노트 구간의 콩보 갯수
    /// </summary>
    /// <returns></returns>
    public int[] GetMissionComboList() {
        _DanceTimeList.Clear();

        List<int> missionIntervalList = new List<int>();

        int Count = _TotalKeyNoteBaseInfoList.Count;

        // Requires a non-empty list. The first note's order is the starting segment number.
        uint Order = _TotalKeyNoteBaseInfoList[0].GetOrder();
        int ComboCount = 0;

        if ( _TotalKeyNoteBaseInfoList[0].GetShowTime() )
        {
            _DanceTimeList.Add( Order );
        }

        switch (_TotalKeyNoteBaseInfoList[0].GetKeyNoteKind())
        {
            case eKeyNoteKind.Single:
                ComboCount++;
                break;
            case eKeyNoteKind.Long:
                {
                    KeyNoteLongInfo info  = (KeyNoteLongInfo)_TotalKeyNoteBaseInfoList[0];
                    ComboCount += info.GetTakeBeat();
                }
                break;
            case eKeyNoteKind.Chain:
                {
                    KeyNoteChainInfo info = (KeyNoteChainInfo)_TotalKeyNoteBaseInfoList[0];
                    ComboCount += info.GetHitBeat();
                }
                break;
        }

        for ( int i = 1 ; i < Count ; i++ )
        {
            if (_TotalKeyNoteBaseInfoList[i].GetShowTime())
            {
                // The order is recorded before this note is compared, so a ShowTime note that
                // opens a new segment records the previous segment's number.
                _DanceTimeList.Add(Order);
            }

            uint curOrder = _TotalKeyNoteBaseInfoList[i].GetOrder();
            // Only a strictly higher order opens a new segment. A lower or equal order adds to the
            // current one, unlike GetMissionIntervalList, which splits on any nonzero order.
            if (curOrder > Order)
            {
                Order = curOrder;
                missionIntervalList.Add( ComboCount );
                ComboCount = 0;

                switch (_TotalKeyNoteBaseInfoList[i].GetKeyNoteKind())
                {
                    case eKeyNoteKind.Single:
                        ComboCount++;
                        break;
                    case eKeyNoteKind.Long:
                        {
                            KeyNoteLongInfo info = (KeyNoteLongInfo)_TotalKeyNoteBaseInfoList[i];
                            ComboCount += info.GetTakeBeat();
                        }
                        break;
                    case eKeyNoteKind.Chain:
                        {
                            KeyNoteChainInfo info = (KeyNoteChainInfo)_TotalKeyNoteBaseInfoList[i];
                            ComboCount += info.GetHitBeat();
                        }
                        break;
                }
            }
            else
            {
                switch (_TotalKeyNoteBaseInfoList[i].GetKeyNoteKind())
                {
                    case eKeyNoteKind.Single:
                        ComboCount++;
                        break;
                    case eKeyNoteKind.Long:
                        {
                            KeyNoteLongInfo info = (KeyNoteLongInfo)_TotalKeyNoteBaseInfoList[i];
                            ComboCount += info.GetTakeBeat();
                        }
                        break;
                    case eKeyNoteKind.Chain:
                        {
                            KeyNoteChainInfo info = (KeyNoteChainInfo)_TotalKeyNoteBaseInfoList[i];
                            ComboCount += info.GetHitBeat();
                        }
                        break;
                }
            }
        }
        // The segment still open after the loop is added last, so the result always has at least
        // one entry.
        missionIntervalList.Add(ComboCount);

        return missionIntervalList.ToArray();
    }

    /// <summary>
    /// 춤추는 타이밍
    /// </summary>
    public List<uint> GetDanceTimeList() {
        return _DanceTimeList;
    }

    /// <summary>
    /// Maps the beat of each long note to its path. Dictionary.Add throws if two long notes share a
    /// beat.
    /// </summary>
    public Dictionary<int, PathObject> GetPathObjectList()
    {
        Dictionary<int, PathObject> PathList = new Dictionary<int, PathObject>();

        int count = _TotalKeyNoteBaseInfoList.Count;
        for (int i = 0; i < count; i++)
        {
            if (_TotalKeyNoteBaseInfoList[i].GetKeyNoteKind() == eKeyNoteKind.Long )
            {
                KeyNoteLongInfo info = (KeyNoteLongInfo)_TotalKeyNoteBaseInfoList[i];
                PathList.Add(info.GetBeat(), info.GetPathObject());
            }
        }

        return PathList;
    }

    void ReturnToLogo()
    {
        EventHub.Inst.OnSquence_PopupOK -= ReturnToLogo;
        CustomFunction.GotoLogo();
    }

    /// <summary>
    /// Always returns true. The header is read in this order: start delay, BPM, block time,
    /// division, ring size, ring shrink time, dot interval, group count. Then each group reads its
    /// notes from the same reader.
    /// </summary>
    public bool LoadFile(string FileName)
    {
        _KeyNoteInfoName = FileName;

        System.IO.FileStream stream = null;
        Singleton<BundleLoader>.Inst.LoadKeynoteFile(FileName, (int)_LevelOfDifficulty, out stream);

        System.IO.BinaryReader br = new System.IO.BinaryReader(stream);

        _DeviceSoundDelay = SyncManager.SoundDelay;
        // The device sound delay is added to the chart's start delay, so every group time built in
        // Resize shifts by it.
        _StartDelayTime = br.ReadSingle() + _DeviceSoundDelay;
        _BPM = br.ReadSingle();
        _BlockTime = br.ReadSingle();
        _DivisionBeat = br.ReadInt32();

        _NoteCircleSize = br.ReadSingle();
        _NoteCircleDecreaseTime = br.ReadSingle();
        _NoteDotInterval = br.ReadSingle();

        // For example, a block time of 2 s with division 8 gives a beat time of 0.25 s.
        _BeatTime = _BlockTime / (float)_DivisionBeat;

        int count = br.ReadInt32();
        // This has to follow the header reads, because Resize uses _BlockTime and _StartDelayTime
        // to place each group.
        Resize(count);

        for (int i = 0; i < count; i++) {
            _KeyNoteInfoGroupList[i].LoadFile(br);
        }

        br.Close();

        // The flat list is rebuilt only after every group has loaded.
        CollectionKeyNoteBaseInfo();

        return true;
    }

    public bool LoadFileAtResourcesFolder(string FileName)
    {
        // The asset name is the file name plus an underscore and the difficulty's string, under
        // KeyNote. This returns false only when that TextAsset does not exist.
        string FilePath = string.Format("KeyNote/{0}_{1}", FileName, GameDefine.LevelOfDifficultyString[(int)_LevelOfDifficulty]);
        _KeyNoteInfoName = FileName;
        var tempObject = Resources.Load(FilePath) as TextAsset;
        
        if(tempObject == null)
        {
            return false;
        }

        System.IO.Stream stream = new System.IO.MemoryStream(tempObject.bytes);
        System.IO.BinaryReader br = new System.IO.BinaryReader(stream);

        _DeviceSoundDelay = SyncManager.SoundDelay;
        _StartDelayTime = br.ReadSingle() + _DeviceSoundDelay;
        _BPM = br.ReadSingle();
        _BlockTime = br.ReadSingle();
        _DivisionBeat = br.ReadInt32();

        _NoteCircleSize = br.ReadSingle();
        _NoteCircleDecreaseTime = br.ReadSingle();
        _NoteDotInterval = br.ReadSingle();

        _BeatTime = _BlockTime / _DivisionBeat;

        int count = br.ReadInt32();
        Resize(count);

        for (int i = 0; i < count; i++)
        {
            _KeyNoteInfoGroupList[i].LoadFile(br);
        }

        br.Close();

        CollectionKeyNoteBaseInfo();

        return true;
    }
    /// <summary>
    /// Replaces all groups. Group i covers BlockTime*i + StartDelay up to BlockTime*(i+1) +
    /// StartDelay. For example, block 2 and delay 1.1 put group 3 at 7.1 to 9.1.
    /// </summary>
    void Resize(int nSize)
    {
        _KeyNoteInfoGroupList.Clear();
        for (int i = 0; i < nSize; i++) {
            float fStartTime = _BlockTime * i + _StartDelayTime;
            float fEndTime = _BlockTime * ( i + 1 ) + _StartDelayTime;
            KeyNoteInfoGroup Info = new KeyNoteInfoGroup(i, fStartTime, fEndTime, _BlockTime);
            _KeyNoteInfoGroupList.Add(Info);
        }
    }

    /// <summary>
    /// Flattens the groups in group index order, and within each group in its note index order.
    /// Every query above depends on this order.
    /// </summary>
    void CollectionKeyNoteBaseInfo()
    {
        _TotalKeyNoteBaseInfoList.Clear();

        int GroupCount = _KeyNoteInfoGroupList.Count;
        for (int i = 0; i < GroupCount; i++) {
            int NoteCount = _KeyNoteInfoGroupList[i].GetKeyNoteCount();
            for (int k = 0; k < NoteCount; k++) {
                KeyNoteBaseInfo info = _KeyNoteInfoGroupList[i].GetKeyNoteInfo(k);
                _TotalKeyNoteBaseInfoList.Add(info);
            }
        }
    }
}
