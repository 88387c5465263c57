/*
 * Cycles a UISprite through m_SpriteName, holding each name for its own time in m_Frame, and wraps
 * from the last name back to the first.
 */
using UnityEngine;

public class SpriteAni : MonoBehaviour
{
    public UISprite m_Sprite;

    public string[] m_SpriteName;

    /// <summary>
    /// 30프레임으로 나눠짐
    /// </summary>
    public float[] m_Frame;


    private int m_Index;
    private int m_MaxIndex;
    private float m_Temp;

    private void Awake()
    {
        if (m_SpriteName.Length != m_Frame.Length)
        {
        }

        for (int i = 0; i < m_Frame.Length; i++)
        {
            // Converts each entry in place from 30-per-second frame counts to seconds, so 15
            // becomes 0.5. Update compares elapsed time against these values, so it relies on
            // Awake having run first.
            m_Frame[i] = m_Frame[i] / 30;
        }

        m_Index = 0;
        m_MaxIndex = m_SpriteName.Length - 1;
    }

    private void Update()
    {
        m_Temp += Time.deltaTime;

        // The time of the sprite at m_Index decides when to advance. With m_Frame {0.5, 1} the
        // first name stays 0.5 s, then index 1 is shown for 1 s, then it wraps to 0.
        if(m_Temp > m_Frame[m_Index])
        {
            m_Index++;
            m_Temp = 0;

            if(m_Index > m_MaxIndex)
            {
                m_Index = 0;
            }
            m_Sprite.spriteName = m_SpriteName[m_Index];
        }
    }

}
