/*
 * Shows a ring around a note that shrinks until a target time. ShowRing picks the ring sprite for
 * the note kind and starts CheckRingTime. Each frame, CheckRingTime sets the sprite width from the
 * time left until BubbleManager's clock reaches the target. It then leaves the width at its final
 * 135 and hides the ring for Long notes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class InGame_KeyNoteRing : InGame_KeyNoteBase
{
    /// <summary>
    /// Chosen so the final width is 320 × (1 − 0.578125) = 135.
    /// </summary>
    const float c_halfScale = 0.578125f;

    private float m_time;
    private float m_crazyTime;
    private float m_scale;

    public float CurrentTime
    {
        get { return m_time; }
    }

    public float CurrentScale
    {
        // This is 1 at the final size and 320 / 135 ≈ 2.37 at full size.
        get { return Sprite.width / 135f; }
    }


    protected override void Awake()
    {
        base.Awake();
        Sprite.width = 320;
    }

    public void ShowRing(float time)
    {
        switch (KeyNote.KeyNoteKind)
        {
            case eKeyNoteKind.Single:
                Sprite.spriteName = BubbleManager.Inst.GetBubbleDefine.SingleRingSpriteName;
                break;
            case eKeyNoteKind.Long:
                Sprite.spriteName = BubbleManager.Inst.GetBubbleDefine.DragRingSpriteName;
                break;
            case eKeyNoteKind.Chain:
                Sprite.spriteName = BubbleManager.Inst.GetBubbleDefine.ChainRingSpriteName;
                break;
        }

        m_crazyTime = time;
        EnableGameObject();
        StartCoroutine(CheckRingTime());
    }

    IEnumerator CheckRingTime()
    {
        // Scale is measured against a time 0.04 s before the target. With 0.7 s left the scale is
        // 1 (width 320); with 0 left it is 0.421875 (width 135); with more than 0.7 s left the
        // ring is wider than 320.
        float crazyTimePre2Frame = m_crazyTime - 0.04f;
        m_time = crazyTimePre2Frame - BubbleManager.Inst.CurrentTime;
        m_scale = 1f - c_halfScale * (0.7f - m_time) / 0.7f;
        Sprite.width = (int)(320f * m_scale);
        while (BubbleManager.Inst.CurrentTime < m_crazyTime)
        {
            yield return null;
            m_time = crazyTimePre2Frame - BubbleManager.Inst.CurrentTime;
            m_scale = 1f - c_halfScale * (0.7f - m_time) / 0.7f;
            Sprite.width = (int)(320f * m_scale);

            if (Sprite.width < 135)
                Sprite.width = 135;
        }
        Sprite.width = 135;
        UpdatePathObject();
    }


    public void UpdatePathObject()
    {
        if (KeyNote.KeyNoteKind == eKeyNoteKind.Long)
        {
            DisableGameObject();
        }
    }

    public override void DisableGameObject()
    {
        // Skips the base call when the object is already inactive.
        if (!gameObject.activeSelf)
            return;

        base.DisableGameObject();
    }
}
