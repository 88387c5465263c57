/*
 * Turns a chain of cubic Bézier path points into a timed position track that plays back at
 * constant speed along the curve. Points come from LoadFile or InsertPathObjectInfo, ReLoad builds
 * the track, OnPlay starts it, and each Update advances it and caches the position that
 * GetMoveValue returns. In block mode each segment takes its timing from its anchors' _Time
 * values. In entire mode _EntireTime is split evenly across segments. Both modes sample the curve
 * every 0.02 time units, measure its length, and then emit each sample with a time proportional to
 * the distance covered. Every time is scaled by _FrameRate.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PathObject {

    public delegate void OnPathComplete();
    /// <summary>
    /// This callback runs only from OnDone, never from Update.
    /// </summary>
    OnPathComplete _OnPathComplete;

    //--------------------
    // x,y,z 좌표

    bool _IsBlockTimeUse;
    float _EntireTime = 2f; //전체 경로를 도는 시간
    float _EntireLength; //전체 길이

    List<PathObjectInfo> _PathObjectInfoList = new List<PathObjectInfo>();
    /// <summary>
    /// Holds the generated position events. ReLoad clears it and refills it.
    /// </summary>
    Transformer_Scalar3 _Pos = new Transformer_Scalar3(new Vector3(0f, 0f, 0f));

    Vector3 _MoveValue = new Vector3(0f, 0f, 0f);

    float _FrameRate = 1f; // 60/60 =1, 60/45 = 1.333

    public PathObject() {
    }

    /// <summary>
    /// Advances the track by deltaTime and caches the resulting position for GetMoveValue.
    /// </summary>
    public void Update(float deltaTime) {
        _Pos.Update(deltaTime);
        _MoveValue = _Pos.GetCurScalar3();
    }

    public void SetCallback(OnPathComplete callback) {
        _OnPathComplete = callback;
    }
    public void SetFrameRate(float FrameRate) {
        _FrameRate = FrameRate;
    }
    public float GetFrameRate() {
        return _FrameRate;
    }

    public void SetBlockTimeUse(bool IsBlockTimeUse) {
        _IsBlockTimeUse = IsBlockTimeUse;
    }

    public bool GetBlockTimeUse() {
        return _IsBlockTimeUse;
    }
    public void SetEntireTime(float EntireTime) {
        _EntireTime = EntireTime;
    }
    public float GetEntireTime() {
        return _EntireTime;
    }

    /// <summary>
    /// Call this after changing points, the mode, the entire time or the frame rate, because the
    /// track is not rebuilt automatically.
    /// </summary>
    public void ReLoad() {
        if (_IsBlockTimeUse) {
            ReLoad_Block();
        } else {
            ReLoad_Entire();
        }
    }
    public float GetEntireLength() {
        return _EntireLength;
    }

    /// <summary>
    /// MoveInfoList holds one segment: an anchor, two control points and the closing anchor.
    /// Control points get a time of 0. Anchors get their _Time minus PrevTime, scaled by the frame
    /// rate.
    /// </summary>
    void ReLoad_Block_OneBazier(float PrevTime, ArrayList MoveInfoList) {
        Transformer_Bazier4 Bazier4 = new Transformer_Bazier4(((PathObjectInfo)MoveInfoList[0]).GetWorldPos());
        for (int i = 1; i < MoveInfoList.Count; i++) {
            PathObjectInfo info = (PathObjectInfo)MoveInfoList[i];
            if (info != null) {
                TransformerEvent_Scalar3 event_Scalar3 = null;
                if (info._IsController) {
                    event_Scalar3 = new TransformerEvent_Scalar3(0f, info.GetWorldPos());
                } else {
                    event_Scalar3 = new TransformerEvent_Scalar3((info._Time - PrevTime) * _FrameRate, info.GetWorldPos());
                }
                Bazier4.AddEvent(event_Scalar3);
            }
        }

        //-----{ 경로에 도달하는데 필요한 시간, 이동경로길이 계산

        Bazier4.OnPlay();

        //도달하는데 필요한 시간
        float TotalCostTime = (((PathObjectInfo)MoveInfoList[3])._Time - PrevTime) * _FrameRate;

        //0.02초씩 진행시키면서 움직인 길이 계산
        int ItCount = (int)(TotalCostTime / 0.02f);
        // TotalCostTime is the closing anchor's time minus PrevTime, scaled. For example, times 1
        // to 2 at rate 1 give 1 s, and 1/0.02 truncates to 50 samples.
        float iTotalLength = 0;
        Vector3 PrevPos = ((PathObjectInfo)MoveInfoList[0]).GetWorldPos();

        for (int i = 0; i < ItCount; i++) {
            Bazier4.Update(0.02f);
            Vector3 CurPos = Bazier4.GetCurScalar3();
            iTotalLength += Vector3.Distance(CurPos, PrevPos);
            PrevPos = CurPos;
        }
        Bazier4.OnStop();

        // The first pass only measured length. Stopping and replaying rewinds the curve so that
        // the second pass sees the same samples.
        Bazier4.OnPlay();
        PrevPos = ((PathObjectInfo)MoveInfoList[0]).GetWorldPos();
        {
            // The segment's first event sits at its absolute start time, PrevTime times the frame
            // rate.
            TransformerEvent_Scalar3 event_Scalar3 = new TransformerEvent_Scalar3(PrevTime * _FrameRate, PrevPos);
            _Pos.AddEvent(event_Scalar3);

        }
        float TempTotalCostTime = 0f;
        for (int i = 0; i < ItCount; i++) {
            Bazier4.Update(0.02f);
            Vector3 CurPos = Bazier4.GetCurScalar3();
            float iLength = Vector3.Distance(CurPos, PrevPos);
            // Each step's time share equals its share of the length. For example, a step of 0.1 on
            // a 5-unit curve with 1 s total costs 0.02 s.
            float CostTime = (TotalCostTime * iLength) / iTotalLength;
            TransformerEvent_Scalar3 event_Scalar3 = new TransformerEvent_Scalar3(PrevTime * _FrameRate + CostTime + TempTotalCostTime, CurPos);
            _Pos.AddEvent(event_Scalar3);

            TempTotalCostTime += CostTime;
            PrevPos = CurPos;
        }

        // This is overwritten for every segment, so after a block reload it holds the last
        // segment's length only.
        _EntireLength = iTotalLength;
    }


    /// <summary>
    /// Rebuilds the track from the anchors' own times, one segment at a time.
    /// </summary>
    void ReLoad_Block() {
        _Pos.OnResetEvent(); //이벤트 초기화

        _Pos.OnStop();

        //---------------------------------------------------------//
        if (_PathObjectInfoList.Count == 1) {
            // A lone point becomes a single event at time 0.
            TransformerEvent_Scalar3 event_Scalar3 = null;
            event_Scalar3 = new TransformerEvent_Scalar3(0f, _PathObjectInfoList[0].GetWorldPos());
            _Pos.AddEvent(event_Scalar3);
            return;
        } else if (_PathObjectInfoList.Count >= 4) {
            ArrayList Urelist = new ArrayList();
            for (int i = 0; i < _PathObjectInfoList.Count; i++) {
                PathObjectInfo info = _PathObjectInfoList[i];
                if (info != null) {
                    // Each index that is a multiple of 3 closes a segment that starts at i-3 and
                    // reuses that point as the next segment's start. For example, 7 points give
                    // segments 0-3 and 3-6, and points past the last multiple of 3 are ignored.
                    if (i != 0 && (i % 3) == 0) {
                        Urelist.Add(info);
                        PathObjectInfo PrevInfo = _PathObjectInfoList[i - 3];
                        ReLoad_Block_OneBazier(PrevInfo._Time, Urelist);
                        Urelist.Clear();
                        Urelist.Add(info);
                    } else {
                        Urelist.Add(info);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Rebuilds the track so the whole path takes _EntireTime scaled by the frame rate, whatever
    /// the anchors' _Time values are.
    /// </summary>
    void ReLoad_Entire() {
        _Pos.OnResetEvent(); //이벤트 초기화

        _Pos.OnStop();

        //---------------------------------------------------------//
        if (_PathObjectInfoList.Count == 1) {
            TransformerEvent_Scalar3 event_Scalar3 = null;
            event_Scalar3 = new TransformerEvent_Scalar3(0f, _PathObjectInfoList[0].GetWorldPos());
            _Pos.AddEvent(event_Scalar3);
            return;
        } else if (_PathObjectInfoList.Count >= 4) {
            //구간당 진행 시간
            float IntervalTime = (_EntireTime * _FrameRate) / ((_PathObjectInfoList.Count / 3));

            // The interval uses integer division of the count by 3. For example, 7 points with
            // EntireTime 2 at rate 1 give 2 segments of 1 each.
            Transformer_Bazier4 Bazier4 = new Transformer_Bazier4(_PathObjectInfoList[0].GetWorldPos());
            float CurrentTime = 0;
            for (int i = 1; i < _PathObjectInfoList.Count; i++) {
                PathObjectInfo info = _PathObjectInfoList[i];
                if (info != null) {
                    TransformerEvent_Scalar3 event_Scalar3 = null;
                    if (info._IsController) {
                        event_Scalar3 = new TransformerEvent_Scalar3(0f, info.GetWorldPos());
                    } else {
                        // Each non-controller point after the first gets the next cumulative
                        // multiple of the interval.
                        event_Scalar3 = new TransformerEvent_Scalar3(CurrentTime + IntervalTime, info.GetWorldPos());
                        CurrentTime += IntervalTime;
                    }
                    Bazier4.AddEvent(event_Scalar3);
                }
            }

            //-----{ 경로에 도달하는데 필요한 시간, 이동경로길이 계산


            Bazier4.OnPlay();

            //도달하는데 필요한 시간
            float TotalCostTime = _EntireTime * _FrameRate;

            //0.02초씩 진행시키면서 움직인 길이 계산
            int ItCount = (int)((_EntireTime * _FrameRate) / 0.02f);
            float iTotalLength = 0;
            Vector3 PrevPos = _PathObjectInfoList[0].GetWorldPos();
            for (int i = 0; i < ItCount; i++) {
                Bazier4.Update(0.02f);
                Vector3 CurPos = Bazier4.GetCurScalar3();
                iTotalLength += Vector3.Distance(CurPos, PrevPos);
                PrevPos = CurPos;
            }
            Bazier4.OnStop();


            Bazier4.OnPlay();
            PrevPos = _PathObjectInfoList[0].GetWorldPos();
            {
                // In this mode the track always starts at time 0.
                TransformerEvent_Scalar3 event_Scalar3 = new TransformerEvent_Scalar3(0f, PrevPos);
                _Pos.AddEvent(event_Scalar3);
            }
            float TempTotalCostTime = 0f;
            for (int i = 0; i < ItCount; i++) {
                Bazier4.Update(0.02f);
                Vector3 CurPos = Bazier4.GetCurScalar3();
                float iLength = Vector3.Distance(CurPos, PrevPos);
                float CostTime = (TotalCostTime * iLength) / iTotalLength;
                TransformerEvent_Scalar3 event_Scalar3 = new TransformerEvent_Scalar3(CostTime + TempTotalCostTime, CurPos);
                _Pos.AddEvent(event_Scalar3);

                TempTotalCostTime += CostTime;
                PrevPos = CurPos;
            }

            _EntireLength = iTotalLength;
        }
    }

    public void OnPlay() {
        _Pos.OnPlay();
    }
    public void OnPause() {
        _Pos.OnPause();
    }
    public void OnStop() {
        _Pos.OnStop();
    }
    /// <summary>
    /// Runs the callback set by SetCallback, if any.
    /// </summary>
    public void OnDone() {
        if (_OnPathComplete != null) {
            _OnPathComplete(); //완료 되었으므로 콜백 실행
        }
    }
    /// <summary>
    /// Reports whether the position track has finished playing.
    /// </summary>
    public bool IsComplete() {
        return _Pos.IsComplete();
    }


    //현재 프레임의 이동값
    public Vector3 GetMoveValue() {
        return _MoveValue;
    }

    public int GetPathObjectInfoCount() {
        return _PathObjectInfoList.Count;
    }
    public PathObjectInfo GetPathObjectInfo(int index) {
        if (index < 0 || index >= _PathObjectInfoList.Count)
            return null;

        return _PathObjectInfoList[index];
    }
    /// <summary>
    /// The new point has no parent node, so its world position equals pos.
    /// </summary>
    public PathObjectInfo InsertPathObjectInfo(int Index, Vector3 pos, float time, bool isController) {
        //index 인덱스에 info 삽입 하고 info 반환

        PathObjectInfo info = new PathObjectInfo(pos, time, isController);
        _PathObjectInfoList.Insert(Index, info);
        return info;
    }

    /// <summary>
    /// List.RemoveAt throws for an index out of range. Otherwise this always returns true.
    /// </summary>
    public bool RemovePathObjectInfo(int Index) {
        _PathObjectInfoList.RemoveAt(Index);

        return true;
    }

    public void RemovePathObjectInfoAll() {
        _PathObjectInfoList.Clear();
    }

    public PathObjectInfo GetPathObjectInfo_byIndex(int Index) {
        if (Index < 0 || Index >= _PathObjectInfoList.Count)
            return null;

        return _PathObjectInfoList[Index];
    }
    public PathObjectInfo[] GetPathObjectInfoList() {
        return _PathObjectInfoList.ToArray();
    }

    /// <summary>
    /// Matches by reference. Returns -1 when the point is not in the list.
    /// </summary>
    public int GetPathObjectInfoIndex(PathObjectInfo Info) {
        int iSize = _PathObjectInfoList.Count;
        for (int i = 0; i < iSize; i++) {
            PathObjectInfo curInfo = _PathObjectInfoList[i];
            if (curInfo != null) {
                if (curInfo == Info) {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// Appends to the existing list without clearing it. It reads the mode flag, the entire time
    /// and a count, then one anchor plus three points per whole segment. For example, a count of 7
    /// reads 2 segments.
    /// </summary>
    public void LoadFile(System.IO.BinaryReader br) {
        _IsBlockTimeUse = br.ReadBoolean();
        _EntireTime = br.ReadSingle();

        int count = br.ReadInt32();
        int BezierCount = (count - 1) / 3;

        /// 바로뒤에 연달아 center point가 있는 것은 control point
        PathObjectInfo centerPoint_A = new PathObjectInfo();
        // The first anchor is the root of the node tree.
        _PathObjectInfoList.Add(centerPoint_A);
        PathObjectInfo First = centerPoint_A;
        PathObjectInfo TopPoint = centerPoint_A;

        //최초에 1개 생성
        TopPoint.LoadFile(br);
        for (int i = 0; i < BezierCount; i++) {
            PathObjectInfo controlPoint_A = new PathObjectInfo();
            controlPoint_A.LoadFile(br);
            _PathObjectInfoList.Add(controlPoint_A);

            PathObjectInfo controlPoint_B = new PathObjectInfo();
            controlPoint_B.LoadFile(br);
            _PathObjectInfoList.Add(controlPoint_B);

            PathObjectInfo centerPoint_B = new PathObjectInfo();
            centerPoint_B.LoadFile(br);
            _PathObjectInfoList.Add(centerPoint_B);

            //연결
            TopPoint.AddChildNode(controlPoint_A);
            // Each segment's first control point hangs off the previous anchor and the second off
            // the closing anchor. Closing anchors hang off the first anchor, so the stored
            // positions are offsets from those parents.
            centerPoint_B.AddChildNode(controlPoint_B);
            First.AddChildNode(centerPoint_B);

            TopPoint = centerPoint_B;
        }
    }

    /// <summary>
    /// Writes the same layout LoadFile reads, with each point's local position rather than its
    /// world position.
    /// </summary>
    public void SaveFile(System.IO.BinaryWriter bw) {
        bw.Write(_IsBlockTimeUse);
        bw.Write(_EntireTime);

        int count = _PathObjectInfoList.Count;
        bw.Write(count);

        for (int i = 0; i < count; i++) {
            _PathObjectInfoList[i].SaveFile(bw);
        }
    }
}
