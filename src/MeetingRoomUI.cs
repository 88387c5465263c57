/// <summary>
/// The meeting room's board (on the shared rotation room prefab): the men who came on the left,
/// the women on the right.
/// </summary>
public class MeetingRoomUI : RotationRoomUI
{
    /// <summary> Meeting seats 0 to 2 are the men's, 3 to 5 the women's. </summary>
    private const int FIRST_FEMALE = (int)MeetingGenderType.Female1;

    private int m_MaleCount;
    private int m_FemaleCount;

    protected override void OnAddUser(int _gender, uint _uid)
    {
        if (_gender < FIRST_FEMALE)
            m_MaleCount++;
        else
            m_FemaleCount++;
        base.OnAddUser(_gender, _uid);
    }

    protected override void OnRemoveUser(int _gender)
    {
        if (_gender < FIRST_FEMALE)
            m_MaleCount--;
        else
            m_FemaleCount--;
        base.OnRemoveUser(_gender);
    }

    protected override void SetUserCount()
    {
        m_leftCountLabel.text = string.Format("x {0}", m_MaleCount);
        m_rightCountLabel.text = string.Format("x {0}", m_FemaleCount);
    }
}
