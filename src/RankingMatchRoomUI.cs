/// <summary>
/// The ranking match room's board (on the shared rotation room prefab): the players matched so far
/// out of the room's six, with the room's time counted down by the time watch.
/// </summary>
public class RankingMatchRoomUI : RotationRoomUI
{
    private const int ROOM_SIZE = 6;

    private int m_Count;

    protected override void Awake()
    {
        base.Awake();
        m_timeWatchUI.RunTimeWatch();
    }

    /// <summary>
    /// Besides the full room's start, the master starts once the room's time is over, with at least
    /// two players all ready.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (m_sendStart || m_startButton == null || SceneManager.Inst.Loading || !m_timeWatchUI.IsTimeOver)
            return;
        if (Waitingroom_State.Inst.IsMaster && Waitingroom_State.Inst.UserCount >= 2 && Waitingroom_State.Inst.AllReady)
        {
            m_sendStart = true;
            m_startButton.OnStartButton();
        }
    }

    protected override void OnAddUser(int _gender, uint _uid)
    {
        m_Count++;
        base.OnAddUser(_gender, _uid);
    }

    protected override void OnRemoveUser(int _gender)
    {
        m_Count--;
        base.OnRemoveUser(_gender);
    }

    protected override void SetUserCount()
    {
        m_leftCountLabel.text = string.Empty;
        m_rightCountLabel.text = string.Format("{0} / {1}", m_Count, ROOM_SIZE);
    }
}
