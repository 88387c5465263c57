/// <summary>
/// Role of a character on a two-seat ride. The mixed-case names are other spellings of the same
/// roles.
/// </summary>
public enum DualRideAniType
{
    SOLO,
    MASTER,
    SLAVE,
    MASTER_KID,
    SLAVE_KID,

    Master = MASTER,
    Slave = SLAVE,
    Master_Kid = MASTER_KID,
    Slave_Kid = SLAVE_KID,
}
