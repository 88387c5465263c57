/*
 * Animates an arrow made of three LineRenderers laid along the object's local z axis: a fixed tail
 * of length Tail, a body that grows, and a head of length Head that rides on the body's end. Input
 * positions and rotates the object, then lays all three segments out with a zero-length body.
 * Update extends the body by m_Length times a timer that runs from 0 to 1, and moves the head
 * along with it. Setting only stores the offset that Input adds to both points.
 */
using UnityEngine;

public class ArrowLineRenderer : MonoBehaviour
{
    Vector3 m_DrawPos = Vector3.zero;
    float m_Length;
    float m_time;
    bool m_isDrawing;
    Transform m_TR;

    Vector3 m_MovePos;

    public LineRenderer m_Tail;
    public LineRenderer m_Body;
    public LineRenderer m_Head;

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

    float Tail = 0.1f;
    float Head = 0.21f;

    Vector3 TempPos = Vector3.zero;

    void Awake()
    {
        m_TR = transform;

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

        m_time += Time.deltaTime * m_Speed;

        if (m_time > 1.0f)
        {
            m_time = 1.0f;
            m_isDrawing = false;
        }

        // TempPos is reused, so its z is rewritten every frame: body end = grown length plus the
        // tail end.
        TempPos.z = m_Length * m_time + Tail;
        m_Body.SetPosition(1, TempPos);
        m_Head.SetPosition(0, TempPos);
        // The head starts where the body ends and extends Head further.
        TempPos.z += Head;
        m_Head.SetPosition(1, TempPos);
    }

    public void Setting(Color _color, Vector3 _moveVector)
    {
        m_MovePos = _moveVector;
    }

    public void Input(Vector3 Start, Vector3 End)
    {
        Start += m_MovePos;
        End += m_MovePos;

        m_time = 0;
        // Head and tail lengths are removed so that the head tip reaches End. For a distance of 2,
        // the body is 2 - 0.21 - 0.1 = 1.69, and at m_time 1 the tip is at 1.69 + 0.1 + 0.21 = 2.
        m_Length = DistanceToPoint(Start, End) - Head - Tail;
        m_isDrawing = true;

        m_TR.position = Start;
        float angle = GetAngle(Start, End);

        m_TR.localRotation = Quaternion.Euler(0, angle, 0);

        // Tail
        TempPos.z = 0;
        m_Tail.SetPosition(0, TempPos);
        // TempPos is shared state; its z is reset before the first point is set here.
        TempPos.z = Tail;
        m_Tail.SetPosition(1, TempPos);

        // Body
        m_Body.SetPosition(0, TempPos);
        m_Body.SetPosition(1, TempPos);

        // Head
        m_Head.SetPosition(0, TempPos);
        TempPos.z += Head;
        m_Head.SetPosition(1, new Vector3(0, 0, TempPos.z));
    }

    float GetAngle(Vector3 vStart, Vector3 vEnd)
    {
        Vector3 v = vEnd - vStart;

        return Mathf.Atan2(v.x, v.z) * Mathf.Rad2Deg;
    }

    float DistanceToPoint(Vector3 a, Vector3 b)
    {
        return Mathf.Sqrt(Mathf.Pow(a.x - b.x, 2) + Mathf.Pow(a.z - b.z, 2));
    }
}
