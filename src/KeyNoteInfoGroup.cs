/*
 * Reads key-note chart data from a binary stream. KeyNoteInfoGroup.LoadFile reads a group header
 * and a note count. For each note it reads a kind value and builds the matching single, long or
 * chain note, whose LoadFile reads the shared base fields followed by its own fields. Notes are
 * kept in file order, and each note gets the group's block time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class KeyNoteBaseInfo
{

  protected eKeyNoteKind _eKind;

  protected float _Time;
  protected Vector3 _Pos = new Vector3(0.0f, 0.0f, 0.0f);

  protected int _Beat;
  protected uint _Order;

  protected bool _ShowTime;
  /// <summary>
  /// The 2.0 default is always replaced by the constructor argument.
  /// </summary>
  protected float _BlockTime = 2.0f;


  public int index;
  public bool isLucky;

  public KeyNoteBaseInfo(float blockTime)
  {
    _BlockTime = blockTime;
  }

  public virtual eKeyNoteKind GetKeyNoteKind()
  {
    return _eKind;
  }

  public virtual float GetTime()
  {
    return _Time;
  }

  public virtual Vector3 GetPos()
  {
    return _Pos;
  }

  public virtual int GetBeat()
  {
    return _Beat;
  }

  public virtual uint GetOrder()
  {
    return _Order;
  }

  public virtual bool GetShowTime()
  {
    return _ShowTime;
  }


  /// <summary>
  /// Stream layout: a float time, three floats for position, an int32 beat, an int32 order and one
  /// bool. That is 4 + 12 + 4 + 4 + 1 = 25 bytes.
  /// </summary>
  public virtual void LoadFile(System.IO.BinaryReader br)
  {
    // The device sound delay is added on load, so stored times already include it.
    _Time = br.ReadSingle() + KeyNoteInfo.Inst.GetDeviceSoundDelay();
    _Pos.x = br.ReadSingle();
    _Pos.y = br.ReadSingle();
    _Pos.z = br.ReadSingle();
    _Beat = br.ReadInt32();
    // Read as a signed int and cast, so a negative value becomes a large uint.
    _Order = (uint)br.ReadInt32();
    _ShowTime = br.ReadBoolean();
    if(_ShowTime)
    {
      DEBUG.Log(_Beat.ToString());
    }
  }
}

public class KeyNoteSingleInfo : KeyNoteBaseInfo
{

  public KeyNoteSingleInfo(float blockTime) : base(blockTime)
  {
    _eKind = eKeyNoteKind.Single;
  }
}

public class KeyNoteLongInfo : KeyNoteBaseInfo
{
  private int _TakeBeat = 3;
  private Vector3 _TargetPos = new Vector3(0.0f, 0.0f, 0.0f);
  private PathObject _PathObject = new PathObject();


  public KeyNoteLongInfo(float blockTime) : base(blockTime)
  {
    _eKind = eKeyNoteKind.Long;

    // A default four-point path is used until LoadFile replaces it.
    _PathObject.InsertPathObjectInfo(0, Vector3.zero, 0.0f, false);
    _PathObject.InsertPathObjectInfo(1, new Vector3(100, 100, 0), 0.0f, true);
    _PathObject.InsertPathObjectInfo(2, new Vector3(200, -100, 0), 0.0f, true);
    _PathObject.InsertPathObjectInfo(3, new Vector3(300, 0, 0), 0.0f, false);
    _PathObject.ReLoad();
  }


  public int GetTakeBeat()
  {
    return _TakeBeat;
  }

  public Vector3 GetTargetPos()
  {
    return _TargetPos;
  }

  public PathObject GetPathObject()
  {
    return _PathObject;
  }


  /// <summary>
  /// Converts path length to beats as (length × 0.01 − 1) × interval + 1. A length of 300 with an
  /// interval of 0.5 gives (3 − 1) × 0.5 + 1 = 2.
  /// </summary>
  public float GetRealBeat()
  {
    float entireLength = _PathObject.GetEntireLength();
    float interval = KeyNoteInfo.Inst.GetNoteDotInterval();
    float ret = ((entireLength * 0.01f) - 1) * interval + 1;
    return ret;
  }

  public override void LoadFile(System.IO.BinaryReader br)
  {
    base.LoadFile(br);

    // After the base fields come an int32 take beat, three floats for the target position, and
    // then the path data read by PathObject.
    _TakeBeat = br.ReadInt32();
    _TargetPos.x = br.ReadSingle();
    _TargetPos.y = br.ReadSingle();
    _TargetPos.z = br.ReadSingle();

    // The default points are cleared first so they do not mix with the loaded path.
    _PathObject.RemovePathObjectInfoAll();
    _PathObject.LoadFile(br);
    _PathObject.ReLoad();

  }
}

public class KeyNoteChainInfo : KeyNoteBaseInfo
{
  private int _TakeBeat = 4;
  private int _HitBeat = 2;

  public KeyNoteChainInfo(float blockTime) : base(blockTime)
  {
    _eKind = eKeyNoteKind.Chain;
  }

  public int GetTakeBeat()
  {
    return _TakeBeat;
  }

  public int GetHitBeat()
  {
    return _HitBeat;
  }
  /// <summary>
  /// A chain note adds two int32 values after the base fields: take beat, then hit beat.
  /// </summary>
  public override void LoadFile(System.IO.BinaryReader br)
  {
    base.LoadFile(br);

    _TakeBeat = br.ReadInt32();
    _HitBeat = br.ReadInt32();
  }
}



public class KeyNoteInfoGroup
{
  private int _GroupIndex;
  private float _StartTime;
  private float _EndTime;

  private List<KeyNoteBaseInfo> _KeyNoteBaseInfoList = new List<KeyNoteBaseInfo>();
  /// <summary>
  /// Orders notes by GetTime, earliest first. Equal times compare as 0.
  /// </summary>
  public class Comparator : IComparer<KeyNoteBaseInfo>
  {
    public int Compare(KeyNoteBaseInfo o1, KeyNoteBaseInfo o2)
    {
      if (o1.GetTime() < o2.GetTime())
        return -1;
      else if (o1.GetTime() > o2.GetTime())
        return 1;
      else
        return 0;
    }

  }
  /// <summary>
  /// Passed to every note this group creates.
  /// </summary>
  private float _BlockTime = 2.0f;

  public KeyNoteInfoGroup(int GroupIndex, float startTime, float endTime, float blockTime)
  {
    _GroupIndex = GroupIndex;
    _StartTime = startTime;
    _EndTime = endTime;
    _BlockTime = blockTime;
  }

  public int GetGroupIndex()
  {
    return _GroupIndex;
  }

  public float GetStartTime()
  {
    return _StartTime;
  }

  public float GetEndTime()
  {
    return _EndTime;
  }

  public int GetKeyNoteCount()
  {
    return _KeyNoteBaseInfoList.Count;
  }

  public KeyNoteBaseInfo GetKeyNoteInfo(int Index)
  {
    // An out-of-range index returns null instead of throwing.
    if (Index < 0 || Index >= _KeyNoteBaseInfoList.Count)
      return null;

    return _KeyNoteBaseInfoList[Index];
  }




  /// <summary>
  /// The header overwrites the constructor values, but notes are appended, so loading twice keeps
  /// the earlier notes.
  /// </summary>
  public void LoadFile(System.IO.BinaryReader br)
  {
    _GroupIndex = br.ReadInt32();
    _StartTime = br.ReadSingle();
    _EndTime = br.ReadSingle();

    int KeyNoteCount = br.ReadInt32();

    for (int i = 0; i < KeyNoteCount; ++i)
    {
      // The kind value decides which class reads the rest of the note. A value matching no case
      // adds no note.
      eKeyNoteKind eKind = (eKeyNoteKind)br.ReadInt32();
      switch (eKind)
      {
        case eKeyNoteKind.Single:
          {
            KeyNoteSingleInfo Info = new KeyNoteSingleInfo(_BlockTime);
            Info.LoadFile(br);

            _KeyNoteBaseInfoList.Add(Info);
          }
          break;
        case eKeyNoteKind.Long:
          {
            KeyNoteLongInfo Info = new KeyNoteLongInfo(_BlockTime);
            Info.LoadFile(br);

            _KeyNoteBaseInfoList.Add(Info);
          }
          break;
        case eKeyNoteKind.Chain:
          {
            KeyNoteChainInfo Info = new KeyNoteChainInfo(_BlockTime);
            Info.LoadFile(br);

            _KeyNoteBaseInfoList.Add(Info);
          }
          break;
      }
    }
  }
}
