/*
 * Rolls a column of title badges downward for m_Timer seconds, wrapping each one to the top and
 * redrawing its title, then settles on the chosen title. Play stores the title and starts the roll
 * one second later. Update moves the sprites until the timer runs out, then Stop keeps only the
 * first badge with the real title and calls the manager's StartGame after two seconds.
 */
using UnityEngine;

public class SpinTitle : MonoBehaviour
{
    public Transform[] Sprite;
    public float Speed = -160f;
    public float Height = 160f;
    public float m_Timer = 3f;

    SetTitlePrint_Spin[] m_Print;
    int m_Count;
    float m_MaxHeight;
    bool m_Play = false;
    TitleInfo m_Title;

    public Ingame_TitleModeManager m_Manager;

    void Start()
    {
        // Height is set to 150 here, whatever value the inspector holds.
        Height = 150;
        m_MaxHeight = 0;
        m_Count = Sprite.Length;

        bool _isGood = true;
        m_Print = new SetTitlePrint_Spin[Sprite.Length];
        for (int i = 0; i < m_Count; i++)
        {
            // Badges are stacked Height apart, at 0, 150, 300 and so on, and m_MaxHeight ends as
            // the full column height.
            Sprite[i].localPosition = new Vector3(0, m_MaxHeight, 0);
            m_Print[i] = Sprite[i].GetComponent<SetTitlePrint_Spin>();
            m_Print[i].IsLarge = true;
            m_Print[i].SetRandom(_isGood);
            // Neighbouring badges alternate between good and bad titles.
            _isGood = !_isGood;
            m_MaxHeight += Height;
        }

    }

    void Update()
    {
        if (m_Play == false) return;

        // Speed is negative, so the column moves down by 160 units per second.
        MoveSprite(Time.deltaTime * Speed);
        m_Timer -= Time.deltaTime;
        if (m_Timer < 0f)
        {
            Stop();
        }
    }

    public void Play(TitleInfo m_Info)
    {
        m_Title = m_Info;

        Invoke("SpinPlay", 1f);
    }

    void SpinPlay()
    {
        m_Play = true;
        SoundManager.Inst.PlaySE(eSoundEffect.SE_Title_Select1);
    }

    public void Stop()
    {
        m_Play = false;
        SoundManager.Inst.PlaySE(eSoundEffect.SE_Title_Select2);
        Sprite[0].localPosition = new Vector3(0, 0, 0);
        // Only badge 0 survives and shows the real title. The others are destroyed, so Stop can't
        // be followed by another spin.
        m_Print[0].SetTitle(m_Title);
        for (int i = 1; i < m_Count; i++)
        {
            Destroy(Sprite[i].gameObject);
        }

        // The 2-second pause leaves the final title on screen before play starts.
        Invoke("StartGame", 2f);
    }

    void MoveSprite(float _height)
    {
        Vector3 _vec = new Vector3(0, _height, 0);
        for (int i = 0; i < m_Count; i++)
        {
            Sprite[i].localPosition += _vec;
            // With 4 badges the column is 600 tall. A badge that drops below -150 is moved up by
            // 600 to the top and gets a new random title.
            if (Sprite[i].localPosition.y < -Height)
            {
                Sprite[i].localPosition += new Vector3(0, m_MaxHeight, 0);
                m_Print[i].Change();
            }
        }
    }

    void StartGame()
    {
        m_Manager.StartGame();
    }
}
