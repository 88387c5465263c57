using UnityEngine;
using System.Collections;

/// <summary>
/// Bubble manager of the bomb modes: a team game whose board is the bomb board. It asks the
/// server for the bomb's start, plays the intro before the song, hands the bomb on at every
/// mission, and names the winner from the bomb board.
/// </summary>
public class BubbleManager_Bomb : BubbleManager_TS
{
    const float INTRO_TIME = 2f;

    BombManager m_BombManager = null;

    public override void ReadyBubbleMode(object[] objs)
    {
        base.ReadyBubbleMode(objs);

        m_BombManager = UIManager.Inst.UIObj(UITYPE.BOMB_UI).GetComponent<BombManager>();
        m_CharManager.SetBombManager(m_BombManager);
        m_NetScenario.ReqBomb_Init(m_GameMode);
    }

    /// <summary>
    /// The bomb modes start with the intro; the song starts when it ends.
    /// </summary>
    protected override void PreRunningMethod()
    {
        StartCoroutine(Co_Intro());
    }

    IEnumerator Co_Intro()
    {
        m_BombManager.StartIntro();
        float targetTime = Time.realtimeSinceStartup + INTRO_TIME;
        while (Time.realtimeSinceStartup < targetTime)
        {
            yield return Yielders.EndOfFrame;
        }
        EndIntro();
        m_CameraCtrl.StartCamera();
        StartCoroutine(iStartBubbleMode());
    }

    protected override void EndIntro()
    {
        m_BombManager.EndIntro();
    }

    protected override void StartMission(uint mission)
    {
        base.StartMission(mission);
        m_BombManager.PlayNext();
    }

    protected override TEAM GetWinner()
    {
        return m_BombManager.GetWinner();
    }
}
