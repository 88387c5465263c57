using UnityEngine;
using System;

/// <summary>
/// One guestbook or couple-talk entry. TalkUID is 64-bit, matching LastGuestBookUID and
/// LastCoupleTalkUID.
/// </summary>
public class TalkInfo
{
    public TALK_TYPE Type;
    public UInt64 TalkUID;
    public uint GuestBook_User_UID;
    public uint Writer_UID;
    public string Writer_Name;
    public string Day;
    public string Talk;
    public enum TalkViewType { FROM_MAIN = 1 }  // the view an entry is shown on: 1 the character screen, 0 the guestbook
}
