/*
 * Level-up banner. LevelUP shows the level as one or two digit sprites and starts the Animation
 * coroutine. The coroutine pops the banner in, plays the level-up sound and holds it, then fades
 * it and drifts it upward before closing through UIManager. m_Wait is true from LevelUP until the
 * animation ends, so other code can wait for it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LevelUp_Popup : MonoBehaviour
{
    public UISprite m_Units;
    public UISprite m_Tenth;
    public UIPanel m_Panel;
    private TweenRotation m_TweenRot;
    private Transform m_TR;

    public bool m_Wait;	//연출이 끝날때까지 대기할 수 있도록 하는 장치

    #region monobehaviour
    void Awake()
    {
        m_TweenRot = transform.FindChild("SlotBG").GetComponent<TweenRotation>();
        m_TR = transform;
    }
    #endregion

    #region function
    public void LevelUP(int _level)
    {
        m_Wait = true;	//연출이 끝나기 전까지 외부 간섭 차단
        m_Panel.alpha = 1;
        // Two digits: for level 23 the units sprite shows 3 at x=37 and the tens sprite shows 2 at
        // x=-37. For level 100 or more, _level / 10 is above 9.
        if (_level >= 10)
        {
            m_Units.transform.localPosition = new Vector3(37, -40, 0);
            m_Tenth.transform.localPosition = new Vector3(-37, -40, 0);
            m_Units.alpha = 1;
            m_Tenth.alpha = 1;
            m_Units.spriteName = ResourcesFileDefine.Ingame_Result.GetLevelNumString(_level % 10);
            m_Tenth.spriteName = ResourcesFileDefine.Ingame_Result.GetLevelNumString(_level / 10);
        }
        else
        {
            // One digit: the tens sprite is hidden and the units sprite is centred.
            m_Tenth.alpha = 0;
            m_Units.alpha = 1;
            m_Units.transform.localPosition = new Vector3(0, -40, 0);
            m_Units.spriteName = ResourcesFileDefine.Ingame_Result.GetLevelNumString(_level);
        }
        StartCoroutine(Animation());
    }

    IEnumerator Animation()
    {
        float time = 0;
        m_TweenRot.PlayForward();

        // There are about 13 steps of 0.01 s each. Scale grows by 0.07 per step while time is
        // under 0.1, then shrinks by 0.08 per step.
        while (time < 0.125f)
        {
            if (m_Panel.alpha < 1.0f)
            {
                m_Panel.alpha += 0.1f;
            }

            if (time < 0.1f)
            {
                m_TR.localScale += new Vector3(0.07f, 0.07f, 0.07f);
            }
            else
            {
                m_TR.localScale -= new Vector3(0.08f, 0.08f, 0.08f);
            }
            time += 0.01f;
            yield return new WaitForSeconds(0.01f);
        }

        SoundManager.Inst.PlaySE(eSoundEffect.SE_LevelUp);
        // The grow and shrink steps do not cancel out (roughly +0.7 against -0.24), so the exact
        // scale is forced back to one.
        m_TR.localScale = Vector3.one;
        yield return new WaitForSeconds(2.5f);

        time = 0;
        // Fade-out runs about 50 steps. Alpha drops 0.03 per step, reaching zero after about 34,
        // while the banner rises one unit per step. Close then sets alpha to zero anyway.
        while (time < 0.5f)
        {
            m_Panel.alpha -= 0.03f;
            m_TR.localPosition += new Vector3(0, 1, 0);
            yield return new WaitForSeconds(0.01f);
            time += 0.01f;
        }
        // Stops the rotation tween that PlayForward started.
        m_TweenRot.enabled = false;
        

        m_Wait = false;

        Close();
    }

    private void Close()
    {
        m_Panel.alpha = 0;
        m_Wait = false;
        UIManager.Inst.PopupClose(UITYPE.POPUP_LEVELUP);
    }
    #endregion
}
