/*
 * Shows the given sprite on both front and back layers at native pixel size, and stores the judge
 * type before starting the inherited effect.
 */
using UnityEngine;

public class JudgeEffect_Bubble_TS : JudgeEffect_Bubble
{
    public void SetSprite(string spriteName)
    {
        m_Front.spriteName = spriteName;
        m_Back.spriteName = spriteName;

        m_Front.MakePixelPerfect();
        m_Back.MakePixelPerfect();

    }

    public override void SetEffectSprite(eBubbleMissionJudge _type)
    {
        m_Type = _type;
        StartEffect();
    }
}
