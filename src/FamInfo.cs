/*
 * Plain data holder for one fam: scalar fields for its profile plus two lists, members and waiting
 * users, which are changed through add and remove helpers keyed by UID.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FamInfo
{
    public uint FamUID = 0;
    public string FamName;
    public int Level = 0;
    public int NowFamPoint = 0;
    public string FamMasterName;
    public GENDER FamMasterGender;
    public uint MasterUID = 0;
    public DateTime OrganizationDay = new DateTime();
    public string Introduction;
    public string Notice;
    public int NowMemberCount = 0;
    public int MaxMemberCount = 0;
    public DateTime BoosterDay = new DateTime();
    public int FamCash = 0;
    public int FamBeat = 0;
    public int BackgroundID = 0;
    public int SkinID = 0;

    public List<FamMemberInfo> MemberList = new List<FamMemberInfo>();
    public List<WaitingUserInfo> WaitingUser = new List<WaitingUserInfo>();

    public void AddMember(FamMemberInfo _info)
    {
        MemberList.Add(_info);
    }

    public void RemoveMember(uint _uid)
    {
        // Removes only the first entry with a matching UID and does nothing when none matches.
        // AddMember does not check for duplicates.
        for (int i = 0; i < MemberList.Count; i++)
        {
            if (MemberList[i].UID == _uid)
            {
                MemberList.Remove(MemberList[i]);
                break;
            }
        }
    }

    public void AddWaitingUser(WaitingUserInfo _info)
    {
        WaitingUser.Add( _info);
    }

    public void RemoveWaitingUser(uint _uid)
    {
        // Uses the same first-match removal as RemoveMember.
        for (int i = 0; i < WaitingUser.Count; i++)
        {
            if (WaitingUser[i].UID == _uid)
            {
                WaitingUser.Remove(WaitingUser[i]);
                break;
            }
        }
    }

    public void SetOrganizationDay(string _time)
    {
        OrganizationDay = TimeManager.ConvertDateTime(_time);
    }

    public void SetBoosterDay(string _time)
    {
        // Unlike SetOrganizationDay, if ConvertDateTime throws on the string, this falls back to
        // the current time instead of passing the exception on.
        try { BoosterDay = TimeManager.ConvertDateTime(_time); }
        catch { BoosterDay = TimeManager.GetDateTime(); }
        
    }
}
