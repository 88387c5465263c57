/// <summary>
/// Account the player signed in with; FAIL marks a sign-in that did not succeed.
/// </summary>
public enum LOGIN_TYPE
{
    NONE = 0,
    GUEST,
    GOOGLE,
    FACEBOOK,
    GAMECENTER,
    FAIL,
}
