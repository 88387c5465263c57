/// <summary>
/// Texts of the login scene. The number is the ID of the row in DataTable/LoginText that holds
/// the text (LoginText.GetText), so a value must not change once the table has it. Login_Str02 and
/// Login_Str04 are rows 2 and 4.
/// </summary>
public enum LoginTextEnum
{
    Login_Str02 = 2,
    Login_Str04 = 4,
    Exit = 5,
    Network_Slowness = 6,
    Now_ServerCheck = 7,
    Version_Error = 8,
    MarKet_Genius = 9,
    MasterServer_Process = 10,
    UserinfoUpdate_Failure = 11,
}
