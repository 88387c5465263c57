using System;

/// <summary>
/// One member of the player's fam, as the member list answer sends it: who, online or not, grade,
/// fam points, last connect time and contribution to the running fam event.
/// </summary>
public class FamMemberInfo
{
    public uint UID;
    public GENDER Gender;
    public string NickName;
    public bool IsOnline;
    public FamGrade Grade;
    public int Point;
    public DateTime ConnectTime = new DateTime();
    public uint eventContribution;
}
