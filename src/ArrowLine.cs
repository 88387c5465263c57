/*
 * Builds and animates a flat arrow mesh that grows from the object's origin along its local +z
 * axis. Input moves the object to the start point, turns it about y to face the end point and
 * resets the timer. Each Update then advances the timer by deltaTime times m_Speed, clamps it at
 * 1, rebuilds seven vertices for a shaft and a triangular head at the current length, and uploads
 * them through Draw. Setting must run before Input for its offset to apply, and it also sets the
 * material color.
 */
using UnityEngine;

public class ArrowLine : MonoBehaviour
{
    Mesh mesh;
    Material mat;
    Vector3[] temp;
    Vector3 m_DrawPos = Vector3.zero;
    float m_Length;
    float m_time;
    bool m_isDrawing;
    Transform m_TR;

    Vector3 m_MovePos;

    public float Height;

    public bool IsDrawing
    {
        get
        {
            return m_isDrawing;
        }
    }

    public float m_Speed = 1.0f;
    public float Size = 0.1f;
    public float ArrowSize = 0.25f;

    void Awake()
    {
        m_TR = transform;

        MeshRenderer renderer = gameObject.GetComponent<MeshRenderer>();

        mat = renderer.material;

        mesh = GetComponent<MeshFilter>().mesh;
        mesh.Clear();
        // Seven vertices: 0 to 3 are the shaft quad and 4 to 6 are the arrowhead triangle.
        temp = new Vector3[7];

        m_DrawPos = Vector3.zero;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (m_isDrawing == false)
            return;

        // With m_Speed 2 at 60 fps, m_time grows by about 0.033 per frame, so the arrow reaches
        // full length in about half a second.
        m_time += Time.deltaTime * m_Speed;

        // The last frame clamps m_time to exactly 1, still draws the full-length arrow below, and
        // then stops later updates.
        if (m_time > 1.0f)
        {
            m_time = 1.0f;
            m_isDrawing = false;
        }

        m_DrawPos.x = 0;
        m_DrawPos.y = Height;
        // The shaft end moves along local z from 0 up to m_Length.
        m_DrawPos.z = m_Length * m_time;

        // 생성
        temp[0].x = -Size;
        temp[0].y = Height;
        temp[0].z = 0;
        temp[1].x = Size;
        temp[1].y = Height;
        temp[1].z = 0;
        temp[2].x = m_DrawPos.x + Size;
        temp[2].y = Height;
        temp[2].z = m_DrawPos.z;
        temp[3].x = m_DrawPos.x - Size;
        temp[3].y = Height;
        temp[3].z = m_DrawPos.z;
        temp[4].x = m_DrawPos.x - ArrowSize;
        temp[4].y = Height;
        temp[4].z = m_DrawPos.z;
        temp[5].x = m_DrawPos.x + ArrowSize;
        temp[5].y = Height;
        temp[5].z = m_DrawPos.z;
        temp[6].x = m_DrawPos.x;
        temp[6].y = Height;
        temp[6].z = m_DrawPos.z + ArrowSize;

        Draw();
    }

    public void Setting(Color _color, Vector3 _moveVector)
    {
        m_MovePos = _moveVector;
        mat.color = _color;
    }

    public void Input(Vector3 Start, Vector3 End)
    {
        Start += m_MovePos;
        End += m_MovePos;

        m_time = 0;
        // The distance is measured in the xz plane only. ArrowSize is subtracted because the head
        // tip sits ArrowSize beyond the shaft end, so the tip lands on End. For a distance of 5
        // and ArrowSize 0.25, the shaft is 4.75 long and the tip is at 5.
        m_Length = DistanceToPoint(Start, End) - ArrowSize;
        m_isDrawing = true;

        m_TR.position = Start;
        float angle = GetAngle(Start, End);

        m_TR.localRotation = Quaternion.Euler(0, angle, 0);
    }

    float GetAngle(Vector3 vStart, Vector3 vEnd)
    {
        Vector3 v = vEnd - vStart;

        // Atan2(x, z) gives the yaw from +z toward +x, which matches a rotation about y; for v =
        // (1, 0, 0) the result is 90.
        return Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg;
    }

    float DistanceToPoint(Vector3 a, Vector3 b)
    {
        return Mathf.Sqrt(Mathf.Pow(a.x - b.x, 2) + Mathf.Pow(a.z - b.z, 2));
    }

    void Draw()
    {
        mesh.vertices = temp;
        // Each shaft triangle and the head triangle appear in both windings, so the arrow is
        // visible from above and from below.
        mesh.triangles = new int[] { 0, 1, 2, 2, 3, 0, 2, 1, 0, 0, 3, 2, 4, 5, 6, 6, 5, 4 };
    }
}
