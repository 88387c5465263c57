/*
 * Draws a note's path as a strip mesh that is revealed piece by piece and can then be hidden
 * again. CreateMesh samples the PathObject in 0.02-second steps and builds one quad per step, with
 * every vertex color transparent. It sizes the reveal so that it finishes in about 0.35 seconds of
 * fixed steps. PlayMesh rewinds the PathObject and starts FixedUpdate, which on each tick makes
 * the next batch of quads opaque and moves the KeyNote's tail along the path. RemoveTriangles
 * makes quads transparent again from the start, and a coroutine cycles the strip texture while it
 * plays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InGame_KeyNotePath : InGame_KeyNoteBase
{
    public MeshFilter Filter;
    public MeshRenderer Renderer;
    public Texture2D[] PathSpriteArray;
    public Texture2D[] PathSpriteMissArray;

    /// <summary>
    /// Per-vertex colors in the same order as the mesh vertices; only alpha differs, so writing
    /// this array back to the mesh shows or hides quads.
    /// </summary>
    Color[] m_ColorList;

    readonly Color m_enableColor = new Color(1f, 1f, 1f, 1f);
    readonly Color m_disableColor = new Color(1f, 1f, 1f, 0f);

    PathObject m_PathObject;

    private bool m_IsStarted;

    /// <summary>
    /// Quads (4 vertices each) revealed per fixed step; it is never less than 1.
    /// </summary>
    private int m_OnceDrawTriangle;
    private int m_CurrentCount;
    private int m_VertexCount;
    private float m_TriangleCount;

    private float m_MoveSpeed;
    /// <summary>
    /// Next vertex to reveal in FixedUpdate and next vertex to hide in RemoveTriangles; both are
    /// reset only in CreateMesh.
    /// </summary>
    int m_increaseIndex;
    int m_decreaseIndex;

    private float m_Factor;
    private float m_PathCount;

    private int m_ColorIter;

    float m_SumTime;

    Coroutine m_coroutine;

    protected override void Awake()
    {
        base.Awake();
        // The vertex-color shader lets the alpha in m_ColorList decide which quads are visible.
        Renderer.material.shader = Shader.Find("Unlit/VertexColor");
    }
    
    void FixedUpdate()
    {
        if (m_IsStarted)
        {
            m_SumTime += Time.deltaTime;
            Mesh mesh = Filter.mesh;
            var drawVertexCount = m_OnceDrawTriangle * 4;
            var maxCurIndex = m_CurrentCount * drawVertexCount;
            var maxInc = m_increaseIndex + drawVertexCount;
            // Another batch is revealed while the end of this batch stays below the vertex count
            // and fits in the color array; otherwise the reveal finishes.
            if (maxCurIndex < m_VertexCount && m_ColorList.Length > maxInc)
            {
                var maxIndex = m_increaseIndex + drawVertexCount;
                
                for (var i = m_increaseIndex; i < maxIndex; i++)
                {
                    m_ColorList[i] = m_enableColor;
                }
                mesh.colors = m_ColorList;
                m_increaseIndex += drawVertexCount;
                m_CurrentCount++;

                // Advancing the PathObject by m_MoveSpeed per batch keeps the tail at the edge of
                // the revealed strip.
                m_PathObject.Update(m_MoveSpeed);
                KeyNote.SetTailPos(m_PathObject.GetMoveValue());
            }
            else
            {
                // Final step: reveal whatever is left, stop, snap the tail to the last path point
                // and show the arrow.
                var maxIndex = m_ColorList.Length;
               
                for (var i = m_increaseIndex; i < maxIndex; i++)
                {
                    m_ColorList[i] = m_enableColor;
                }
                mesh.colors = m_ColorList;

                m_IsStarted = false;

                var lastPathIndex = m_PathObject.GetPathObjectInfoCount() - 1;
                KeyNote.SetTailPos(m_PathObject.GetPathObjectInfo(lastPathIndex).GetWorldPos());

                KeyNote.Arrow.EnableGameObject();
            }
        }
    }

    IEnumerator iPathSpriteUpdate()
    {
        var index = 0;
        var maxLength = PathSpriteArray.Length;
        while (true)
        {
            yield return Yielders.GetSecond(0.05f);
            // The index is incremented before use, so the first texture shown is element 1 (or 0
            // for a one-element array), and it wraps after the last.
            index++;
            if (index >= maxLength)
            {
                index = 0;
            }
            Renderer.material.mainTexture = PathSpriteArray[index];
        }
    }

    public void PlayMesh()
    {
        KeyNote.Head.SetTriangleTris(m_TriangleCount);

        m_PathObject.ReLoad();

        m_PathObject.OnStop();
        m_PathObject.OnPlay();

        // With m_increaseIndex at 0, as CreateMesh leaves it, starting at 1 makes maxCurIndex in
        // FixedUpdate equal the end of the batch about to be revealed.
        m_CurrentCount = 1;
        m_IsStarted = true;

        EnableGameObject();

        // A coroutine cannot start on an inactive object, so the texture animation only runs if
        // the object is active after EnableGameObject.
        if (gameObject.activeSelf)
        {
            m_coroutine = StartCoroutine(iPathSpriteUpdate());
        }
    }

    public void CreateMesh(PathObject pathObj)
    {
        Filter.mesh.Clear();
        List<Vector3> list = new List<Vector3>();
        List<Vector2> list2 = new List<Vector2>();
        List<int> list3 = new List<int>();
        List<Color> list4 = new List<Color>();
        m_IsStarted = false;
        m_OnceDrawTriangle = 0;
        m_CurrentCount = 0;
        m_increaseIndex = 0;
        m_decreaseIndex = 0;
        m_VertexCount = 0;
        m_TriangleCount = 0f;
        m_MoveSpeed = 0f;
        m_PathObject = pathObj;

        m_PathObject.OnStop();
        m_PathObject.OnPlay();

        // num is the expected step count and spreads the U coordinate over 0..1 along the strip.
        var entireTime = m_PathObject.GetEntireTime();
        var num = (int)(entireTime / 0.02f);
        var num_2 = 0;
        // Sampling starts at the path's start position, and b keeps it so that every vertex is
        // relative to the start.
        m_PathObject.Update(0f);

        Vector3 moveValue = m_PathObject.GetMoveValue();
        Vector3 b = moveValue;
        Vector3[] array = new Vector3[2];
        while(!m_PathObject.IsComplete())
        {
            m_PathObject.Update(0.02f);
            
            var moveValue2 = m_PathObject.GetMoveValue();
            Vector3 a = moveValue2 - moveValue;
            moveValue = moveValue2;
            // Crossing the step direction with CrossRHS gives a sideways vector; scaled to 30, it
            // makes the strip 60 units wide. A zero step gives a zero vector and a collapsed quad.
            var normalized = Vector3.Cross(a, BubbleManager.Inst.GetBubbleDefine.CrossRHS);
            normalized.Normalize();
            normalized *= 30f;
            Vector3[] array2 = new Vector3[2];
            array2[0] = -normalized + moveValue2 - b;
            array2[1] = normalized + moveValue2 - b;
            // The first sample only records a cross-section. Each later one adds a quad joining
            // the previous edge (array) to the new one (array2), ordered new right, old right, old
            // left, new left.
            if (num_2 > 0)
            {
                list.Add(array2[1]);
                list.Add(array[1]);
                list.Add(array[0]);
                list.Add(array2[0]);
                list4.Add(m_disableColor);
                list4.Add(m_disableColor);
                list4.Add(m_disableColor);
                list4.Add(m_disableColor);
                list2.Add(new Vector2(num_2 * (1f / num), 1f));
                list2.Add(new Vector2((num_2 - 1) * (1f / num), 1f));
                list2.Add(new Vector2((num_2 - 1) * (1f / num), 0f));
                list2.Add(new Vector2(num_2 * (1f / num), 0f));
                // Two triangles per quad, (0,1,2) and (2,3,0), each offset by 4 vertices for every
                // earlier quad.
                var item = 0 + (num_2 - 1) * 4;
                list3.Add(item);
                var item2 = 1 + (num_2 - 1) * 4;
                list3.Add(item2);
                var item3 = 2 + (num_2 - 1) * 4;
                list3.Add(item3);
                var item4 = 2 + (num_2 - 1) * 4;
                list3.Add(item4);
                var item5 = 3 + (num_2 - 1) * 4;
                list3.Add(item5);
                var item6 = 0 + (num_2 - 1) * 4;
                list3.Add(item6);
            }

            array[0] = array2[0];
            array[1] = array2[1];
            num_2++;
        }

        Renderer.material.shader = Shader.Find(Renderer.material.shader.name);
        // 3050 draws after the default Transparent queue (3000).
        Renderer.material.renderQueue = 3050;
        // num2 is the number of fixed steps in 0.35 s. For example, with fixedDeltaTime 0.02 it is
        // 17.5, and 70 quads give 70 / 17.5 = 4 quads per step.
        float num2 = 0.35f / Time.fixedDeltaTime;
        m_VertexCount = list.Count;
        m_TriangleCount = list3.Count / 6f;
        m_OnceDrawTriangle = (int)(m_VertexCount / 4 / num2);
        if (m_OnceDrawTriangle == 0)
        {
            m_OnceDrawTriangle = 1;
        }

        // This is recomputed as the actual number of reveal steps (70 / 4 = 17.5 above), so
        // m_MoveSpeed spreads the path's entire time over them: 1.4 s / 17.5 = 0.08 per step.
        num2 = m_VertexCount * 1f / 4f / m_OnceDrawTriangle;
        m_PathCount = m_VertexCount / 4f;
        m_MoveSpeed = entireTime / num2;
        Mesh mesh = new Mesh();
        mesh.vertices = list.ToArray();
        m_ColorList = list4.ToArray();
        mesh.colors = m_ColorList;
        mesh.uv = list2.ToArray();
        mesh.triangles = list3.ToArray();
        mesh.MarkDynamic();
        Filter.mesh = mesh;
        // The strip stays hidden until PlayMesh.
        base.DisableGameObject();
    }

    public void RemoveTriangles(int count)
    {
        var listCount = m_ColorList.Length;
        // Hides count quads, starting from the oldest revealed end; if that runs past the end of
        // the array, it clears the rest.
        var maxDec = m_decreaseIndex + 4 * count;
        if (listCount < maxDec)
        {
            for (var i = m_decreaseIndex; i < listCount; i++)
            {
                m_ColorList[i] = m_disableColor;
            }
            Filter.mesh.colors = m_ColorList;
        }
        else
        {
            for (var i = m_decreaseIndex; i < maxDec; i++)
            {
                m_ColorList[i] = m_disableColor;
            }
            m_decreaseIndex = maxDec;
            Filter.mesh.colors = m_ColorList;
        }
    }

    public void DisablePath()
    {
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }

        // Shows the first miss texture in place of the animation.
        Renderer.material.mainTexture = PathSpriteMissArray[0];
    }

    public override void DisableGameObject()
    {
        // Stops the texture animation before the base class disables the object.
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }
        base.DisableGameObject();
    }
}
