/// <summary>
/// The ranking match room's board (on the shared rotation room prefab): the players matched so far
/// out of the room's six, with the room's time shown by the time watch.
/// </summary>
public class RankingMatchRoomUI : RotationRoomUI
{
    private const int ROOM_SIZE = 6;

    private int m_Count;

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
