/*
 * Wraps an Animator so that a trigger is set by name only when the controller declares a parameter
 * with that name, resetting the previously set trigger each time. A controller with a Default
 * state and exactly one clip counts as a single animation, and after one accepted play call,
 * further plays are ignored. Stop, Rebind and disabling all clear the remembered trigger. When
 * destroyed after Init, it destroys the bone objects from SetBoneList and tells the CharRnd to
 * drop it.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(Animator))]
public class MeshAnimationController : MonoBehaviour
{
    Animator m_animator;
    CharRnd m_charRndMgr;

    Transform[] m_meshBoneList;
    public void Init(CharRnd charRndMgr)
    {
        m_charRndMgr = charRndMgr;
    }

    public void SetBoneList(NewBoneInfo[] infoList)
    {
        m_meshBoneList = new Transform[infoList.Length];
        for (int i = 0; i < infoList.Length; i++)
        {
            m_meshBoneList[i] = infoList[i].transform;
        }
    }

    List<string> m_params = new List<string>();
    bool m_singleAnimation;
    public bool SingleAnimation
    {
        get { return m_singleAnimation; }
    }

    bool m_singleAnimationPlayed;
    public bool isInitialized
    {
        get { return m_animator != null && m_animator.isInitialized; }
    }

    void Awake()
    {
        m_animator = GetComponent<Animator>();

        // Parameter names are cached once here; Play and Play_Immediately reject any name not in
        // this list.
        var parameters = m_animator.parameters;
        for (int i = 0; i < parameters.Length; i++)
        {
            m_params.Add(parameters[i].name);
        }

        var clips = m_animator.runtimeAnimatorController.animationClips;
        if (m_animator.HasState(0, Animator.StringToHash("Default")) && clips != null && clips.Length == 1)
        {
            m_singleAnimation = true;
        }
    }

    public void Play(string name)
    {
        if (m_singleAnimationPlayed) return;

        // Repeating the last trigger is ignored, so calling Play every frame with the same name
        // does not fire it again.
        if (m_lastTrigger == name) return;
        if (!m_params.Contains(name)) return;

        if (m_lastTrigger != string.Empty)
            m_animator.ResetTrigger(m_lastTrigger);

		if (name != string.Empty)
		{
        	m_animator.SetTrigger(name);
		}

        m_lastTrigger = name;

        if (m_singleAnimation)
        {
            m_singleAnimationPlayed = true;
        }
    }

    public void Play_Immediately(string name)
    {
        if (m_singleAnimationPlayed) return;

        if (!m_params.Contains(name))
        {
            return;
        }

        if (m_lastTrigger != string.Empty)
            m_animator.ResetTrigger(m_lastTrigger);

        if (name != string.Empty)
        {
            // Unlike Play, this jumps straight to a state and does not compare against the last
            // trigger, so the same name can restart it; the name must still match a parameter.
            m_animator.Play(name);
        }

        m_lastTrigger = name;

        if (m_singleAnimation)
        {
            m_singleAnimationPlayed = true;
        }
    }
    

    public void Stop()
    {
        if (m_lastTrigger != string.Empty)
            m_animator.ResetTrigger(m_lastTrigger);


        m_animator.Stop();
        m_lastTrigger = string.Empty;
    }

    public void Rebind()
    {
        if (m_lastTrigger != string.Empty)
            m_animator.ResetTrigger(m_lastTrigger);

        m_animator.Rebind();
        m_lastTrigger = string.Empty;
    }

    string m_lastTrigger = string.Empty;

    void OnDestroy()
    {
        if (m_charRndMgr != null)
        {
            if (m_meshBoneList != null)
            {
                for (int i = 0; i < m_meshBoneList.Length; i++)
                {
                    if (m_meshBoneList[i] != null)
                    {
                        Destroy(m_meshBoneList[i].gameObject);
                    }
                }
            }
            m_charRndMgr.DeleteMeshAniCon(this);
        }
    }

    void OnDisable()
    {
        // Clearing here lets the same trigger be played again after the object is re-enabled.
        m_lastTrigger = string.Empty;
    }
}
