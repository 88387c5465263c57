/*
 * Queues incoming shout broadcasts and shows them one at a time in a sliding popup. Awake connects
 * the network component's add-shout callback to AddShoutInfo and subscribes to the hub's show and
 * hide events. AddShoutInfo filters each shout and appends it to m_infoList; when nothing is on
 * screen, SetShoutInfo takes the first entry, fills the labels and starts iWaitShowingTime. That
 * coroutine slides the popup in, holds it, slides it out, and then either shows the next queued
 * entry or hides the object, so the list drains in arrival order. HidePopup cuts this chain at any
 * point, empties the queue and blocks further entries until ShowPopup runs again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Data for one shout as received from the broadcast; Init fills all four fields at once.
/// </summary>
public struct ShoutInfo
{
    public eHeadlineType Headline;
    public eTextColorType TextColor;
    public string UserName;
    public string Text;

    public void Init(eHeadlineType _Headline, eTextColorType _TextColor, string _UserName, string _Text)
    {
        Headline = _Headline;
        TextColor = _TextColor;
        UserName = _UserName;
        Text = _Text;
    }
}

public class ShoutPopup : MonoBehaviour
{
    /// <summary>
    /// Seconds a shout stays fully shown; with MOVE_SPEED for sliding in and out, each shout
    /// occupies 0.5 + 7 + 0.5 = 8 seconds.
    /// </summary>
    private const float WAIT_TIME = 7.0f;
    /// <summary>
    /// Used both as the tween duration and as the coroutine's wait around each tween, so the waits
    /// line up with the slide.
    /// </summary>
    private const float MOVE_SPEED = 0.5f;

    public UISprite HeadlineSprite;
    public UILabel UserNameLabel;
    public UILabel TextLabel;
    public TweenPosition TweenPos;

    /// <summary>
    /// True from SetShoutInfo until the queue runs dry or HidePopup runs; while set, AddShoutInfo
    /// only queues instead of starting a new display.
    /// </summary>
    private bool m_isShowing = false;
    /// <summary>
    /// Set by ShowPopup and cleared by HidePopup; outside the shop scene, shouts are dropped while
    /// it is false.
    /// </summary>
    private bool m_isEnable = false;

    private NetComponent_BroadcastShout m_net = null;
    private UIButton m_togetherButton = null;
    private GameObject m_Obj;

    /// <summary>
    /// Pending shouts, oldest first; SetShoutInfo consumes and removes index 0.
    /// </summary>
    private List<ShoutInfo> m_infoList = new List<ShoutInfo>();

    private Coroutine m_coroutine = null;

    private void Awake()
    {
        m_net = new NetComponent_BroadcastShout();
        m_net.OnAddShoutInfo = new NetComponent_BroadcastShout._OnAddShoutInfo(AddShoutInfo);
        m_net.OnChat = null;

        m_isEnable = false;
        TweenPos.duration = MOVE_SPEED;

        EventHub.Inst.OnShowShoutPopup += new EventHub._OnShowShoutPopup(ShowPopup);
        EventHub.Inst.OnHideShoutPopup += new EventHub._OnHideShoutPopup(HidePopup);

        m_togetherButton = GetComponentInChildren<UIButton>();

        // The popup starts hidden; m_Obj is cached so Update can compare its layer each frame.
        NGUITools.SetActive(gameObject, false);
        m_Obj = gameObject;
    }

    private void Update()
    {
        // While a shout is on screen, the popup is moved to the current top layer whenever that
        // layer changes, so it stays above other UI.
        if (m_isShowing && m_Obj.layer != CustomFunction.GetTopLayer())
        {
            CustomFunction.ChangeTopLayer(m_Obj);
        }
    }

    private void OnDestroy()
    {
        m_net.Dispose();

        // Removes the same handlers that Awake added, so the hub no longer calls into this
        // destroyed object.
        EventHub.Inst.OnShowShoutPopup -= new EventHub._OnShowShoutPopup(ShowPopup);
        EventHub.Inst.OnHideShoutPopup -= new EventHub._OnHideShoutPopup(HidePopup);
    }

    private void SetShoutInfo()
    {
        // The object is activated first so the labels and tween update and the coroutine can start
        // on it.
        NGUITools.SetActive(gameObject, true);
        m_isShowing = true;

        ShoutInfo info = m_infoList[0];

        UserNameLabel.text = info.UserName;

        // The together button is turned off, both collider and visual state, when the shout is the
        // player's own.
        if (PlayerInfo.Inst.NickName == info.UserName)
        {
            m_togetherButton.GetComponent<BoxCollider>().enabled = false;
            m_togetherButton.SetState(UIButtonColor.State.Disabled, true);
        }
        else
        {
            m_togetherButton.GetComponent<BoxCollider>().enabled = true;
            m_togetherButton.SetState(UIButtonColor.State.Normal, true);
        }

        // A headline type not listed here leaves the sprite from the previous shout.
        switch (info.Headline)
        {
            case eHeadlineType.ATTENDANCE:
            {
                HeadlineSprite.spriteName = "shout_instant_07attendance";
                break;
            }
            case eHeadlineType.CHEER:
            {
                HeadlineSprite.spriteName = "shout_instant_04cheer";
                break;
            }
            case eHeadlineType.CONGRATS:
            {
                HeadlineSprite.spriteName = "shout_instant_03congrats";
                break;
            }
            case eHeadlineType.ENCOURAGE:
            {
                HeadlineSprite.spriteName = "shout_instant_06encourage";
                break;
            }
            case eHeadlineType.GENERAL:
            {
                HeadlineSprite.spriteName = "shout_instant_08general";
                break;
            }
            case eHeadlineType.INVITATION:
            {
                HeadlineSprite.spriteName = "shout_instant_02invitation";
                break;
            }
            case eHeadlineType.LOVE:
            {
                HeadlineSprite.spriteName = "shout_instant_09love";
                break;
            }
            case eHeadlineType.PROMOTION:
            {
                HeadlineSprite.spriteName = "shout_instant_01promotion";
                break;
            }
            case eHeadlineType.PROPOSE:
            {
                HeadlineSprite.spriteName = "shout_instant_10propose";
                break;
            }
            case eHeadlineType.SYMPATHY:
            {
                HeadlineSprite.spriteName = "shout_instant_05sympathy";
                break;
            }
        }

        string color = ResourcesFileDefine.Chatting.GetTextColor(info.TextColor);
        // Wraps the text in NGUI color markup: color "FF0000" and text "hi" give "[FF0000]hi[-]",
        // where [-] closes the color.
        TextLabel.text = string.Format("[{0}]{1}[-]", color, info.Text);

        // The entry is removed only after its fields are copied, so the next SetShoutInfo call
        // reads the following entry at index 0.
        m_infoList.RemoveAt(0);
        m_coroutine = StartCoroutine(iWaitShowingTime());
    }

    private IEnumerator iWaitShowingTime()
    {
        TweenPos.PlayForward();

        // 나타나는 동안 기다리고
        yield return new WaitForSeconds(MOVE_SPEED);

        // 보여지는 시간만큼 기다리고
        yield return new WaitForSeconds(WAIT_TIME);

        // 사라지는 동안 대기하고
        TweenPos.PlayReverse();
        yield return new WaitForSeconds(MOVE_SPEED);

        // Chaining back into SetShoutInfo keeps a single coroutine per run of shouts; otherwise
        // the popup hides and the next AddShoutInfo starts a fresh one.
        if (m_infoList.Count > 0)
        {
            SetShoutInfo();
        }
        else
        {
            m_isShowing = false;
            NGUITools.SetActive(gameObject, false);
        }
    }

    private void ShowPopup()
    {
        m_isEnable = true;
    }

    private void HidePopup()
    {
        // Stops the running show cycle so it cannot advance the tween or show another entry after
        // the hide.
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }

        m_infoList.Clear();

        // Snapping the tween and position back to the start also means the next shout slides in
        // from the tween's starting point.
        if (m_isShowing)
        {
            // 중지 후 코루틴을 통해 기다리지 않고 바로 false한다.
            TweenPos.ResetToBeginning();
            TweenPos.transform.localPosition = TweenPos.from;
            m_isShowing = false;
        }

        m_isEnable = false;
        NGUITools.SetActive(gameObject, false);
    }

    //-----------------------------------------
    // 그냥 해당 함수 호출하면 바로 처리해주게
    //-----------------------------------------
    public void AddShoutInfo(ShoutInfo _info)
    {
        // In the shop scene only the player's own shouts are shown, whatever m_isEnable says; in
        // any other scene a shout is accepted only after ShowPopup has enabled the popup.
        if(SceneManager.NowScene == SCENE.SHOP)
        {
            if(_info.UserName != PlayerInfo.Inst.NickName)
            {
                return;
            }
        }
        else if(m_isEnable == false)
        {
            return;
        }

        m_infoList.Add(_info);

        // If a shout is already on screen, the new one waits in the queue and is picked up when
        // the current cycle ends.
        if (m_isShowing == false)
        {
            SetShoutInfo();
        }
    }

    public void Together()
    {
        // Together is refused while the player is anonymous or in a ranking match room.
        if (PlayerInfo.Inst.IsAnonymousMode || PlayerInfo.Inst.InRankingMatchRoom)
        {
            return;
        }
        
        UIManager.Inst.CloseSlideMenu();

        // The scenario runs on its own new GameObject registered with the scene manager, and it
        // searches for the name of the shout currently displayed.
        GameObject goTogether = new GameObject("Together Object");
        SceneManager.Inst.AddObject = goTogether;

        NetScenario_Together netTogether = goTogether.AddComponent<NetScenario_Together>();
        netTogether.FindUser(UserNameLabel.text);
    }
}
