/*
 * Shows a bad-connection warning and reports the local player's signal level. Start hides the
 * sprite and subscribes Ping to EventHub.OnPing, and OnDestroy unsubscribes. While the warning is
 * shown, Update moves the object to the current top layer every frame.
 */
using UnityEngine;

public class PingRendering : MonoBehaviour {
    public UISprite		PingSprite;
    public TweenAlpha	m_Tween;

//===============================================================
    private bool m_isCheck = false;

    private GameObject m_Obj;

    /// <summary>
    /// Last reported level, 3 at start; SendPing resends it in the waiting room.
    /// </summary>
    private int m_strength = 3;


//=================================================================
    private void Start()
    {
        PingSprite.enabled = false;
        EventHub.Inst.OnPing += Ping;
        m_Obj = this.gameObject;
    }

    private void OnDestroy()
    {
        EventHub.Inst.OnPing -= Ping;
    }

    private void Update()
    {
        if (m_isCheck)
        {
            CustomFunction.ChangeTopLayer(m_Obj);
        }
    }

//==============================================================
    public void SendPing()
    {
        if (SceneManager.NowScene == SCENE.WAITINGROOM)
        {
            EventHub.SendNetStrength(PlayerInfo.Inst.SlotNumber, m_strength);
        }
    }

    public void Ping(float _ping)
    {


        // A ping below 0.5 maps to 3, below 0.75 to 2, and anything else to 1; for example, 0.6
        // gives 2. A change is stored only when EventHub.AddedNetStrength allows the send, so a
        // refused change is tried again on the next ping.
        if (_ping < 0.5f)
        {
            if (m_strength != 3 && SceneManager.NowScene == SCENE.WAITINGROOM)
            {
                if (EventHub.AddedNetStrength())
                {
                    m_strength = 3;
                    EventHub.SendNetStrength(PlayerInfo.Inst.SlotNumber, m_strength);
                }            
            }            
        }
        else if (_ping < 0.75f)
        {
            if (m_strength != 2 && SceneManager.NowScene == SCENE.WAITINGROOM)
            {
                if (EventHub.AddedNetStrength())
                {
                    m_strength = 2;
                    EventHub.SendNetStrength(PlayerInfo.Inst.SlotNumber, m_strength);
                }
            }
        }
        else
        {
            if (m_strength != 1 && SceneManager.NowScene == SCENE.WAITINGROOM)
            {
                if (EventHub.AddedNetStrength())
                {
                    m_strength = 1;
                    EventHub.SendNetStrength(PlayerInfo.Inst.SlotNumber, m_strength);
                }
            }

        }

        // The warning appears above 0.75 and hides at 0.75 or below, so exactly 0.75 reports level
        // 1 without a warning.
        if (_ping > 0.75f && !m_isCheck)
        {
            m_isCheck = true;
            PingSprite.spriteName = "login_ping_bad";
            PingSprite.enabled = true;
            m_Tween.ResetToBeginning();
            m_Tween.enabled = true;
            m_Tween.PlayForward();
        }
        else if (_ping <= 0.75f && m_isCheck)
        {
            m_isCheck = false;
            m_Tween.enabled = false;
            PingSprite.enabled = false;
        }
    }
}
