using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the classic judgements: under each of the four keynote places the beat judgement of its
/// slot (EventHub.BeatJudge; slot 4 to 7 of a double mission use the places of 0 to 3), and the
/// mission judgement (EventHub.MissionJudge) through its JudgeEffect_Classic. Modes that show the
/// mission judgement their own way skip it (SkipMissionJudge).
/// </summary>
public class JudgeRnd_Classic : MonoBehaviour
{
    const int PLACE_COUNT = 4;
    // A judgement marked to hide makes room for the second half of a double mission.
    const float HIDE_DELAY = 0.3f;

    public JudgeEffect_Classic m_MissionJudge;

    UISprite[] m_BeatJudge = new UISprite[PLACE_COUNT];
    bool m_isSkipMissionJudge = false;

    void Awake()
    {
        for (int i = 0; i < PLACE_COUNT; i++)
        {
            Transform place = transform.Find("Beat" + i);
            m_BeatJudge[i] = place != null ? place.GetComponent<UISprite>() : null;
        }
        HideBeatJudge();

        EventHub.Inst.OnBeatJudge += BeatJudge;
        EventHub.Inst.OnBeatJudgeHide += HideBeatJudge;
        EventHub.Inst.OnMissionJudge += MissionJudge;
        EventHub.Inst.OnEndMission += HideBeatJudge;
        EventHub.Inst.OnSkipMission += SkipMission;
    }

    void OnDestroy()
    {
        if (EventHub.Inst == null)
        {
            return;
        }
        EventHub.Inst.OnBeatJudge -= BeatJudge;
        EventHub.Inst.OnBeatJudgeHide -= HideBeatJudge;
        EventHub.Inst.OnMissionJudge -= MissionJudge;
        EventHub.Inst.OnEndMission -= HideBeatJudge;
        EventHub.Inst.OnSkipMission -= SkipMission;
    }

    public void SkipMissionJudge(bool _skip = true)
    {
        m_isSkipMissionJudge = _skip;
    }

    void BeatJudge(int _slot, SPACE_JUDGE _judge, bool _isHide)
    {
        UISprite sprite = m_BeatJudge[_slot % PLACE_COUNT];
        if (sprite == null)
        {
            return;
        }
        sprite.spriteName = "beat_" + _judge.ToString().ToLower();
        sprite.alpha = 1f;
        if (_isHide)
        {
            StartCoroutine(HideLater(sprite));
        }
    }

    IEnumerator HideLater(UISprite _sprite)
    {
        yield return Yielders.GetSecond(HIDE_DELAY);
        _sprite.alpha = 0f;
    }

    void MissionJudge(MISSION_JUDGE _judge)
    {
        if (m_isSkipMissionJudge || m_MissionJudge == null)
        {
            return;
        }
        m_MissionJudge.SetEffectSprite(_judge);
    }

    void SkipMission(bool _skipStart)
    {
        if (_skipStart)
        {
            HideBeatJudge();
            if (m_MissionJudge != null)
            {
                m_MissionJudge.Hide();
            }
        }
    }

    void HideBeatJudge()
    {
        StopAllCoroutines();
        for (int i = 0; i < PLACE_COUNT; i++)
        {
            if (m_BeatJudge[i] != null)
            {
                m_BeatJudge[i].alpha = 0f;
            }
        }
    }
}
