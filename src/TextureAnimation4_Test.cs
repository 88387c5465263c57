/*
 * Watches the public Str field. When it changes, it plays that clip on the MeshAnimationController
 * on this object and sends PlayAni to a TextureAnimation4 on a child, which SendMessage reaches
 * even though PlayAni is private.
 */
using UnityEngine;

public class TextureAnimation4_Test : MonoBehaviour {
    TextureAnimation4 m_Script;
    MeshAnimationController m_Mesh;
    public string Str;
    string m_Str = string.Empty;
	
    void Start () {
        m_Mesh = GetComponent<MeshAnimationController>();
        m_Script = GetComponentInChildren<TextureAnimation4>();
	}
	
	void Update () {
	    // A non-empty Str fires on the first Update, because m_Str starts empty.
	    if(Str != m_Str) {
            m_Str = Str;
            if (m_Mesh != null) {
                m_Mesh.Play(m_Str);
            }
            if(m_Script != null) {
                m_Script.SendMessage("PlayAni", m_Str);
            }
        }
	}
}
