/*
 * Runs one tutorial note bubble as a timed phase machine. Init sets up sprites, draw depths and
 * the arrow toward the next note, and for long notes it builds a ribbon mesh along the note's
 * path. FixedUpdate then shrinks the ring, reveals that ribbon a batch of slices at a time and,
 * for long notes, moves the head along the path while trimming passed slices and grading the drag
 * at each beat. Touch input comes in through JudgeClick, which grades timing with CheckJudge and
 * shows the result with PlayJudgeEffect, PlayParticleEffect and DisableKeynote. Misses go through
 * DetermineMiss. m_currentPhase and mIsDetermined are the shared state that stop further judging,
 * so Init must run before FixedUpdate can leave the idle NONE phase.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class TutorialBubbleKeynote : MonoBehaviour 
{
    /// <summary>
    /// Source of the song clock (CurrentTime), the tutorial mode, the starting render queue and the
    /// shared single/drag particle positions and toggles used below.
    /// </summary>
    public TutorialBubbleManager BubbleManager;
    public UISprite Arrow = null;
    public UISprite Tail = null;
    public UISprite Head = null;
    public UISprite Ring = null;
    public UISprite Chain = null;
    public UISprite Judge = null;

    public MeshFilter PathMeshFilter = null;
    public MeshRenderer PathRenderer = null;
    /// <summary>
    /// Textures cycled onto the path material every 0.05s by PathSpriteUpdate. PathMissSprite
    /// replaces them once a long note misses.
    /// </summary>
    public Texture2D[] PathSpriteArray;
    public Texture2D PathMissSprite;

    [HideInInspector]
    public KeyNoteBaseInfo CurrentBaseInfo;
    [HideInInspector]
    public KeyNoteBaseInfo NextBaseInfo;

    private Transform m_transform;
    private Transform m_arrowParent;
    private Transform m_ringTransform;
    private Transform m_headTransform;
    private Transform m_tailTransform;
    private Transform m_judgeTransform;

    private PathObject m_pathObj;
    /// <summary>
    /// End point of the long-note path, relative to the note root. Used to place the tail, the
    /// arrow and the head's final position.
    /// </summary>
    private Vector3 m_tailPos;

    /// <summary>
    /// Seconds since Init reset it. It drives the ring shrink, the hit timeout and the long-note
    /// move start.
    /// </summary>
    private float m_elpaseTime;

    /// <summary>
    /// Phases run in order. RING (ring shrinks, path is drawn), then HIT (waiting for input or
    /// timeout), then MOVE (long notes only), then JUDGED or DISABLE. FixedUpdate does nothing in
    /// NONE, JUDGED or DISABLE apart from counting time.
    /// </summary>
    private Phase m_currentPhase;
    private enum Phase
    {
        NONE,
        RING,
        HIT,
        MOVE,
        JUDGED,
        DISABLE,
    }

    private bool m_onPress;  // 누르고 있는지를 체크
    private bool m_isPressed; // 롱노트에서 터치가 된 상태인지 체크
    /// <summary>
    /// Most recent grade. It is set by CheckJudge or forced to Miss, and PlayJudgeEffect reads it
    /// to choose the sprite.
    /// </summary>
    private eInGameJudgeType m_judgeType;

    private TweenScale m_judgeTweenScale;
    private TweenPosition m_judgeTweenPos;
    private TweenAlpha m_judgeTweenAlpha;
    private TweenScale m_chainTweenScale;

    /// <summary>
    /// Total presses a chain note needs. m_hitCount counts down from it, so the two being equal
    /// means no press has landed yet.
    /// </summary>
    private int m_hitBeat;
    private int m_hitCount;
    /// <summary>
    /// Take beat minus one: the number of beat intervals a chain or long note spans, which is also
    /// the number of drag checks a long note gets.
    /// </summary>
    private int m_takeBeat;
    private int m_dragCount; // 롱노트에서의 자동 판정할때 체크할 카운트

    private float m_entireTime; // 롱노트와 체인 노트에서 쓰는 전체 시간값

    /// <summary>
    /// Starts at 1.0 in Init. The first chain press extends it by m_entireTime.
    /// </summary>
    private float m_disableTime; // 체인 노트에서 쓰는 유닛이 비활성화 되는 시간.
    // target time이 되기전에 노트가 삭제되야 할때 쓰인다.

    private List<Vector3> m_vertexList = new List<Vector3>();
    /// <summary>
    /// m_vertexList, m_uvList and m_triangleList hold the whole ribbon, built once in Init. Each
    /// slice adds four vertices, four UVs and six indices.
    /// </summary>
    private List<Vector2> m_uvList = new List<Vector2>();
    private List<int> m_triangleList = new List<int>();

    private int m_onceDrawTriangle; // 한 프레임에 그려질 수 있는 삼각형 개수
    /// <summary>
    /// Draw steps taken so far. Multiplied by m_onceDrawTriangle it gives the number of slices
    /// currently shown.
    /// </summary>
    private int m_currentCount;

    private int m_vertexCount;
    /// <summary>
    /// Number of quads in the ribbon (indices divided by six). It is kept as a float so per-step
    /// trimming can carry fractions.
    /// </summary>
    private float m_triangleTris;

    /// <summary>
    /// Path time advanced per draw step, so the tail reaches the path end at the same step the last
    /// slices appear.
    /// </summary>
    private float m_drawSpeed;
    private bool m_drawPath;

    private bool m_existNextKeynote; // 롱 노트에서 다음 노트가 (next)있는지 없는지 체크하는 변수

    private float m_remainCount; // 롱노트의 시각적 효과를 매끄럽게 나타내기 위해 남는 값을 체크
    private bool mIsDetermined; // 판정이 되었는지

    /// <summary>
    /// Seconds spent in MOVE, compared against m_dragJudgeTimeList.
    /// </summary>
    private float m_dragTime;

    /// <summary>
    /// Beat times at which the drag is checked, measured from the start of MOVE.
    /// </summary>
    private float[] m_dragJudgeTimeList;

    private bool m_isAutoMode;

    /// <summary>
    /// Handle of PathSpriteUpdate, which only long notes start. It is kept so a miss or disable can
    /// stop the texture cycling.
    /// </summary>
    private Coroutine m_coroutine;

    private void Awake() 
    {
        // Caches transforms and tweens once. Judge must carry TweenScale, TweenPosition and
        // TweenAlpha, and Chain a TweenScale, or the lookups below yield null.
        m_transform = transform;
        m_arrowParent = Arrow.transform.parent;
        m_ringTransform = Ring.transform;
        m_headTransform = Head.transform;
        m_tailTransform = Tail.transform;
        m_judgeTransform = Judge.transform;

        m_judgeTweenScale = Judge.GetComponent<TweenScale>();
        m_judgeTweenPos = Judge.GetComponent<TweenPosition>();
        m_judgeTweenAlpha = Judge.GetComponent<TweenAlpha>();
        m_chainTweenScale = Chain.GetComponent<TweenScale>();

        // Output starts at 2, dips to 0.8 at 70% of the tween, rises to 1.2 at 80% and settles at
        // 1, so the judge label pops in with an overshoot and a bounce.
        m_judgeTweenScale.animationCurve = new AnimationCurve(new Keyframe[]
        {
            new Keyframe(0.0f, 2.0f, 0.0f, 1.0f),
            new Keyframe(0.7f, 0.8f, 1.0f, -1.0f),
            new Keyframe(0.8f, 1.2f, -1.0f, 1.0f),
            new Keyframe(1.0f, 1.0f, 1.0f, 0.0f)
        });

        // NONE keeps FixedUpdate idle until Init sets RING.
        m_currentPhase = Phase.NONE;
    }

    private void FixedUpdate() 
    {
        // Inside FixedUpdate, Time.deltaTime returns the fixed step, so each call advances by
        // Time.fixedDeltaTime, the same step Init used to sample the path.
        float deltaTime = Time.deltaTime;

        m_elpaseTime += deltaTime;

        switch(m_currentPhase)
        {
            case Phase.RING:
                if(m_elpaseTime > 0.66f) // ring 모션의 시간에 맞춰서 time 계산
                {
                    m_ringTransform.localScale = new Vector3(0.43125f, 0.43125f, 0.43125f);
                    m_currentPhase = Phase.HIT; // ring 모션이 끝나면 이펙트의 phase로 이동
                }
                else // ring 모션의 크기를 점점 줄인다.
                {
                    // Linear shrink from 1 to 0.43125 over 0.66s. For example, at 0.33s the scale
                    // is 1 − 0.56875 × 0.5 ≈ 0.716.
                    float scale = 1.0f - (1.0f-0.43125f) * (m_elpaseTime / 0.66f);
                    m_ringTransform.localScale = new Vector3(scale, scale, scale);
                }

                if(m_drawPath) // 노트에 path를 그린다.
                {
                    Mesh mesh = PathMeshFilter.mesh;

                    // Slices to show this step. With m_onceDrawTriangle 6 and m_currentCount 2,
                    // that is 12 slices, 48 vertices and 72 indices.
                    int count = m_currentCount * m_onceDrawTriangle;
                    int vertexTotalCount = count * 4;

                    // Partial ranges are used only while they are shorter than the full lists. The
                    // final step copies everything, so GetRange never reads past the end.
                    if(vertexTotalCount < m_vertexCount) // 아직 다 그리지 않았으면 일부만 그린다.
                    {
                        mesh.vertices = m_vertexList.GetRange(0, vertexTotalCount).ToArray();
                        mesh.uv = m_uvList.GetRange(0, vertexTotalCount).ToArray();
                        mesh.triangles = m_triangleList.GetRange(0, (count*2)*3).ToArray();

                        m_currentCount++;

                        // 그리고 나서는 m_drawSpeed만큼 업데이트 해준다.
                        m_pathObj.Update(m_drawSpeed);
                        // The tail rides the path at m_drawSpeed per step, so it tracks the tip of
                        // the revealed ribbon.
                        m_tailTransform.localPosition = m_pathObj.GetMoveValue();
                    }
                    else
                    {
                        mesh.vertices = m_vertexList.ToArray();
                        mesh.uv = m_uvList.ToArray();
                        mesh.triangles = m_triangleList.ToArray();

                        m_drawPath = false;

                        // Snaps the tail to the exact path end, since the stepped playback can
                        // stop just short of it.
                        m_tailTransform.localPosition = m_tailPos;

                        // Only long notes set this flag. Their arrow stays hidden until the path
                        // has finished drawing.
                        if(m_existNextKeynote)
                        {
                            Arrow.alpha = 1.0f;
                        }
                    }
                }
            
                break;

            case Phase.HIT: // 노트가 콜라이더 영역에 들어왔을 때.
                // An unpressed single note times out at 1s. Chain notes time out later once
                // pressed, because a first press extends m_disableTime. Long notes leave HIT at
                // 0.7s, before this check can fire.
                if(m_elpaseTime > m_disableTime) // 노트가 사라지는 시간을 체크.(ex 롱노트)
                {
                    m_judgeType = eInGameJudgeType.Miss; // 미스처리

                    if(CurrentBaseInfo.GetKeyNoteKind() == eKeyNoteKind.Chain) // 체인 노트인경우 자동으로 판정.
                    {
                        // DetermineMiss dims the chain note and hides it only when the song
                        // reaches its end time.
                        DetermineMiss();                        
                    }
                    else // 그 이외의 경우는 판정 이펙트를 보여주고 비활성화.
                    {
                        PlayJudgeEffect();
                        DisableKeynote();
                    }
                }
                else if(m_elpaseTime > 0.7f) // 일정 시간이 지나면 롱노트의 경우 move 시작
                {
                    // Single and chain notes stay in HIT until a press or the timeout.
                    if(CurrentBaseInfo.GetKeyNoteKind() == eKeyNoteKind.Long) // 롱노트만 들어와서 등장 모션이 끝난 다음에 실행된다.
                    {
                        m_currentPhase = Phase.MOVE;

                        Ring.alpha = 0.0f;
                        m_dragCount = 0;

                        // The path was advanced while the ribbon was drawn, so it is restarted
                        // here to move the head from the start point.
                        m_pathObj.OnStop();
                        m_pathObj.OnPlay(); // 움직이는 roate값, rotateSpeed 값 등등 파라미터 초기화.
                    }
                }
            
                break;

            case Phase.MOVE: // 롱노트에서 누르고 있을 때.
                // MOVE, for long notes.
                m_dragTime += deltaTime;

                m_pathObj.Update(deltaTime);

                Vector3 pos = m_pathObj.GetMoveValue();
                // While the path still advances, the position changes each step. Once the path
                // stops, it equals the head position and the else branch ends the move.
                if(pos != m_headTransform.localPosition) // 아직 움직이고 있을 때
                {
                    m_headTransform.localPosition = pos;

                    if(!mIsDetermined) // 판정 되기전까지
                    {
                        BubbleManager.DragParticlePos = pos + m_transform.localPosition;
                    }

                    // Quads to trim per step equal total quads divided by the number of steps in
                    // m_entireTime. For example, 120 quads over 2s at 0.02s steps gives 1.2: one
                    // quad per step, with 0.2 carried, so every fifth step removes two.
                    float remainder = m_triangleTris / (m_entireTime / deltaTime);
                    int removeCount = (int)remainder;
                    m_remainCount += remainder - removeCount;

                    if(m_remainCount >= 1) // 1을 넘기면 1을 그만큼 뺴주고, 삼각형을 하나 더 잘라낸다.
                    {
                        m_remainCount -= 1;
                        ++removeCount;
                    }
                    RemoveTriangles(removeCount);
                }
                else
                {
                    // Path finished: pin the head to the end and stop further movement.
                    m_headTransform.localPosition = m_tailPos;

                    m_currentPhase = Phase.JUDGED;

                    // After a miss the note can hide at once. Otherwise the particle is parked at
                    // the end point.
                    if(mIsDetermined)
                    {
                        DisableKeynote();
                    }
                    else
                    {
                        BubbleManager.DragParticlePos = pos + m_transform.localPosition;
                    }
                }

                // Each beat time in the list is checked once, in order, when m_dragTime passes it.
                // Checks stop as soon as the result is determined.
                if(!mIsDetermined && m_dragTime >= m_dragJudgeTimeList[m_dragCount])
                {
                    if(IsContainPosition())
                    {
                        // A successful check replays the effect with the grade from the initial
                        // press, since m_judgeType is not recomputed here.
                        PlayJudgeEffect();
                    }
                    else // 잘못한 경우
                    {
                        // Finger lifted or too far from the head. DetermineMiss ends all later
                        // checks.
                        m_judgeType = eInGameJudgeType.Miss;
                        DetermineMiss();
                    }

                    ++m_dragCount;
                    // The last beat check passed. The note finishes, and the drag particle and
                    // looping drag sound are stopped.
                    if(m_dragCount == m_takeBeat) // 끝난 경우 
                    {
                        // 강제로 노트의 끝자리로 이동시킴.
                        m_headTransform.localPosition = m_tailPos;

                        m_currentPhase = Phase.JUDGED;

                        mIsDetermined = true;

                        BubbleManager.OnDragParticle(false);

                        if (SoundManager.Inst != null)
                            SoundManager.Inst.StopSE();

                        DisableKeynote();
                    }
                }
                break;

            case Phase.JUDGED:
                break;
        }
    }

    /// <summary>
    /// Advances the path texture every 0.05s and wraps to the start. The first texture shown after
    /// Init is index 1. It loops until StopCoroutine in DetermineMiss or DisableKeynote.
    /// </summary>
    IEnumerator PathSpriteUpdate()
    {
        int index = 0;
        int maxLength = PathSpriteArray.Length;

        while(true)
        {
            yield return new WaitForSeconds(0.05f);

            ++index;

            if(index >= maxLength)
            {
                index = 0;
            }

            PathRenderer.material.mainTexture = PathSpriteArray[index];
        }
    }

    public void Init(int _depth, KeyNoteBaseInfo _currentInfo, KeyNoteBaseInfo _nextInfo) 
    {
        // Reactivates the object and clears every flag and timer a previous note could have left
        // set.
        NGUITools.SetActive(gameObject, true);

        m_disableTime = 1.0f;
        m_remainCount = 0.0f;
        m_dragTime = 0.0f;

        m_onPress = false;
        m_isPressed = false;
        m_existNextKeynote = false;
        mIsDetermined = false;


        // Gives each note a block of six widget depths with Judge on top. For example, _depth 3
        // yields Judge 18, Chain 17, Ring 16, Head 15, Tail 14 and Arrow 13, so a higher _depth
        // draws above a lower one.
        _depth *= 6;

        Judge.depth = _depth--;
        Chain.depth = _depth--;
        Ring.depth = _depth--;
        Head.depth = _depth--;
        Tail.depth = _depth--;
        Arrow.depth = _depth;


        CurrentBaseInfo = _currentInfo;
        NextBaseInfo = _nextInfo;


        Head.color = new Color(1.0f, 1.0f, 1.0f);
        Head.alpha = 1.0f;
        Ring.alpha = 1.0f;

        m_transform.localPosition = _currentInfo.GetPos();
        m_headTransform.localPosition = Vector3.zero;
        m_ringTransform.localScale = Vector3.one;

        // Reset each time, because DetermineMiss rewrites these positions around the head for
        // long-note misses.
        m_judgeTweenPos.from = new Vector3(0.0f, 50.0f, 0.0f);
        m_judgeTweenPos.to = new Vector3(0.0f, 100.0f, 0.0f);


        switch (_currentInfo.GetKeyNoteKind())
        {
            case eKeyNoteKind.Single:
                Head.spriteName = "Key_Single_Base";
                Ring.spriteName = "Key_Single_TimeLine1";

                Tail.alpha = 0.0f;
                Chain.alpha = 0.0f;
                Judge.alpha = 0.0f;
                // The judge label stays at the note root for single and chain notes. Long notes
                // parent it to the head so it follows the drag.
                m_judgeTransform.parent = m_transform;

                if (_nextInfo != null)
                    SetArrow(_currentInfo.GetPos(), Vector3.zero);
                else
                    Arrow.alpha = 0.0f;

                m_drawPath = false;

                // Single notes start the label's rise and fade only after twice the scale
                // duration.
                m_judgeTweenPos.delay = m_judgeTweenScale.duration * 2;
                m_judgeTweenAlpha.delay = m_judgeTweenScale.duration * 2;
                break;

            case eKeyNoteKind.Chain:
                KeyNoteChainInfo chainInfo = (KeyNoteChainInfo)_currentInfo;

                Head.spriteName = "Key_Double_Base";
                Ring.spriteName = "Key_Double_TimeLine1";

                Tail.alpha = 0.0f;
                Chain.alpha = 1.0f;

                // Example: take beat 5 with a 0.5s beat gives 4 intervals, so m_entireTime is 2s.
                m_takeBeat = chainInfo.GetTakeBeat() - 1;
                m_entireTime = m_takeBeat * KeyNoteInfo.Inst.GetBeatTime();

                m_hitBeat = chainInfo.GetHitBeat();
                m_hitCount = m_hitBeat;

                // The sprite name carries the remaining press count and is updated on each press.
                Chain.spriteName = "chain" + m_hitCount;

                Judge.alpha = 0.0f;
                m_judgeTransform.parent = m_transform;

                if (_nextInfo != null)
                    SetArrow(_currentInfo.GetPos(), Vector3.zero);
                else
                    Arrow.alpha = 0.0f;

                m_drawPath = false;
                break;

            case eKeyNoteKind.Long:
                KeyNoteLongInfo longInfo = (KeyNoteLongInfo)_currentInfo;

                Head.spriteName = "Key_Drag_StartEnd";
                Ring.spriteName = "Key_Drag_TimeLine1";
                Tail.spriteName = "Key_Drag_End";

                Tail.alpha = 1.0f;
                m_tailTransform.localPosition = Vector3.zero;  // 경로를 그리기 시작할 때 tail은 노트 위치(0,0,0)에서 출발한다.

                Chain.alpha = 0.0f;
                Judge.alpha = 0.0f;
                m_judgeTransform.parent = m_headTransform;

                m_takeBeat = longInfo.GetTakeBeat() - 1; // 몇 비트 동안 누르고 있어야 하는가

                m_entireTime = m_takeBeat * KeyNoteInfo.Inst.GetBeatTime(); // 롱노트의 전체 시간.

                m_dragCount = 0;

                m_pathObj = longInfo.GetPathObject();
                int lastIndex = m_pathObj.GetPathObjectInfoCount() - 1; // 경로의 마지막 점
                // Reads the last path point as the end position, relative to the note.
                m_tailPos = longInfo.GetPathObject().GetPathObjectInfo(lastIndex).GetWorldPos(); // 경로가 끝나는 지점(tailpos)

                // The arrow is aimed from the path end (note position plus tail offset) and placed
                // at that offset.
                if (_nextInfo != null)
                    SetArrow(_currentInfo.GetPos() + m_tailPos, m_tailPos);
                else
                    Arrow.alpha = 0.0f;

                // Planned slice count, used only to spread the U coordinate: slice n gets U = n /
                // vertexCount.
                int vertexCount = (int)(m_entireTime / Time.fixedDeltaTime);
                int sliceCount = 0;

                m_pathObj.OnPlay();
                // Update(0) reads the start position without advancing, so the ribbon is built
                // relative to it.
                m_pathObj.Update(0);
                Vector3 curPos = m_pathObj.GetMoveValue(); // 현재 위치
                Vector3 orgignalPos = curPos; // 원래 위치

                Vector3[] prevPoints = new Vector3[2];

                m_vertexList.Clear();
                m_uvList.Clear();
                m_triangleList.Clear();
                // Samples the path at fixed steps until it reports completion. Each sample becomes
                // one cross-section of the ribbon.
                while(!m_pathObj.IsComplete()) // m_pathObj 완료 될 때 까지
                {
                    // update and get pos
                    m_pathObj.Update(Time.fixedDeltaTime);
                
                    Vector3 pos = m_pathObj.GetMoveValue();

                    Vector3 dir = pos - curPos;

                    curPos = pos;

                    // Crossing the step direction with +Z gives a perpendicular in the XY plane.
                    // Scaled to 30, it makes the ribbon 60 units wide.
                    Vector3 normal = Vector3.Cross(dir, new Vector3(0.0f, 0.0f, 1.0f));
                    normal.Normalize();

                    normal *= 30.0f;

                    Vector3[] points = new Vector3[2];
                    // Subtracting the start position keeps the mesh in the note's local space,
                    // starting at the origin.
                    points[0] = -normal + pos - orgignalPos;
                    points[1] = normal + pos - orgignalPos;

                    // The first sample only seeds prevPoints. Each later sample adds a quad
                    // joining the previous cross-section to the current one.
                    if(sliceCount > 0)
                    {
                        m_vertexList.Add(points[1]);
                        m_vertexList.Add(prevPoints[1]);
                        m_vertexList.Add(prevPoints[0]);
                        m_vertexList.Add(points[0]);

                        m_uvList.Add(new Vector2(sliceCount * (1.0f/vertexCount), 1));
                        m_uvList.Add(new Vector2((sliceCount-1) * (1.0f/vertexCount), 1));
                        m_uvList.Add(new Vector2((sliceCount-1) * (1.0f/vertexCount), 0));
                        m_uvList.Add(new Vector2(sliceCount * (1.0f/vertexCount), 0));

                        // Indices 0-1-2 and 2-3-0 of this quad's four vertices form its two
                        // triangles. The base offset is (sliceCount−1)×4.
                        m_triangleList.Add(0 + (sliceCount-1)*4);
                        m_triangleList.Add(1 + (sliceCount-1)*4);
                        m_triangleList.Add(2 + (sliceCount-1)*4);
                        m_triangleList.Add(2 + (sliceCount-1)*4);
                        m_triangleList.Add(3 + (sliceCount-1)*4);
                        m_triangleList.Add(0 + (sliceCount-1)*4);
                    }

                    prevPoints[0] = points[0];
                    prevPoints[1] = points[1];

                    sliceCount++;
                }
                PathRenderer.material.shader = Shader.Find(PathRenderer.material.shader.name);
                PathRenderer.material.renderQueue = BubbleManager.StartedRenderQ-1; // 경로는 판정 이펙트보다 먼저 그린다.

                m_triangleTris = m_triangleList.Count / 6.0f; // 전체 triangle 개수.
                float drawTick = 0.35f / Time.fixedDeltaTime; // 0.35초에 걸쳐서 그릴 프레임 수.
                m_vertexCount = m_vertexList.Count; // 전체 정점 개수를 미리 다 구해놨다.

                // Example: 0.35 / 0.02 = 17.5 ticks. 120 quads / 17.5 ≈ 6.86, truncated to 6 quads
                // per step.
                m_onceDrawTriangle = (int)(m_vertexCount/4 / drawTick); // 프레임당 그릴 삼각형 묶음의 개수.
                // 1보다 작아질 가능성을 방지하는 if문
                if(m_onceDrawTriangle == 0)
                {
                    m_onceDrawTriangle = 1;
                }

                // Continuing the example, 120 / 6 = 20 steps. With m_entireTime 2s, m_drawSpeed is
                // 0.1s of path per step, so the reveal takes about 0.4s, inside the 0.66s ring
                // phase.
                drawTick = (m_vertexCount*1.0f/4.0f) / m_onceDrawTriangle; // 최종 프레임 틱.

                // 최종 그릴 속도는 전체 시간 / 최종 프레임 틱(몇 프레임에 거쳐서 그릴 것이며)의 값으로 나누어준다.
                m_drawSpeed = m_entireTime / drawTick;

                // 빈 메쉬를 만들고 FixedUpdate에서 조금씩 채운다.
                Mesh pathMesh = new Mesh();
                // The ribbon starts empty, and the RING phase copies growing ranges into this
                // mesh.
                PathMeshFilter.mesh = pathMesh;

                // Restarts the path consumed by the sampling loop so the drawing replay begins at
                // the start. m_currentCount 1 shows the first batch on the first step.
                m_pathObj.OnStop();
                m_pathObj.OnPlay();
                m_currentCount = 1;

                // drag 판정 체크 시간 초기화.
                m_dragJudgeTimeList = new float[m_takeBeat];
                // Example: m_takeBeat 4 with a 0.5s beat gives checks at 0.5, 1.0, 1.5 and 2.0s.
                // The last check equals m_entireTime.
                for(int i=0; i<m_takeBeat; ++i)
                {
                    // takeBeat는 전체 계산될 비트수.
                    // 1, 2, 3, ... 만큼 (단 비트타임 곱함.)
                    m_dragJudgeTimeList[i] = (i+1) * KeyNoteInfo.Inst.GetBeatTime();
                }

                // 경로 스프라이트 애니메이션 시작.
                m_coroutine = StartCoroutine(PathSpriteUpdate());

                m_drawPath = true;
                break;
        }

        // Every kind starts in RING with a fresh timer.
        m_elpaseTime = 0;
        m_currentPhase = Phase.RING;
    }

    /// <summary>
    /// Handles press and release from the head component. A release only clears m_onPress, which
    /// IsContainPosition reads during a drag.
    /// </summary>
    public void JudgeClick(bool onPress)
    {
        // 누르고 있는지 안 누르고 있는지 체크
        if(mIsDetermined) // 판정이 된 후면 아무것도 안하게 함
        {
            return;
        }

        if(onPress) // 누르고 있을때
        {
            // Repeated press events are ignored until a release arrives.
            if(m_onPress) // 이미 누르고 있다
            {
                return;
            }
            m_onPress = true;

            switch(CurrentBaseInfo.GetKeyNoteKind())
            {
                case eKeyNoteKind.Single:
                    CheckJudge(); // 판정 체크
                    PlayJudgeEffect(); // 판정 결과 이펙트 플레이
                    PlayParticleEffect(false); // 판정 결과의 파티클 이펙트 플레이
                    DisableKeynote(); // 노트 비활성화

                    break;

                case eKeyNoteKind.Chain:
                    // Only the first press is graded. Later presses reuse that grade, count down
                    // and replay the effect.
                    if(m_hitBeat == m_hitCount) // 첫 입력일 때만 판정한다.
                    {
                        CheckJudge();
                        Ring.alpha = 0.0f;

                        // Extends the timeout over the chain's length. For example, 1.5s moves the
                        // HIT timeout from 1s to 2.5s after Init.
                        m_disableTime += m_entireTime; // 체인 노트는 전체 시간만큼 비활성화 시간을 늘린다.
                    }

                    PlayJudgeEffect();
                    PlayParticleEffect(false);

                    // On a first-press miss, DetermineMiss starts its wait, but the note is hidden
                    // at once here. The waiting coroutine later calls DisableKeynote again.
                    if(m_judgeType == eInGameJudgeType.Miss)
                    {
                        DetermineMiss();
                        DisableKeynote(); // 비활성화
                        return;
                    }

                    --m_hitCount;
                    if(m_hitCount <= 0)
                    {
                        DisableKeynote(); // 비활성화
                    }
                    else
                    {
                        // 남은 체인 횟수 갱신.
                        Chain.spriteName = "chain" + m_hitCount;

                        // Pulses the chain counter on each remaining press.
                        m_chainTweenScale.PlayForward();
                    }

                    break;

                case eKeyNoteKind.Long:
                    // Once a long note is graded, later presses are ignored, even after a release.
                    if(m_isPressed) // 이미 판정이 된건 return
                    {
                        return;
                    }

                    m_isPressed = true;

                    CheckJudge();
                    PlayJudgeEffect();

                    // A good start turns on the drag particle and looping drag sound. A miss plays
                    // a single burst and ends the note's judging.
                    if (m_judgeType != eInGameJudgeType.Miss) // 판정이 미스가 아니다.
                    {
                        PlayParticleEffect(true);
                    }
                    else // 판정이 미스다.
                    {
                        PlayParticleEffect(false);
                        DetermineMiss();
                    }

                    break;
            }
        }
        else // 누르다가 떼었을 경우
        {
            if(!m_onPress) // 눌러져 있지 않았다
            {
                return;
            }

            m_onPress = false;
        }
    }

    private void CheckJudge()
    {
        // The grade depends only on the absolute offset between the note's time and the song
        // clock, early or late.
        float noteTime = CurrentBaseInfo.GetTime(); // 현재 노트가 눌려야 하는 시간
        double diff = noteTime - BubbleManager.CurrentTime; // 현재 시간과의 차이가 작을수록 좋은 판정
        if(diff < 0.0)
        {
            diff *= -1;
        }

        // SYNC windows, all inclusive and written as the double values of float literals: 0.02
        // Crazy, 0.1 Wow, 0.2 Cool, 0.3 Bad, otherwise Miss. For example, a press 0.15s late is
        // Cool here but Crazy in the other mode.
        if(BubbleManager.CurrentMode == eTutorialMode.SYNC) // 싱크 모드에서는 모든 판정을 쓴다.
        {
            if(diff <= 0.019999999552965164)
            {
                m_judgeType = eInGameJudgeType.Crazy;
            }
            else if(diff <= 0.10000000149011612)
            {
                m_judgeType = eInGameJudgeType.Wow;
            }
            else if(diff <= 0.20000000298023224)
            {
                m_judgeType = eInGameJudgeType.Cool;
            }
            else if(diff <= 0.30000001192092896)
            {
                m_judgeType = eInGameJudgeType.Bad;
            }
            else
            {
                m_judgeType = eInGameJudgeType.Miss;
            }
        }
        else // 튜토리얼 모드에서는 크레이지, 배드, 미스만 된다.
        {
            if(diff <= 0.20000000298023224)
            {
                m_judgeType = eInGameJudgeType.Crazy;
            }
            else if(diff <= 0.30000001192092896)
            {
                m_judgeType = eInGameJudgeType.Bad;
            }
            else
            {
                m_judgeType = eInGameJudgeType.Miss;
            }
        }
    }

    private void PlayJudgeEffect()
    {
        // 판정 결과 이펙트를 보여준다.
        Judge.alpha = 1.0f;
        // Long notes play no hit sound here. Their audio is the drag loop started by
        // PlayParticleEffect.
        switch(m_judgeType) // 판정 결과에 따라 보여줄 스프라이트를 정한다.
        {
            case eInGameJudgeType.Crazy:
                Judge.spriteName = "Key_Judge_CRAZY";
                if(CurrentBaseInfo.GetKeyNoteKind() != eKeyNoteKind.Long)
                {
                    // 판정 결과 사운드
                    if(SoundManager.Inst != null) 
                        SoundManager.Inst.PlaySE(eSoundEffect.SE_Crazy);
                }
                break;
            case eInGameJudgeType.Wow:
                Judge.spriteName = "Key_Judge_WOW";
                if(CurrentBaseInfo.GetKeyNoteKind() != eKeyNoteKind.Long)
                {
                    if(SoundManager.Inst != null) 
                        SoundManager.Inst.PlaySE(eSoundEffect.SE_Touch);
                }
                break;
            case eInGameJudgeType.Cool:
                Judge.spriteName = "Key_Judge_COOL";
                if(CurrentBaseInfo.GetKeyNoteKind() != eKeyNoteKind.Long)
                {
                    if(SoundManager.Inst != null) 
                        SoundManager.Inst.PlaySE(eSoundEffect.SE_Touch);
                }
                break;
            case eInGameJudgeType.Bad:
                Judge.spriteName = "Key_Judge_BAD";
                if(CurrentBaseInfo.GetKeyNoteKind() != eKeyNoteKind.Long)
                {
                    if(SoundManager.Inst != null) 
                        SoundManager.Inst.PlaySE(eSoundEffect.SE_Touch);
                }
                break;
            case eInGameJudgeType.Miss:
                // Only Miss sets mIsDetermined in this method. Other grades leave the note
                // judgeable until DisableKeynote or the drag checks end it.
                Judge.spriteName = "Key_Judge_MISS";

                // 롱 노트여서 miss가 난 경우는 해당 효과 사운드 제거
                if(CurrentBaseInfo.GetKeyNoteKind() == eKeyNoteKind.Long)
                {
                    // pos 초기화
                    m_judgeTransform.parent = m_transform;
                    // Moves the label off the moving head so it stays where the miss happened.
                    m_judgeTransform.localPosition = m_headTransform.localPosition;

                    // 사운드 제거
                    if(SoundManager.Inst != null) 
                        SoundManager.Inst.StopSE();
                }
                else if(CurrentBaseInfo.GetKeyNoteKind() == eKeyNoteKind.Chain)
                {
                }

                mIsDetermined = true; // 판정 결정됨 상태로 넘어간다. 이후에는 JudgeClick()에서 영향이 없다.
                break;
        }

        // 판정 이펙트가 부드럽게 커지는 모습을 만듬.
        m_judgeTransform.localScale = Vector3.zero;

        // Scale is zeroed first, so all three tweens restart together from the beginning.
        m_judgeTweenScale.ResetToBeginning();
        m_judgeTweenScale.PlayForward();

        m_judgeTweenPos.ResetToBeginning();
        m_judgeTweenPos.PlayForward();

        m_judgeTweenAlpha.ResetToBeginning();
        m_judgeTweenAlpha.PlayForward();
    }

    private IEnumerator iDetermineMiss(float targetTime)
    {
        // Polls the song clock once per frame and hides the note when its end time is reached.
        while(BubbleManager.CurrentTime < targetTime) // 곡의 시간이 목표 시간에 도달할 때까지 기다린다.
        {
            yield return null;
        }

        DisableKeynote();
    }

    private void DetermineMiss()
    {
        // End time is the note time plus its full length. judgeDelay is how far that lies from
        // now. For example, with a note at 10s, 2s long, at 10.5s the delay is 1.5s.
        float actualTime = CurrentBaseInfo.GetTime();
        actualTime += m_entireTime;
        float judgeDelay = actualTime - Convert.ToSingle(BubbleManager.CurrentTime); // 실제 곡의 시간과 이 유닛이 판정이 결정되는 시간의 차이

        Judge.spriteName = "Key_Judge_MISS"; // 판정 내용은 당연히 miss!
        
        // The long-note phase stays MOVE after a miss, so the head keeps travelling and the path
        // keeps trimming. The note hides when the path ends, because mIsDetermined is now true.
        if(CurrentBaseInfo.GetKeyNoteKind() == eKeyNoteKind.Long) // 롱노트에서 Miss인 경우에는 미스 이펙트를 위치시킴.
        {
            BubbleManager.OnDragParticle(false); // dragEffect

            if(SoundManager.Inst != null) 
                SoundManager.Inst.StopSE(); // 사운드 제거

            m_judgeTransform.parent = m_transform;
            m_judgeTransform.localPosition = m_headTransform.localPosition; // 현재의 head position 위치로 판정 효과를 순간이동시킨다.

            // Retargets the rise to start 50 and end 100 units above the head's current position.
            m_judgeTweenPos.from = new Vector3(m_headTransform.localPosition.x, m_headTransform.localPosition.y + 50.0f, 0);
            m_judgeTweenPos.to = new Vector3(m_headTransform.localPosition.x, m_headTransform.localPosition.y + 100.0f, 0);
        
            if(m_coroutine != null) // 경로 스프라이트 애니메이션 중지
            {
                StopCoroutine(m_coroutine);
            }

            PathRenderer.material.mainTexture = PathMissSprite; // 미스 스프라이트가 경로 대신 나타나게함.

            Head.spriteName = "Key_Drag_Miss_StartEnd";
            Tail.spriteName = "Key_Drag_MissEnd";
        }
        else if(CurrentBaseInfo.GetKeyNoteKind() == eKeyNoteKind.Chain) // 체인노트의 경우, 노트를 어둡게 하고 전체 시간이 끝나면 비활성화한다.
        {
            // Grey tint marks the missed chain. JUDGED stops the HIT timeout from also firing.
            Head.color = new Color(0.5f, 0.5f, 0.5f);
            Judge.spriteName = "Key_Judge_MISS";

            m_currentPhase = Phase.JUDGED; // 판정 완료 상태.
            
            StartCoroutine(iDetermineMiss(actualTime));
        }

        // 판정 이펙트가 부드럽게 커지는 이펙트.
        m_judgeTransform.localScale = Vector3.zero;

        // The rise and fade wait until after the scale pop and the remaining note time, so the
        // MISS label lingers until the note's end.
        m_judgeTweenPos.delay = m_judgeTweenScale.duration + judgeDelay;
        m_judgeTweenAlpha.delay = m_judgeTweenScale.duration + judgeDelay;

        m_judgeTweenScale.ResetToBeginning();
        m_judgeTweenScale.PlayForward();

        m_judgeTweenPos.ResetToBeginning();
        m_judgeTweenPos.PlayForward();

        m_judgeTweenAlpha.ResetToBeginning();
        m_judgeTweenAlpha.PlayForward();

        // Blocks further JudgeClick handling and drag checks.
        mIsDetermined = true; // 판정 체크를 그만한다.
    }

    private void PlayParticleEffect(bool drag) // 파티클 이펙트 재생
    {
        if(drag) // 드래그 판정!
        {
            // The drag particle starts at the note root. FixedUpdate then moves it along with the
            // head.
            BubbleManager.DragParticlePos = base.transform.localPosition;
            BubbleManager.OnDragParticle(true);

            if(SoundManager.Inst != null) 
                SoundManager.Inst.PlaySE(eSoundEffect.SE_Drag, true);
        }
        else
        {
            BubbleManager.SingleParticlePos = base.transform.localPosition;
            BubbleManager.OnSingleParticle(true);
        }
    }

    private void DisableKeynote()
    {
        // 노트를 보이지 않게 하고 경로 애니메이션을 멈춘다.
        m_currentPhase = Phase.DISABLE;
        
        // Judge is left visible so its tweens can finish showing the result.
        Head.alpha = 0.0f;
        Ring.alpha = 0.0f;
        Arrow.alpha = 0.0f;
        Chain.alpha = 0.0f;
        Tail.alpha = 0.0f;

        if(m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }
    }

    private void SetArrow(Vector3 from, Vector3 tailPos)
    {
        // Called only when NextBaseInfo is non-null.
        Vector3 to = NextBaseInfo.GetPos();
        float length = Vector3.Distance(from, to); // 거리 구해와서
    
        // 너무 가까우면 화살표를 띄우지 않는다.
        if(length < 50.0f)
        {
            Arrow.alpha = 0.0f;
        }
        else
        {
            // For long notes, visibility is deferred until RING finishes drawing the path.
            if(CurrentBaseInfo.GetKeyNoteKind() != eKeyNoteKind.Long)
            {
                Arrow.alpha = 1.0f;
            }
            else
            {
                m_existNextKeynote = true;
            }

            float x = to.x - from.x;
            float y = to.y - from.y;
        
            // Atan2(x, y) measures from +Y, positive toward +X. Negating it for Euler Z turns the
            // arrow parent's local up toward the next note. For example, a next note straight to
            // the right gives 90°, rotated by −90°.
            float radian = Mathf.Atan2(x, y);
            float angle = radian * (180 / Mathf.PI); // 각도

            m_arrowParent.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, -angle));
            m_arrowParent.localPosition = tailPos;
        }
    }

    private void RemoveTriangles(int count) // 지나간 경로의 삼각형을 앞에서부터 지운다.
    {
        // Works on the mesh's current index array. Vertices stay in place, and dropped quads
        // simply stop rendering.
        Mesh pathMesh = PathMeshFilter.mesh;
        List<int> triangles = new List<int>(pathMesh.triangles); // 삼각형 처리

        int num = triangles.Count; // 삼각형 인덱스 개수

        // If fewer indices remain than requested, everything left is cleared instead of removing
        // past the end.
        if(num < count * 6)
        {
            triangles.RemoveRange(0, num);
            pathMesh.triangles = triangles.ToArray();
            return;
        }

        for(int i = 0; i < count; i++)
        {
            triangles.RemoveRange(0, 6);
        }
        pathMesh.triangles = triangles.ToArray();
    }

    // 드래그 하고 있는 동안, 올바른 위치에 드래그 하고 있는지 체크하기.
    private bool IsContainPosition()
    {
        // A lifted finger always fails the drag check.
        if(!m_onPress) // 누르고 있는 상태가 아니면
        {
            return false;
        }

        // Compares the touch with the head's position in the note's parent space. Within 300 units
        // counts as following the path.
        float distance = Vector3.Distance(Helper.GetCurrentTouchLocalPosition(),
                                          m_transform.localPosition + m_headTransform.localPosition);

        // 얼마 이상 떨어지면 false
        if(distance <= 300)
        {
            return true;
        }
        return false;
    }
}
