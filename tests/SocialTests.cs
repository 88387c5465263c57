using System.Linq;
using GameServer;
using Xunit;

// Issue 15's jobs, run by two players against the server stand-in: each thing one does is read off the other's screen.
public class SocialTests
{
    [Fact]
    public void AWhisperReachesTheNamedPlayerWithListedWordsMaskedAndGuestsMayNotChatInTheLobby()
    {
        using (var session = new PlayerSession())
        {
            var alice = session.LoginNewCharacter("Alice1");
            var bob = session.LoginNewCharacter("Bob1");
            alice.Send("click ChatButton");
            alice.Send("type FULLCHAT_WINDOW/m_Input hello all");
            alice.Send("click FULLCHAT_WINDOW/m_SendButton");
            Assert.Contains("Guests cannot chat in the lobby.", alice.WaitForScreen("Guests cannot chat", 10));
            alice.Send("click WhisperTab");
            alice.Send("type FULLCHAT_WINDOW/m_TargetInput Bob1");
            alice.Send("type FULLCHAT_WINDOW/m_Input you idiot");
            alice.Send("click FULLCHAT_WINDOW/m_SendButton");
            Assert.Contains("you *****", bob.WaitForScreen("you *****", 10));
            alice.Quit();
            bob.Quit();
        }
    }

    [Fact]
    public void AskingAndAskingBackMakesFriends()
    {
        using (var session = new PlayerSession())
        {
            var alice = session.LoginNewCharacter("Alice2");
            var bob = session.LoginNewCharacter("Bob2");
            AddFriend(alice, "Bob2");
            // Reopened, the asker's list (read again from the server) still holds the player asked.
            alice.Send("wait 2\nclick FRIEND_WINDOW/m_CloseButton\nwait 1\nclick FriendButton");
            Assert.Contains("m_FriendLabel: Bob2", alice.WaitForScreen("m_FriendLabel: Bob2", 10));
            bob.Send("click FriendButton");
            Assert.Contains("m_RequestLabel: Alice2", bob.WaitForScreen("m_RequestLabel: Alice2", 10));
            AddFriend(bob, "Alice2");
            // Friends both online are shown so (the messenger's login notices).
            Assert.Contains("m_FriendLabel: Alice2 (online)", bob.WaitForScreen("m_FriendLabel: Alice2 (online)", 10));
            string known = alice.WaitForScreen("m_FriendLabel: Bob2 (online)", 10);
            Assert.Contains("m_FriendLabel: Bob2 (online)", known);
            // Reopening the window tells no login of a friend already online; a real login of his does.
            alice.Send("wait 1\nclick FRIEND_WINDOW/m_CloseButton\nwait 1\nclick FriendButton\nwait 2");
            string reopened = alice.WaitForScreen("m_FriendLabel: Bob2 (online)", 10);
            Assert.Equal(known.Split("logged in.").Length, reopened.Split("logged in.").Length);
            bob = session.LogInAgain(bob);
            Assert.Contains("logged in.", alice.WaitForScreen("logged in.", 60));
            alice.Quit();
            bob.Quit();
        }
    }

    static void AddFriend(PlayerSession.Player player, string name)
    {
        player.Send("click FriendButton");
        player.Send("click m_AddFriendButton");
        player.Send("type POPUP_ADDFRIEND/NameInput " + name);
        player.Send("click POPUP_ADDFRIEND/ConfirmButton");
    }

    [Fact]
    public void ALetterSentArrivesInTheOthersMailBox()
    {
        using (var session = new PlayerSession())
        {
            var alice = session.LoginNewCharacter("Alice3");
            var bob = session.LoginNewCharacter("Bob3");
            alice.Send("click MailButton");
            alice.Send("click MAIL_SYSTEM/WriteButton");
            alice.Send("type MAIL_POPUP/m_WritePage/UserNameInput Bob3");
            alice.Send("click MAIL_POPUP/m_WritePage/m_SendButton");
            Assert.Contains("POPUP_MESSAGE/m_Label: Please type a message.", alice.WaitForScreen("Please type a message.", 10));
            // Each page shows none of the other's: writing, no letter's text nor reply button; reading, no input.
            Assert.DoesNotContain("m_ReadPage", alice.Screen());
            // A letter of more than nine lines (as its label wraps it) is refused.
            alice.Send("type MAIL_POPUP/m_WritePage/ContextInput " + string.Concat(Enumerable.Repeat("one two three four ", 30)));
            alice.Send("click MAIL_POPUP/m_WritePage/m_SendButton");
            Assert.Contains("m_Label: The mail has too many lines.", alice.WaitForScreen("too many lines", 10));
            // One of a few sentences is sent.
            alice.Send("type MAIL_POPUP/m_WritePage/ContextInput see you at the dance. The practice moves to room two at eight tonight; bring your shoes, please.");
            alice.Send("click MAIL_POPUP/m_WritePage/m_SendButton");
            bob.Send("wait 3");
            bob.Send("click MailButton");
            bob.Send("click MAIL_SYSTEM/LetterTab");
            Assert.Contains("ContextLabel: see you at the dance", bob.WaitForScreen("see you at the dance", 10));
            bob.Send("click Row3");
            Assert.Contains("m_ReadContext: see you at the dance", bob.WaitForScreen("m_ReadContext: see", 10));
            Assert.DoesNotContain("m_WritePage", bob.Screen());
            // Deleted from the popup (once its yes is given), the letter leaves the box: the popup closes, the server keeps none.
            bob.Send("click MAIL_POPUP/m_ReadPage/DeleteButton");
            Assert.Contains("m_Substance: Delete the selected mail?", bob.WaitForScreen("Delete the selected mail?", 10));
            bob.Send("click POPUP_YESORNO/m_YesButton\nwait 2");
            Assert.DoesNotContain("MAIL_POPUP/m_ReadPage/m_ReadContext", bob.Screen());
            lock (session.Server.Sync)
                Assert.Empty(session.Server.Accounts.FindByNickName("Bob3").Character.Mails);
            alice.Quit();
            bob.Quit();
        }
    }

    [Fact]
    public void APostOnTheFreeBoardIsListedForTheOther()
    {
        using (var session = new PlayerSession())
        {
            var alice = session.LoginNewCharacter("Alice4");
            var bob = session.LoginNewCharacter("Bob4");
            alice.Send("click CommunityButton");
            alice.Send("click COMMUNITY_BOARD/WriteButton");
            alice.Send("type COMMUNITY_BOARD/WritePopup/TitleInput New steps");
            alice.Send("type COMMUNITY_BOARD/WritePopup/ContextInput Who wants to practise?");
            alice.Send("click COMMUNITY_BOARD/WritePopup/CommitButton");
            // Bob's own wait would not keep him behind Alice's commands, which run on at once; her list shows her post once it is kept.
            Assert.Contains("m_TitleLabel: New steps", alice.WaitForScreen("m_TitleLabel: New steps", 15));
            // Her post, opened by a second tap, is edited; a post started after it is given up.
            alice.Send("click TextItem(Clone)\nclick TextItem(Clone)\nclick COMMUNITY_BOARD/ModifyButton");
            alice.Send("type COMMUNITY_BOARD/WritePopup/TitleInput New steps at nine");
            alice.Send("click COMMUNITY_BOARD/WritePopup/CommitButton");
            Assert.Contains("m_TitleLabel: New steps at nine", alice.WaitForScreen("m_TitleLabel: New steps at nine", 15));
            alice.Send("click COMMUNITY_BOARD/ReturnButton\nclick COMMUNITY_BOARD/WriteButton");
            Assert.Contains("WritePopup/CloseButton", alice.Screen());
            alice.Send("click COMMUNITY_BOARD/WritePopup/CloseButton");
            Assert.DoesNotContain("WritePopup", alice.Screen());
            bob.Send("click CommunityButton");
            Assert.Contains("m_TitleLabel: New steps at nine", bob.WaitForScreen("m_TitleLabel: New steps at nine", 10));
            // Read, the board shows none of the write popup's.
            Assert.DoesNotContain("WritePopup", bob.Screen());
            alice.Quit();
            bob.Quit();
        }
    }
    [Fact]
    public void AFamIsFoundedJoinedWrittenOnTalkedInAndLeft()
    {
        using (var session = new PlayerSession())
        {
            var alice = session.LoginNewCharacter("Alice5");
            var bob = session.LoginNewCharacter("Bob5");
            alice.Send("click FamButton");
            alice.Send("until FAM_WINDOW/m_NameInput 30");
            alice.Send("type FAM_WINDOW/m_NameInput Steppers");
            alice.Send("click FAM_WINDOW/m_CreateButton");
            Assert.Contains("m_MemberLabel: Alice5 (MASTER)", alice.WaitForScreen("m_MemberLabel: Alice5", 15));
            alice.Send("type FAM_WINDOW/InfoTap/IntroductionInput We dance on Fridays.");
            alice.Send("type FAM_WINDOW/Board/m_NoticeButton/NoticeInput Practice at eight.");
            bob.Send("click FamButton");
            bob.Send("until FAM_WINDOW/m_NameInput 30");
            bob.Send("type FAM_WINDOW/m_NameInput Steppers");
            bob.Send("click FAM_WINDOW/m_JoinButton");
            Assert.Contains("m_FamNameLabel: Steppers", bob.WaitForScreen("m_FamNameLabel: Steppers", 15));
            alice.Send("click FAM_WINDOW/m_CloseButton");
            alice.Send("click FamButton");
            Assert.Contains("m_WaitingLabel: Bob5", alice.WaitForScreen("m_WaitingLabel: Bob5", 15));
            alice.Send("type FAM_WINDOW/m_NameInput Bob5");
            alice.Send("click FAM_WINDOW/m_AcceptButton");
            alice.Send("wait 2");
            bob.Send("wait 3");
            bob.Send("click FAM_WINDOW/m_CloseButton");
            bob.Send("click FamButton");
            string info = bob.WaitForScreen("(MASTER)\nBob5", 30).Replace("\r", "");
            Assert.Contains("m_MemberLabel: Alice5 (MASTER)\nBob5", info);
            // Two members of level 1 make 2 points: level 0 of the fam level table, short of level 1's 1,000.
            Assert.Contains("InfoTap/FamName: Lv.0 Steppers", info);
            Assert.Contains("InfoTap/Point: 2 / 1,000", info);
            Assert.Contains("InfoTap/Introduction: We dance on Fridays.", info);
            Assert.Contains("m_Notice/m_NoticeLabel: Practice at eight.", info);
            alice.Send("type FAM_WINDOW/m_BoardInput tonight");
            alice.Send("click FAM_WINDOW/m_WriteButton");
            Assert.Contains("m_BoardList: Alice5:", alice.WaitForScreen("m_BoardList: Alice5:", 15));
            bob.Send("click FAM_WINDOW/m_CloseButton");
            bob.Send("click FamButton");
            Assert.Contains("tonight", bob.WaitForScreen("tonight", 15));
            bob.Send("click FAM_WINDOW/m_CloseButton");
            bob.Send("click ChatButton");
            bob.Send("click FamTab");
            bob.Send("type FULLCHAT_WINDOW/m_Input ok");
            bob.Send("click FULLCHAT_WINDOW/m_SendButton");
            alice.Send("click FAM_WINDOW/m_CloseButton");
            alice.Send("click ChatButton");
            alice.Send("click FamTab");
            Assert.Contains("[Bob5] ok", alice.WaitForScreen("[Bob5] ok", 15));
            // The master opens an event on the fam's funds (set on the server): an empty title is refused, then a title,
            // three days and a first prize of 500 cash and a second of 200 beat.
            lock (session.Server.Sync)
            {
                session.Server.Accounts.FindByNickName("Alice5").Character.Fam.Cash = 1000;
                session.Server.Accounts.FindByNickName("Alice5").Character.Fam.Beat = 1000;
            }
            const string popup = "click EventTap/goEventPopup/";
            alice.Send("click FULLCHAT_WINDOW/CloseButton\nclick FamButton\nclick FAM_WINDOW/EventTab");
            alice.WaitForScreen("EventTap/goEventOpneButton", 15);
            alice.Send("click EventTap/goEventOpneButton\n" + popup + "OpenCheckButton");
            Assert.Contains("POPUP_MESSAGE/m_Label: Enter a title for the event.", alice.WaitForScreen("Enter a title", 10));
            alice.Send("type EventTap/goEventPopup/inputEventTitle Spring cup");
            alice.Send(popup + "plDateType\n" + popup + "plDateType/Drop-down List/3 days");
            alice.Send(popup + "Reward1/inputAmount\ntype EventTap/goEventPopup/Reward1/inputAmount 500\nkey Return");
            alice.Send(popup + "Reward2/plType\n" + popup + "Reward2/plType/Drop-down List/1");
            alice.Send(popup + "Reward2/inputAmount\ntype EventTap/goEventPopup/Reward2/inputAmount 200\nkey Return\n" + popup + "OpenCheckButton");
            string check = alice.WaitForScreen("goCheckPopup/Reward2/lbAmount: 200", 10);
            Assert.Contains("goCheckPopup/lbCheckEventDuration: It runs for 3 days.", check);
            Assert.Contains("goCheckPopup/Reward1/lbAmount: 500", check);
            alice.Send(popup + "goCheckPopup/OpenButton\nwait 2\nclick FAM_WINDOW/EventTab");
            alice.WaitForScreen("lbEventName: Spring cup", 15);
            // The member sees it, with its prizes and no master's button.
            bob.Send("click FULLCHAT_WINDOW/CloseButton\nclick FamButton\nclick FAM_WINDOW/EventTab");
            string seen = bob.WaitForScreen("lbEventName: Spring cup", 15);
            Assert.Contains("EventTap/lbEventType: Giving event", seen);
            Assert.Contains("EventTap/lbEventDate: Ends in", seen);
            Assert.Contains("EventTap/Reward1/lbAmount: 500", seen);
            Assert.Contains("EventTap/Reward2/lbAmount: 200", seen);
            Assert.DoesNotContain("goEventCalculateButton", seen);
            Assert.Equal("fam_icon_beat", bob.Sprite("EventTap/Reward2/spIcon"));
            bob.Send("click FAM_WINDOW/m_LeaveButton");
            bob.Send("wait 2");
            // Its end passed (set on the server), the master settles it.
            lock (session.Server.Sync)
                session.Server.Accounts.FindByNickName("Alice5").Character.Fam.EventEnd = System.DateTime.Now.AddMinutes(-1);
            alice.Send("click FAM_WINDOW/EventTab");
            alice.WaitForScreen("EventTap/goEventCalculateButton", 15);
            alice.Send("click EventTap/goEventCalculateButton\nclick POPUP_YESORNO/m_YesButton\nwait 2\nclick FAM_WINDOW/EventTab");
            Assert.Contains("lbEventDate: The fam has no event now.", alice.WaitForScreen("The fam has no event now.", 15));
            alice.Send("click FAM_WINDOW/m_CloseButton");
            alice.Send("click FamButton");
            const string alone = "(MASTER)\nlabel  UI Root/FAM_WINDOW/m_WaitingLabel";
            Assert.Contains(alone, alice.WaitForScreen(alone, 15));
            alice.Send("click FAM_WINDOW/EventTab");
            Assert.Contains("Grid/goRankingItem(Clone)/lbUserName: Alice5", alice.WaitForScreen("lbUserName: Alice5", 15));
            alice.Quit();
            bob.Quit();
        }
    }

    [Fact]
    public void AGuestsLineInARoomIsHeardByTheOtherInIt()
    {
        using (var session = new PlayerSession())
        {
            var alice = session.InLobby("Alice6");
            var bob = session.InLobby("Bob6");
            alice.CreateRoom();
            bob.JoinByNumber(1);
            Assert.Contains("START_BUTTON/StartButton", bob.WaitForScreen("START_BUTTON/StartButton", 60));
            bob.Send("click CHATWINDOW_WAITINGROOM/ChatButton");
            bob.Send("type FULLCHAT_WINDOW/m_Input hey");
            bob.Send("click FULLCHAT_WINDOW/m_SendButton");
            Assert.Contains("Bob6: hey", alice.WaitForScreen("Bob6: hey", 15));
            alice.Quit();
            bob.Quit();
        }
    }

    [Fact]
    public void AGiftBoughtInTheShopIsTakenFromTheMailBox()
    {
        using (var session = new PlayerSession())
        {
            var alice = session.LoginNewCharacter("Alice7");
            var bob = session.LoginNewCharacter("Bob7");
            // Gifts are for level 5 and up, and of items sold for cash: the level and cash the server holds are the ones
            // the next login brings.
            lock (session.Server.Sync)
            {
                session.Server.Accounts.FindByNickName("Alice7").Character.Level = 5;
                session.Server.Accounts.FindByNickName("Alice7").Character.Cash = 100;
                session.Server.Accounts.FindByNickName("Bob7").Character.Level = 5;
                session.Server.Accounts.FindByNickName("Bob7").Character.Cash = 50;
            }
            alice = session.LogInAgain(alice);
            bob = session.LogInAgain(bob);
            Assert.Contains("m_Level: 5", alice.WaitForScreen("m_Level: 5", 60));
            alice.Send("click ShopButton");
            Assert.Contains("m_StateLabel: Shop", alice.WaitForScreen("m_StateLabel: Shop", 90));
            alice.Send("click UI Root/SHOP/AccessoryButton");
            alice.Send("click " + ShopTests.ItemSlot(alice, "SHOP", "Angel wings") + "/m_BuyingButton");
            alice.Send("click UI Root/BUYINGOPTION/m_Button/m_GiftButton");
            alice.Send("type BUYINGOPTION/m_MailPopup/m_ReceiverInput Bob7");
            alice.Send("click BUYINGOPTION/m_MailPopup/m_SendButton");
            bob.Send("wait 3");
            bob.Send("click MailButton");
            bob.Send("click MAIL_SYSTEM/GiftTab");
            Assert.Contains("Row3/UserNameLabel: Alice7", bob.WaitForScreen("Row3/UserNameLabel: Alice7", 10));
            bob.Send("click Row3");
            Assert.Contains("m_ItemName: Angel wings", bob.WaitForScreen("MAIL_POPUP/m_ReadPage/m_ItemName: Angel wings", 10));
            bob.Send("click MAIL_POPUP/m_ReadPage/m_ReceiveButton");
            bob.Send("wait 3");
            bob.Screen();
            lock (session.Server.Sync)
            {
                Character ch = session.Server.Accounts.FindByNickName("Bob7").Character;
                Assert.True(ch.Mails[0].Taken);
                Assert.Contains(ch.Items, i => i.Id == ch.Mails[0].ItemId && i.Kind == USERINFO_TYPE.ACC_INVEN);
            }
            // Pestering Bob for the wings: a mail asking him for them, paid by nobody yet.
            alice.Send("click " + ShopTests.ItemSlot(alice, "SHOP", "Angel wings") + "/m_BuyingButton");
            alice.Send("click UI Root/BUYINGOPTION/m_Button/m_PesterButton");
            alice.Send("type BUYINGOPTION/m_MailPopup/m_ReceiverInput Bob7");
            alice.Send("click BUYINGOPTION/m_MailPopup/m_SendButton");
            for (int i = 0; i < 10 && !session.Server.Accounts.FindByNickName("Bob7").Character.Mails.Any(m => m.Type == (byte)eMailType.Mail_Pester); i++) { alice.Send("wait 1"); System.Threading.Thread.Sleep(1000); }
            lock (session.Server.Sync)
                Assert.Contains(session.Server.Accounts.FindByNickName("Bob7").Character.Mails, m => m.Type == (byte)eMailType.Mail_Pester && m.Sender == "Alice7");
            // Bob answers it from his mail box's pester tab with the wings as a gift, which he pays.
            bob.Send("click MAIL_POPUP/CloseButton\nclick MAIL_SYSTEM/PesterTab");
            Assert.Contains("Row3/UserNameLabel: Alice7", bob.WaitForScreen("Row3/UserNameLabel: Alice7", 10));
            bob.Send("click Row3\nwait 2\nclick MAIL_POPUP/m_GiftButton\nwait 1\nclick MAIL_POPUP/m_GiftButton");
            for (int i = 0; i < 10 && !session.Server.Accounts.FindByNickName("Alice7").Character.Mails.Any(m => m.Type == (byte)eMailType.Mail_Gift); i++) { bob.Send("wait 1"); System.Threading.Thread.Sleep(1000); }
            lock (session.Server.Sync)
                Assert.Contains(session.Server.Accounts.FindByNickName("Alice7").Character.Mails, m => m.Type == (byte)eMailType.Mail_Gift && m.Sender == "Bob7");
            // Logged in again (once the end of the pester is told), Bob finds it answered: no gift button.
            bob.Send("wait 3");
            // Meanwhile a gift, a letter and an older break-up suggestion reached his box.
            lock (session.Server.Sync)
                session.Server.Accounts.FindByNickName("Bob7").Character.Mails.AddRange(new[] {
                    BobsMail(1001, eMailType.Mail_Gift, 0, "wear them"), BobsMail(1002, eMailType.Mail_Letter, 0, "nice wings"), BobsMail(1003, eMailType.Mail_SuggestBreakup, -1, "") });
            bob = session.LogInAgain(bob);
            bob.Send("click MailButton\nclick MAIL_SYSTEM/PesterTab");
            Assert.Contains("Row3/UserNameLabel: Alice7", bob.WaitForScreen("Row3/UserNameLabel: Alice7", 30));
            bob.Send("click Row3");
            string pester = bob.WaitForScreen("MAIL_POPUP/m_ReadPage/m_ItemName: Angel wings", 10);
            Assert.Contains("MAIL_POPUP/m_ReadPage/m_ItemName: Angel wings", pester);
            Assert.DoesNotContain("MAIL_POPUP/m_GiftButton", pester);
            // Receive-all takes the gift's wings into his inventory: its row turns to a taken gift.
            bob.Send("click MAIL_POPUP/CloseButton\nclick MAIL_SYSTEM/GiftTab\nclick MAIL_SYSTEM/ReceiveAllButton\nwait 3");
            Assert.Equal("mail_slot_btn_gift_off", bob.Sprite("Row3/ButtonSprite"));
            lock (session.Server.Sync)
            {
                Character ch = session.Server.Accounts.FindByNickName("Bob7").Character;
                Assert.True(ch.Mails.Single(m => m.Index == 1001).Taken);
                Assert.Equal(2, ch.Items.Count(i => i.Id == 302 && i.Kind == USERINFO_TYPE.ACC_INVEN));
            }
            // The taken gift, opened after receive-all, closes (no reply page: its gift was not taken in this popup).
            bob.Send("click Row3");
            Assert.Contains("MAIL_POPUP/m_ReadPage/m_ItemName: Angel wings", bob.WaitForScreen("MAIL_POPUP/m_ReadPage/m_ItemName: Angel wings", 10));
            bob.Send("click MAIL_POPUP/CloseButton\nwait 1");
            Assert.DoesNotContain("MAIL_POPUP", bob.Screen());
            // Delete-all empties the letter tab but for the break-up suggestion, which MailList keeps.
            bob.Send("click MAIL_SYSTEM/LetterTab\nclick MAIL_SYSTEM/DeleteAllButton");
            Assert.Contains("m_Substance: Delete the selected mail?", bob.WaitForScreen("Delete the selected mail?", 10));
            bob.Send("click POPUP_YESORNO/m_YesButton\nwait 2");
            string letters = bob.WaitForScreen("Row3/ContextLabel: Alice7 suggests", 10);
            Assert.Contains("Row3/ContextLabel: Alice7 suggests", letters);
            Assert.DoesNotContain("nice wings", letters);
            // The row the deleted letter was in is emptied and hidden: a tap does not reach it, nor does the screen list its old text.
            bob.Send("click Row0");
            Assert.Contains("player: Row0 is out of a tap's reach", bob.Output);
            Assert.DoesNotContain("Row0/ContextLabel", bob.Screen());
            Assert.Equal("-", bob.Sprite("Row0/ButtonSprite"));
            lock (session.Server.Sync)
                Assert.Equal(new[] { 1003L }, session.Server.Accounts.FindByNickName("Bob7").Character.Mails.Where(m => m.Type != (byte)eMailType.Mail_Gift && m.Type != (byte)eMailType.Mail_Pester).Select(m => m.Index));
            alice.Quit();
            bob.Quit();
        }
    }

    // A mail from Alice7 the server holds for Bob7, sent that many hours ago; a gift is of the wings, for good.
    static Mail BobsMail(long index, eMailType type, int hours, string text)
    {
        bool gift = type == eMailType.Mail_Gift;
        return new Mail { Index = index, Type = (byte)type, Sender = "Alice7", Receiver = "Bob7", Sent = System.DateTime.Now.AddHours(hours),
            Expires = System.DateTime.Now.AddDays(30), Title = string.Empty, Message = text, ItemType = (byte)(gift ? eItemType.Item_Acce : 0),
            ItemId = gift ? 302u : 0, Days = (byte)(gift ? DAY.UNLIMITED : 0) };
    }

    [Fact]
    public void AVisitorsPostInTheGuestBookIsListedInTheOwnersProfile()
    {
        using (var session = new PlayerSession())
        {
            var alice = session.LoginNewCharacter("Alice8");
            var bob = session.LoginNewCharacter("Bob8");
            // Alice has a fam and wears a dress the shop sells (as her profile shows it).
            alice.Send("click FamButton");
            alice.Send("until FAM_WINDOW/m_NameInput 30");
            alice.Send("type FAM_WINDOW/m_NameInput Posters");
            alice.Send("click FAM_WINDOW/m_CreateButton");
            Assert.Contains("m_MemberLabel: Alice8", alice.WaitForScreen("m_MemberLabel: Alice8", 15));
            alice.Send("click FAM_WINDOW/m_CloseButton");
            lock (session.Server.Sync)
                session.Server.Shop.Give(session.Server.Accounts.FindByNickName("Alice8").Character, TABLE_TYPE.SET, 402, DAY.UNLIMITED, 1).Worn = true;
            alice.Send("click CommunityButton");
            alice.Send("click COMMUNITY_BOARD/WriteButton");
            alice.Send("type COMMUNITY_BOARD/WritePopup/TitleInput Hi");
            alice.Send("type COMMUNITY_BOARD/WritePopup/ContextInput Visit me");
            alice.Send("click COMMUNITY_BOARD/WritePopup/CommitButton");
            // Bob's own wait would not keep him behind Alice's commands, which run on at once; her list shows her post once it is kept.
            Assert.Contains("m_TitleLabel: Hi", alice.WaitForScreen("m_TitleLabel: Hi", 15));
            bob.Send("click CommunityButton");
            Assert.Contains("TextItem(Clone)/m_TitleLabel: Hi", bob.WaitForScreen("m_TitleLabel: Hi", 15));
            bob.Send("click COMMUNITY_BOARD/TextGrid/TextItem(Clone)");
            bob.Send("until COMMUNITY_BOARD/SubMenu/ProfileButton 15");
            bob.Tap("COMMUNITY_BOARD/SubMenu/ProfileButton");
            Assert.Contains("POPUP_USERTOOLTIP/NameLabel: Alice8", bob.WaitForScreen("POPUP_USERTOOLTIP/NameLabel: Alice8", 15));
            bob.Tap("POPUP_USERTOOLTIP/InfoButton");
            // Its tabs are tapped once it is open (its name shown), as its opening turns to the profile tab.
            Assert.Contains("CHARACTERINFO/m_NameLabel: Alice8", bob.WaitForScreen("CHARACTERINFO/m_NameLabel: Alice8", 30));
            // Another's profile has no decoration shop (the owner's, slid in by her own button).
            string visit = bob.Screen();
            Assert.DoesNotContain("CommentInput", visit);
            Assert.DoesNotContain("decorationShop", visit);
            // The guest book's tab is tapped again while its input is not there (a tap under the loading screen is refused).
            for (int i = 0; i < 15 && !visit.Contains("GuestBookPanel/CommentInput"); i++, visit = bob.Screen())
                bob.Send("click CHARACTERINFO/m_GuestButton\nwait 1");
            // A tap into the empty input selects it (no message that it is empty); the line typed goes on Enter.
            bob.Tap("CHARACTERINFO/GuestBookPanel/CommentInput");
            Assert.DoesNotContain("Please type a message.", bob.Screen());
            bob.Send("type CHARACTERINFO/GuestBookPanel/CommentInput nice moves\nkey Return");
            Assert.Contains("m_TalkLabel: nice moves", bob.WaitForScreen("m_TalkLabel: nice moves", 30));
            alice.Tap("LOBBY_TAG/NameTag");
            Assert.Contains("CHARACTERINFO/m_NameLabel: Alice8", alice.WaitForScreen("CHARACTERINFO/m_NameLabel: Alice8", 30));
            alice.Send("click CHARACTERINFO/m_GuestButton");
            string book = alice.WaitForScreen("m_TalkLabel: nice moves", 15);
            Assert.Contains("m_Obj(Clone)/m_NameLabel: Bob8", book);
            Assert.Contains("m_Obj(Clone)/m_TalkLabel: nice moves", book);
            // Her fam's name on her profile opens the fam window on her fam.
            bob.Send("click CHARACTERINFO/m_ProfileButton");
            bob.Send("click m_FamCollider");
            Assert.Contains("InfoTap/FamMaster: Alice8", bob.WaitForScreen("InfoTap/FamName: Lv.0 Posters", 15));
            // Her outfit button puts her dress in Bob's cart in the shop.
            bob.Send("click FAM_WINDOW/m_CloseButton");
            bob.Send("click CommunityButton");
            bob.WaitForScreen("m_TitleLabel: Hi", 15);
            bob.Send("click COMMUNITY_BOARD/TextGrid/TextItem(Clone)");
            bob.Send("click COMMUNITY_BOARD/SubMenu/ProfileButton");
            bob.WaitForScreen("POPUP_USERTOOLTIP/NameLabel: Alice8", 15);
            bob.Send("click POPUP_USERTOOLTIP/InfoButton");
            bob.WaitForScreen("CHARACTERINFO/m_NameLabel: Alice8", 30);
            bob.Send("click CHARACTERINFO/m_CordiButton");
            Assert.Contains("m_ItemName: Party dress", bob.WaitForScreen("m_ItemName: Party dress", 90));
            alice.Quit();
            bob.Quit();
        }
    }

    [Fact]
    public void AProposalAnsweredYesMakesACoupleWhoTalkAndBreakUp()
    {
        using (var session = new PlayerSession())
        {
            var alice = session.InLobby("Alice9");
            var bob = session.InLobby("Bob9");
            alice.CreateRoom();
            bob.JoinByNumber(1);
            Assert.Contains("m_NameLabel: Alice9", bob.WaitForScreen("m_NameLabel: Alice9", 60));
            bob.Send("click SLOT_SIDE/Slot0/InfoButton");
            Assert.Contains("POPUP_USERTOOLTIP/NameLabel: Alice9", bob.WaitForScreen("POPUP_USERTOOLTIP/NameLabel", 10));
            bob.Send("click POPUP_USERTOOLTIP/EmotionButton");
            Assert.Contains("EMOTION/UserLabel: Alice9", bob.WaitForScreen("EMOTION/UserLabel", 10));
            bob.Send("click EMOTION/Function");
            bob.Send("wait 1");
            bob.Send("click EMOTION/FunctionGrid/m_Grid/m_Sample(Clone)");
            Assert.Contains("m_Substance: Propose to Alice9?", bob.WaitForScreen("POPUP_YESORNO/m_Substance", 15));
            bob.Send("click POPUP_YESORNO/m_YesButton");
            Assert.Contains("Bob9 proposes", alice.WaitForScreen("Bob9 proposes", 15));
            alice.Send("click POPUP_YESORNO/m_YesButton");
            alice.Send("wait 3");
            alice.Screen();
            lock (session.Server.Sync)
                Assert.NotNull(session.Server.Accounts.FindByNickName("Bob9").Character.Couple);
            alice.Send("click MENU_BAR_WAITINGROOM/m_HideRoot/ExitButton");
            Assert.Contains("RoomCreateButton", alice.WaitForScreen("RoomCreateButton", 30));
            alice.Send("click CoupleButton");
            Assert.Contains("COUPLE_UI/User1NameLabel: Bob9", alice.WaitForScreen("COUPLE_UI/User1NameLabel", 30));
            string couple = alice.Screen();
            Assert.DoesNotContain("CoupleTalkInput", couple);
            Assert.DoesNotContain("GuestBookInput", couple);
            // Each line is typed after its write (or edit) button and sent by Enter.
            alice.Send("click COUPLE_UI/CoupleTalkTabButton\nclick COUPLE_UI/CoupleTalkButton");
            alice.Send("type COUPLE_UI/CoupleTalkContainer/CoupleTalkInput love you\nkey Return");
            // The guest book tab takes a post and the info tab the introduction, both for the partner to see.
            alice.Send("click COUPLE_UI/GuestBookTabButton\nclick COUPLE_UI/GuestBookButton");
            alice.Send("type COUPLE_UI/GuestBookContainer/GuestBookInput visit us\nkey Return");
            Assert.Contains("GuestBookContainer/Panel/Talks/m_Obj(Clone)/m_TalkLabel: visit us", alice.WaitForScreen("m_TalkLabel: visit us", 15));
            alice.Send("click COUPLE_UI/CoupleTabButton\nclick COUPLE_UI/CoupleContainer/IntroduceEditButton");
            alice.Send("type COUPLE_UI/CoupleContainer/IntroduceInput we met dancing\nkey Return");
            // The couple items by category (the table's two flowers, one background), the help, a letter to the partner.
            alice.Send("click COUPLE_UI/NextItemButton");
            Assert.Contains("m_NameLabel: White lily", alice.WaitForScreen("m_NameLabel: White lily", 10));
            alice.Send("click COUPLE_UI/BackgroundButton\nclick COUPLE_UI/NextItemButton");
            Assert.Contains("m_NameLabel: Night sky", alice.WaitForScreen("m_NameLabel: Night sky", 10));
            // The pose (one in the table) is drawn on the pair's figures from the couple pose table.
            alice.Send("click COUPLE_UI/PoseButton\nclick COUPLE_UI/NextItemButton\nclick COUPLE_UI/PrevItemButton");
            Assert.Contains("m_NameLabel: Hand in hand", alice.WaitForScreen("m_NameLabel: Hand in hand", 10));
            alice.Send("click COUPLE_UI/HelpButton");
            Assert.Contains("COUPLE_UI/HelpPopupPanel/CloseButton", alice.WaitForScreen("HelpPopupPanel/CloseButton", 10));
            alice.Send("click COUPLE_UI/HelpPopupPanel/CloseButton");
            Assert.DoesNotContain("HelpPopupPanel", alice.Screen());
            alice.Send("click COUPLE_UI/CoupleContainer/LetterButton");
            Assert.Contains("UserNameInput: Bob9", alice.WaitForScreen("UserNameInput: Bob9", 10));
            // The back key closes the letter, then the window, which is gone once it has slid out.
            alice.Send("key Escape\nwait 1\nkey Escape");
            string closed = alice.Screen();
            for (int i = 0; i < 10 && closed.Contains("COUPLE_UI"); i++) { alice.Send("wait 1"); closed = alice.Screen(); }
            Assert.DoesNotContain("COUPLE_UI", closed);
            Assert.DoesNotContain("Exception", alice.Output);
            Assert.DoesNotContain("POPUP_OK", alice.Output);
            bob.Send("click MENU_BAR_WAITINGROOM/m_HideRoot/ExitButton");
            Assert.Contains("RoomCreateButton", bob.WaitForScreen("RoomCreateButton", 30));
            // The ranking's couple tab lists the couple, the proposer first.
            bob.Send("click RankingButton\nwait 2\nclick CoupleTab");
            Assert.Contains("RANKING_UI/Row1: 1. Bob9 & Alice9", bob.WaitForScreen("Row1: 1. Bob9 & Alice9", 20));
            bob.Send("click RANKING_UI/CloseButton");
            bob.Send("click CoupleButton");
            Assert.Contains("IntroduceInput: we met dancing", bob.WaitForScreen("IntroduceInput: we met dancing", 20));
            bob.Send("click COUPLE_UI/CoupleTalkTabButton");
            string talk = bob.WaitForScreen("m_TalkLabel: love you", 20);
            Assert.Contains("m_Obj(Clone)/m_TalkLabel: love you", talk);
            Assert.DoesNotContain("Talks/m_Obj/", talk);
            bob.Send("click COUPLE_UI/GuestBookTabButton");
            Assert.Contains("m_Obj(Clone)/m_TalkLabel: visit us", bob.WaitForScreen("m_TalkLabel: visit us", 20));
            bob.Send("click COUPLE_UI/BreakupButton");
            bob.Send("wait 2");
            // The break-up letter is bought from the break-up window (1000 beat).
            bob.Send("click BREAKUP_POPUP/NotifyButton");
            Assert.Contains("BUYINGOPTION_COMMON/m_NameLabel: Break-up letter", bob.WaitForScreen("m_NameLabel: Break-up letter", 15));
            uint beat;
            lock (session.Server.Sync)
                beat = session.Server.Accounts.FindByNickName("Bob9").Character.GameMoney - 1000;
            bob.Tap("BUYINGOPTION_COMMON/m_BuyButton");
            string left = "GameMoneyLabel: " + beat.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
            Assert.Contains(left, bob.WaitForScreen(left, 15));
            bob.Send("click BREAKUP_POPUP/SuggestButton");
            Assert.Contains("m_Substance: Suggest breaking up?", bob.WaitForScreen("m_Substance: Suggest", 15));
            bob.Send("click POPUP_YESORNO/m_YesButton");
            bob.Send("wait 2");
            bob.Screen();
            lock (session.Server.Sync)
                Assert.NotEqual(0u, session.Server.Accounts.FindByNickName("Alice9").Character.Couple.BreakupSuggester);
            alice.Send("click MailButton");
            alice.Send("wait 3");
            Assert.Contains("Row3/ContextLabel: Bob9 suggests breaki...", alice.Screen());
            // Accepting the suggestion breaks the couple up without the break-up item.
            alice.Send("click Row3");
            alice.WaitForScreen("m_AcceptButton", 10);
            alice.Send("click m_AcceptButton");
            Character aliceCh = session.Server.Accounts.FindByNickName("Alice9").Character;
            for (int i = 0; i < 20 && aliceCh.Couple != null; i++) { alice.Send("wait 1"); System.Threading.Thread.Sleep(1000); }
            Assert.Null(aliceCh.Couple);
            Assert.Null(session.Server.Accounts.FindByNickName("Bob9").Character.Couple);
            alice.Quit();
            bob.Quit();
        }
    }

    // The free board's like and cart buttons, a class of its own so that it runs beside the other social tests.
    public class Board
    {
        [Fact]
        public void APostsLikeCountsForBothAndItsCartButtonTakesTheWritersWornClothes()
        {
            using (var session = new PlayerSession())
            {
                var alice = session.LoginNewCharacter("Alice12");
                var bob = session.LoginNewCharacter("Bob12");
                // Alice wears long curls and a blue dress top of her own in place of her ponytail and striped top.
                lock (session.Server.Sync)
                {
                    Character ch = session.Server.Accounts.FindByNickName("Alice12").Character;
                    foreach (Item basic in ch.Items.Where(i => i.Id == 202 || i.Id == 203))
                        basic.Worn = false;
                    session.Server.Shop.Give(ch, TABLE_TYPE.PARTS, 211, DAY.UNLIMITED, 1).Worn = true;
                    session.Server.Shop.Give(ch, TABLE_TYPE.PARTS, 212, DAY.UNLIMITED, 1).Worn = true;
                }
                alice.Send("click CommunityButton");
                alice.Send("click COMMUNITY_BOARD/WriteButton");
                alice.Send("type COMMUNITY_BOARD/WritePopup/TitleInput Curls");
                alice.Send("type COMMUNITY_BOARD/WritePopup/ContextInput Like my hair?");
                alice.Send("click COMMUNITY_BOARD/WritePopup/CommitButton");
                Assert.Contains("m_TitleLabel: Curls", alice.WaitForScreen("m_TitleLabel: Curls", 15));
                bob.Send("click CommunityButton");
                bob.WaitForScreen("m_TitleLabel: Curls", 15);
                // Opened by a second tap, the post is liked once: a second like is refused.
                bob.Send("click COMMUNITY_BOARD/TextGrid/TextItem(Clone)\nclick COMMUNITY_BOARD/TextGrid/TextItem(Clone)");
                bob.Tap("COMMUNITY_BOARD/LikeButton");
                Assert.Contains("TextItem(Clone)/m_LikeLabel: 1", bob.WaitForScreen("m_LikeLabel: 1", 15));
                bob.Tap("COMMUNITY_BOARD/LikeButton");
                Assert.Contains("You already liked this post.", bob.WaitForScreen("You already liked this post.", 15));
                // A boy's tap on the cart button of her post is refused: the outfit is for the other gender.
                var carl = session.LoginNewCharacter("Carl12", "Male");
                carl.Send("click CommunityButton");
                carl.WaitForScreen("m_TitleLabel: Curls", 15);
                carl.Send("click COMMUNITY_BOARD/TextGrid/TextItem(Clone)");
                carl.Tap("COMMUNITY_BOARD/SubMenu/CartButton");
                Assert.Contains("POPUP_MESSAGE/m_Label: This outfit is for the other gender.", carl.WaitForScreen("for the other gender.", 15));
                carl.Quit();
                // Alice's list, read again, counts the like, and it is no comment.
                alice.Tap("COMMUNITY_BOARD/RefreshButton");
                string list = alice.WaitForScreen("m_LikeLabel: 1", 15);
                Assert.Contains("TextItem(Clone)/m_LikeLabel: 1", list);
                Assert.Contains("TextItem(Clone)/m_CommentLabel: 0", list);
                // The cart button of her post's submenu puts what she wears and Bob can buy in his cart, in the shop.
                bob.Send("click COMMUNITY_BOARD/ReturnButton");
                bob.Tap("COMMUNITY_BOARD/SubMenu/CartButton");
                string cart = bob.WaitForScreen("m_ItemName: Blue dress top", 90);
                Assert.Contains("m_ItemName: Blue dress top", cart);
                Assert.Contains("m_ItemName: Long curls", cart);
                alice.Quit();
                bob.Quit();
            }
        }
    }

    public class Couple
    {
        // Issue 59: a couple item is bought at its slot's price (and refused without the money), is the couple's and is
        // shown worn to both; the window's close button, and the talk tab's write button.
        [Fact]
        public void ACoupleItemBoughtAtItsSlotsPriceIsWornForBothAndTheWindowClosesByItsButton()
        {
            using (var session = new PlayerSession())
            {
                var ann = session.InLobby("Ann59");
                var ben = session.InLobby("Ben59", "Male");
                ann.CreateRoom();
                ben.JoinByNumber(1);
                ben.WaitForScreen("m_NameLabel: Ann59", 60);
                ben.Send("click SLOT_SIDE/Slot0/InfoButton");
                ben.WaitForScreen("POPUP_USERTOOLTIP/NameLabel", 10);
                ben.Send("click POPUP_USERTOOLTIP/EmotionButton");
                ben.WaitForScreen("EMOTION/UserLabel", 10);
                ben.Send("click EMOTION/Function\nwait 1\nclick EMOTION/FunctionGrid/m_Grid/m_Sample(Clone)");
                ben.WaitForScreen("POPUP_YESORNO/m_Substance", 15);
                ben.Send("click POPUP_YESORNO/m_YesButton");
                Assert.Contains("Ben59 proposes", ann.WaitForScreen("Ben59 proposes", 15));
                ann.Send("click POPUP_YESORNO/m_YesButton\nwait 3");
                lock (session.Server.Sync)
                    session.Server.Accounts.FindByNickName("Ann59").Character.GameMoney = 1000;
                foreach (var p in new[] { ann, ben })
                {
                    p.Send("click MENU_BAR_WAITINGROOM/m_HideRoot/ExitButton");
                    Assert.Contains("RoomCreateButton", p.WaitForScreen("RoomCreateButton", 30));
                }
                // The lily's slot and its buying window ask 800, its unlimited price; bought and worn, 200 is left.
                ann.Send("click CoupleButton");
                Assert.Contains("COUPLE_UI/User1NameLabel: Ben59", ann.WaitForScreen("COUPLE_UI/User1NameLabel", 30));
                ann.Send("click COUPLE_UI/NextItemButton");
                string slot = ann.WaitForScreen("m_NameLabel: White lily", 10);
                Assert.Contains("Slot2/m_PriceLabel: 800", slot);
                ann.Tap("COUPLE_UI/Slot2/m_BuyButton");
                Assert.Contains("BUYINGOPTION_COMMON/m_PriceLabel: 800", ann.WaitForScreen("BUYINGOPTION_COMMON/m_PriceLabel", 15));
                ann.Tap("BUYINGOPTION_COMMON/m_BuyButton");
                Assert.Contains("GameMoneyLabel: 200", ann.WaitForScreen("GameMoneyLabel: 200", 15));
                Assert.Contains("Slot2/m_EquipButton", ann.WaitForScreen("Slot2/m_EquipButton", 15));
                ann.Tap("COUPLE_UI/Slot2/m_EquipButton");
                // The rose (500) is refused by the buying window's own check.
                ann.Send("click COUPLE_UI/NextItemButton");
                Assert.Contains("Slot1/m_PriceLabel: 500", ann.WaitForScreen("Slot1/m_PriceLabel: 500", 10));
                ann.Tap("COUPLE_UI/Slot1/m_BuyButton");
                ann.WaitForScreen("BUYINGOPTION_COMMON/m_PriceLabel: 500", 15);
                ann.Tap("BUYINGOPTION_COMMON/m_BuyButton");
                Assert.Contains("You don't have enough money.", ann.WaitForScreen("enough money", 10));
                ann.Send("click POPUP_OK/Close\nclick BUYINGOPTION_COMMON/m_CloseButton");
                // The window's close button, then the window again: the lily is worn.
                ann.Tap("COUPLE_UI/CloseButton");
                string closed = ann.Screen();
                for (int i = 0; i < 10 && closed.Contains("COUPLE_UI"); i++) { ann.Send("wait 1"); closed = ann.Screen(); }
                Assert.DoesNotContain("COUPLE_UI", closed);
                foreach (var p in new[] { ann, ben })
                {
                    p.Send("click CoupleButton");
                    string worn = p.WaitForScreen("Slot1/m_NameLabel: White lily", 30);
                    Assert.Contains("Slot1/m_NameLabel: White lily", worn);
                    Assert.DoesNotContain("Slot1/m_BuyButton", worn);
                    Assert.DoesNotContain("Slot1/m_EquipButton", worn);
                    p.Send("until COUPLE_UI/Slot1/m_EquippedMark 5");
                    p.Settle();
                    Assert.DoesNotContain("m_EquippedMark in time", p.Output);
                }
                // A tap into the empty talk input only selects it (no "type a message"); Enter sends the line once. The
                // talk tab's write button clears the talk input for the next line.
                ben.Send("click COUPLE_UI/CoupleTalkTabButton\nclick COUPLE_UI/CoupleTalkContainer/CoupleTalkInput");
                ben.Send("type COUPLE_UI/CoupleTalkContainer/CoupleTalkInput see you\nkey Return");
                Assert.Single(System.Text.RegularExpressions.Regex.Matches(ben.WaitForScreen("m_TalkLabel: see you", 15), "m_TalkLabel: see you"));
                Assert.DoesNotContain("Please type a message.", ben.Output);
                ben.Send("click COUPLE_UI/CoupleTalkButton");
                Assert.Matches("CoupleTalkInput: \r?\n", ben.Screen());
                Assert.DoesNotContain("Exception", ann.Output + ben.Output);
                ann.Quit();
                ben.Quit();
            }
        }
    }

    // Issue 59's fam window: the event's answers reach the tab while its first member is shown, and a visit's fam stays
    // the visitor's only while visited.
    public class Fam
    {
        [Fact]
        public void TheEventTabHearsItsAnswersAndAVisitorSeesTheVisitedFamOnlyWhileVisiting()
        {
            using (var session = new PlayerSession())
            {
                var marta = session.LoginNewCharacter("Marta7");
                var vera = session.LoginNewCharacter("Vera7");
                marta.Send("click FamButton\nuntil FAM_WINDOW/m_NameInput 30\ntype FAM_WINDOW/m_NameInput Rumberos\nclick FAM_WINDOW/m_CreateButton");
                marta.WaitForScreen("m_MemberLabel: Marta7", 15);
                // The tab shows its first member's character; a prize of 300 cash the fam has not is refused there.
                marta.Send("click FAM_WINDOW/EventTab");
                Assert.Contains("CHARACTERINFO/m_NameLabel: Marta7", marta.WaitForScreen("CHARACTERINFO/m_NameLabel: Marta7", 30));
                // With the funds (set on the server) it opens, and the tab shows it untapped; settled, it shows none.
                const string popup = "click EventTap/goEventPopup/";
                for (int i = 0; i < 2; i++)
                {
                    marta.Tap("EventTap/goEventOpneButton");
                    marta.Send("type EventTap/goEventPopup/inputEventTitle Mambo night\n" + popup + "Reward1/inputAmount");
                    marta.Send("type EventTap/goEventPopup/Reward1/inputAmount 300\nkey Return\n" + popup + "OpenCheckButton");
                    marta.WaitForScreen("goCheckPopup/Reward1/lbAmount: 300", 10);
                    marta.Send(popup + "goCheckPopup/OpenButton");
                    if (i == 0)
                        Assert.Contains("The fam does not have enough funds for an event.", marta.WaitForScreen("enough funds", 15));
                    lock (session.Server.Sync)
                        session.Server.Accounts.FindByNickName("Marta7").Character.Fam.Cash = 300;
                }
                Assert.Contains("lbEventDate: Ends in", marta.WaitForScreen("lbEventName: Mambo night", 15));
                lock (session.Server.Sync)
                    session.Server.Accounts.FindByNickName("Marta7").Character.Fam.EventEnd = System.DateTime.Now.AddMinutes(-1);
                marta.Send("click FAM_WINDOW/EventTab");
                marta.WaitForScreen("EventTap/goEventCalculateButton", 15);
                marta.Send("click EventTap/goEventCalculateButton\nclick POPUP_YESORNO/m_YesButton");
                string settled = marta.WaitForScreen("The fam has no event now.", 15);
                Assert.Contains("CHARACTERINFO/m_NameLabel: Marta7", settled);
                // A player without a fam visits it from Marta's post: the window heads its name; her own fam window later shows none.
                marta.Send("click FAM_WINDOW/m_CloseButton\nclick CHARACTERINFO/CloseButton\nclick CommunityButton\nclick COMMUNITY_BOARD/WriteButton");
                marta.Send("type COMMUNITY_BOARD/WritePopup/TitleInput Hola\ntype COMMUNITY_BOARD/WritePopup/ContextInput Come dance\nclick COMMUNITY_BOARD/WritePopup/CommitButton");
                marta.WaitForScreen("m_TitleLabel: Hola", 15);
                vera.Send("click CommunityButton");
                vera.WaitForScreen("m_TitleLabel: Hola", 15);
                vera.Send("click COMMUNITY_BOARD/TextGrid/TextItem(Clone)\nuntil COMMUNITY_BOARD/SubMenu/ProfileButton 15");
                vera.Tap("COMMUNITY_BOARD/SubMenu/ProfileButton");
                vera.WaitForScreen("POPUP_USERTOOLTIP/NameLabel: Marta7", 15);
                vera.Tap("POPUP_USERTOOLTIP/InfoButton");
                vera.WaitForScreen("CHARACTERINFO/m_NameLabel: Marta7", 30);
                vera.Send("click m_FamCollider");
                Assert.Contains("InfoTap/FamName: Lv.0 Rumberos", vera.WaitForScreen("FAM_WINDOW/m_FamNameLabel: Rumberos", 15));
                vera.Send("click FAM_WINDOW/m_CloseButton\nclick CHARACTERINFO/CloseButton\nclick COMMUNITY_BOARD/CloseButton\nclick FamButton");
                string own = vera.WaitForScreen("FAM_WINDOW/InfoTap/FamName", 30);
                Assert.Contains("FAM_WINDOW/m_CreateButton", own);
                Assert.DoesNotContain("Rumberos", own);
                marta.Quit();
                vera.Quit();
            }
        }
    }
}
