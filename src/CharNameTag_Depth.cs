/*
 * Each frame sets this panel's depth to minus 100 times the parent's world z; a z of 1.5 gives a
 * depth of -150.
 */
using UnityEngine;

public class CharNameTag_Depth : MonoBehaviour
{
    Transform m_TR;
    UIPanel m_Panel;

    void Awake() 
    {
        m_Panel = gameObject.GetComponent<UIPanel>();
        m_TR    = transform.parent;
    }
       
    void Update() 
    {
        m_Panel.depth = -((int)(m_TR.position.z * 100));
    }
}
