using System.Linq;
using GameServer;
using Xunit;

// Issue 11's jobs, run as players run them against the server stand-in: the lobby's rooms and the waiting room.
public class RoomTests
{
    static RoomHandlers.Room Room(PlayerSession session, int number)
    {
        lock (session.Server.Sync)
            return session.Server.Rooms.Find(number);
    }

    /// <summary> Room 1 once the server holds a change a player made to it (looked at every half second, 15 seconds at the most). </summary>
    static RoomHandlers.Room RoomOnceChanged(PlayerSession session, System.Func<RoomHandlers.Room, bool> changed)
    {
        for (int i = 0; i < 30 && !changed(Room(session, 1)); i++)
            System.Threading.Thread.Sleep(500);
        return Room(session, 1);
    }

    [Fact]
    public void TheRoomListShowsARoomMadeByAnotherQuickJoinEntersItAndTheHostPutsTheGuestOut()
    {
        using (var session = new PlayerSession())
        {
            var host = session.InLobby("Listhost");
            var guest = session.InLobby("Listguest");
            host.CreateRoom();
            Assert.Contains("RoomLabel: 1. " + Room(session, 1).Name, guest.WaitForScreen("RoomLabel: 1. ", 30));
            guest.Send("click ROOM_LIST/TalkRoomTab");
            Assert.DoesNotContain("RoomLabel: 1. ", guest.Screen());
            guest.Send("click ROOM_LIST/GameRoomTab");
            guest.Send("click Button/RefreshButton");
            Assert.Contains("RoomLabel: 1. ", guest.WaitForScreen("RoomLabel: 1. ", 10));

            host.Send("wait 1");
            host.Send("click GameInfoBar/ModeButton");
            host.Send("click m_ModeTap/IndividualClassic");
            host.Send("wait 2");
            RoomOnceChanged(session, r => r.Mode == GAMEMODE.INDIVIDUAL_CLASSIC);
            guest.Send("wait 2");
            guest.Send("click EnterQuickButton");
            guest.Send("click POPUP_QUICKJOIN/IndividualClassic");
            Assert.Contains("m_NameLabel: Listhost", guest.WaitForScreen("m_NameLabel: Listhost", 60));
            Assert.Equal(2, Room(session, 1).Members.Count);

            Assert.Contains("m_NameLabel: Listguest", host.WaitForScreen("m_NameLabel: Listguest", 20));
            host.Send("click SLOT_SIDE/Slot1/KickButton");
            Assert.Contains("RoomCreateButton", guest.WaitForScreen("RoomCreateButton", 60));
            Assert.Single(Room(session, 1).Members);
            host.Send("wait 3");
            Assert.DoesNotContain("m_NameLabel: Listguest", host.Screen());

            // The host makes the room a talk room, which the lobby's talk tab then lists.
            host.Send("click GameInfoBar/ModeButton\nwait 1\nclick m_ModeTap/TalkRoom\nwait 2");
            Assert.Equal(GAMEMODE.TALKROOM, RoomOnceChanged(session, r => r.Mode == GAMEMODE.TALKROOM).Mode);
            guest.Send("click ROOM_LIST/TalkRoomTab\nwait 1\nclick Button/RefreshButton");
            Assert.Contains("RoomLabel: 1. ", guest.WaitForScreen("RoomLabel: 1. ", 10));
        }
    }

    [Fact]
    public void ASecretRoomIsJoinedByNumberWithItsPasswordAndLeft()
    {
        using (var session = new PlayerSession())
        {
            var host = session.InLobby("Lockhost");
            var guest = session.InLobby("Lockguest");
            host.CreateRoom();
            // The host sets the password until the server's room keeps it: as its loading ends the waiting room asks for its
            // users again and, its own character's info come again, sends the options it holds (no password), which on a busy
            // machine may come after the host's change.
            for (int i = 0; i < 3 && Room(session, 1).Password != "1234"; i++)
            {
                host.Send("wait 1");
                host.Send("click GameInfoBar/ModeButton");
                // The window sets its inputs from the room as it opens: the password is typed once it is open.
                Assert.Contains("RoomNameInput: ", host.WaitForScreen("MODE_SETTING/m_Window/m_PasswordInput", 10));
                Assert.DoesNotContain("m_StageTap", host.Screen());
                host.Send("type MODE_SETTING/m_Window/m_PasswordInput 1234");
                Assert.Contains("m_PasswordInput: 1234", host.WaitForScreen("m_PasswordInput: 1234", 5));
                host.Tap("m_Window/RoomNameButton");
                host.Send("wait 2");
                host.Settle();
                RoomOnceChanged(session, r => r.Password == "1234");
            }
            Assert.Equal("1234", Room(session, 1).Password);
            Assert.DoesNotContain("m_PasswordInput", host.Screen());

            guest.JoinByNumber(1);
            Assert.Contains("POPUP_PASSWORD", guest.WaitForScreen("POPUP_PASSWORD", 10));
            guest.Send("type POPUP_PASSWORD/Input 9999");
            guest.Send("click POPUP_PASSWORD/ConfirmButton");
            Assert.Contains("The password is wrong.", guest.WaitForScreen("The password is wrong.", 10));
            guest.Send("type POPUP_PASSWORD/Input 1234");
            guest.Send("click POPUP_PASSWORD/ConfirmButton");
            Assert.Contains("m_NameLabel: Lockhost", guest.WaitForScreen("m_NameLabel: Lockhost", 60));
            Assert.Contains("m_NameLabel: Lockguest", host.WaitForScreen("m_NameLabel: Lockguest", 20));

            guest.Send("click MENU_BAR_WAITINGROOM/m_HideRoot/ExitButton");
            Assert.Contains("RoomCreateButton", guest.WaitForScreen("RoomCreateButton", 60));
            Assert.Single(Room(session, 1).Members);
            host.Send("wait 3");
            Assert.DoesNotContain("m_NameLabel: Lockguest", host.Screen());
        }
    }

    [Fact]
    public void TwoPlayersShareARoomItsModeTeamsReadyAndTheHostStarts()
    {
        using (var session = new PlayerSession())
        {
            var host = session.InLobby("Teamhost");
            var guest = session.InLobby("Teamguest");
            host.CreateRoom();
            guest.JoinByNumber(1);
            Assert.Contains("m_NameLabel: Teamhost", guest.WaitForScreen("m_NameLabel: Teamhost", 60));
            Assert.Contains("m_NameLabel: Teamguest", host.WaitForScreen("m_NameLabel: Teamguest", 20));

            // The host's slot opens its popup (its uid asked by name), and that the emotion window aimed at the host.
            guest.Send("click SLOT_SIDE/Slot0/InfoButton");
            Assert.Contains("POPUP_USERTOOLTIP/NameLabel: Teamhost", guest.WaitForScreen("POPUP_USERTOOLTIP/NameLabel", 10));
            guest.Send("click POPUP_USERTOOLTIP/EmotionButton");
            Assert.Contains("EMOTION/UserLabel: Teamhost", guest.WaitForScreen("EMOTION/UserLabel", 10));
            // The bow, bought from the emotion shop tab, joins the general tab; used, its line shows in the room's chat.
            // A group emotion shows its gathering count.
            guest.Tap("EMOTION/Shop");
            guest.Tap("EMOTION/ShopGrid/m_Grid/m_Sample(Clone)");
            Assert.Contains("m_NameLabel: Bow emotion", guest.WaitForScreen("m_NameLabel: Bow emotion", 15));
            guest.Tap("BUYINGOPTION_COMMON/m_BuyButton");
            for (int i = 0; i < 15 && guest.Screen().Contains("BUYINGOPTION_COMMON"); i++)
                guest.Send("wait 1");
            foreach (string tab in new[] { "General", "Group" })
            {
                guest.Send("click SLOT_SIDE/Slot0/InfoButton");
                guest.WaitForScreen("POPUP_USERTOOLTIP/NameLabel", 10);
                guest.Tap("POPUP_USERTOOLTIP/EmotionButton");
                guest.Tap("EMOTION/" + tab);
                guest.Tap("EMOTION/" + tab + "Grid/m_Grid/m_Sample(Clone)" + (tab == "General" ? "#4" : ""));
            }
            Assert.Contains("Teamguest bows to Teamhost.", host.WaitForScreen("Teamhost.", 15).Replace("\n", " "));
            Assert.Contains("MiniPopup/m_CountLabel: 1/2", guest.WaitForScreen("MiniPopup/", 15));
            host.Send("wait 1");
            host.Send("click GameInfoBar/StageButton");
            host.Send("click m_StageTap/Stage2");
            host.Send("click m_Window/ConfirmButton");
            host.Send("click GameInfoBar/ModeButton");
            host.Send("click m_ModeTap/TeamClassic");
            host.Send("wait 1");
            host.Send("click GameInfoBar/MusicButton");
            host.Send("click m_MusicTap/Music1");
            host.Send("click m_Window/ConfirmButton");
            // The guest picks a team once the host's team mode has reached its room (its own wait may run at once).
            for (int i = 0; i < 20 && Room(session, 1).Mode != GAMEMODE.TEAM_CLASSIC; i++)
                host.Screen();
            guest.Send("wait 2");
            guest.Send("click m_TeamAButton");
            guest.Send("wait 2");
            host.Screen();
            guest.Screen();
            RoomHandlers.Room room = Room(session, 1);
            Assert.Equal(GAMEMODE.TEAM_CLASSIC, room.Mode);
            Assert.Equal(2u, room.Stage);
            Assert.Equal(1u, room.MusicId);
            Assert.False(room.RandomMusic);
            Assert.Equal(new[] { TEAM.TEAM_A, TEAM.TEAM_A }, room.Members.Select(m => m.Team));
            guest.Send("click m_TeamBButton");
            guest.Send("click StartButton");
            guest.Send("wait 2");
            guest.Screen();
            Assert.Equal(new[] { TEAM.TEAM_A, TEAM.TEAM_B }, room.Members.Select(m => m.Team));
            Assert.True(room.Members[1].Ready);

            // The host's start: the room plays, and both load the in-game scene of its mode.
            // (the host's game runs a moment first, so it has heard of the guest's ready)
            host.Send("wait 1");
            host.Send("click START_BUTTON/StartButton");
            Assert.Contains("Loading_UI", host.WaitForScreen("Loading_UI", 20));
            Assert.Contains("Loading_UI", guest.WaitForScreen("Loading_UI", 20));
            Assert.True(Room(session, 1).Playing);
        }
    }

    [Fact]
    public void PlayTogetherFromAPostsWriterEntersTheWritersRoom()
    {
        using (var session = new PlayerSession())
        {
            var host = session.InLobby("Posthost");
            var guest = session.InLobby("Postguest");
            host.Send("click CommunityButton");
            host.Send("click COMMUNITY_BOARD/WriteButton");
            host.Send("type COMMUNITY_BOARD/WritePopup/TitleInput Come along");
            host.Send("type COMMUNITY_BOARD/WritePopup/ContextInput My room");
            host.Send("click COMMUNITY_BOARD/WritePopup/CommitButton");
            host.Send("wait 2");
            host.Send("click COMMUNITY_BOARD/CloseButton");
            host.Send("wait 2");
            host.CreateRoom();

            guest.Send("click CommunityButton");
            Assert.Contains("m_WriterLabel: Posthost", guest.WaitForScreen("m_TitleLabel: Come along", 10));
            guest.Send("click COMMUNITY_BOARD/TextGrid/TextItem(Clone)");
            guest.Send("click COMMUNITY_BOARD/SlideNameLabel");
            Assert.Contains("POPUP_USERTOOLTIP/NameLabel: Posthost", guest.WaitForScreen("POPUP_USERTOOLTIP/NameLabel", 10));
            guest.Send("click POPUP_USERTOOLTIP/TogetherButton");
            Assert.Contains("m_NameLabel: Posthost", guest.WaitForScreen("m_NameLabel: Posthost", 60));
            Assert.Equal(2, Room(session, 1).Members.Count);
        }
    }

    [Fact]
    public void WithThePlayersSeatsClosedAGuestJoiningByNumberWatches()
    {
        using (var session = new PlayerSession())
        {
            var host = session.InLobby("Seathost");
            var guest = session.InLobby("Seatguest");
            host.CreateRoom();
            for (int seat = 1; seat < 6; seat++)
                host.Send("click SLOT_SIDE/Slot" + seat + "/CloseButton");
            host.Send("click SLOT_SIDE/Slot5/OpenButton");
            host.Send("click SLOT_SIDE/Slot5/CloseButton");
            host.Send("wait 2");
            string room = host.Screen();
            Assert.Equal(new[] { false, true, true, true, true, true }, Room(session, 1).Closed);
            // A plain room shows no VIP or event bar, and the watchers' panel only once opened.
            Assert.DoesNotContain("_VIPReward", room);
            Assert.DoesNotContain("_EventBar", room);
            Assert.DoesNotContain("Observer/", room);

            // The host locks the first and the last watcher seats and opens the last again; a watcher can't take a locked seat.
            host.Tap("ObserverButton");
            host.Send("wait 2\nclick m_Obj(Clone)/m_KickButton#1\nwait 1\nclick m_Obj(Clone)/m_KickButton#8\nwait 1");
            Assert.Equal("spactate_slot_btn_locked", host.Sprite("m_Obj(Clone)/m_KickButton#8"));
            host.Send("click m_Obj(Clone)/m_KickButton#8\nwait 1");
            Assert.Equal("spactate_slot_btn_unlock", host.Sprite("m_Obj(Clone)/m_KickButton#8"));
            Assert.Equal(new[] { true, false, false, false, false, false, false, false }, Room(session, 1).ClosedWatch);
            guest.Send("wait 2");
            guest.JoinByNumber(1);
            Assert.Contains("START_BUTTON/StartButton", guest.WaitForScreen("START_BUTTON/StartButton", 60));
            Assert.Equal(1, Room(session, 1).Members[1].Seat);
            // The host puts the watcher (his row shows the put-out button) back to the lobby from the list; he joins again.
            Assert.Contains("m_NameLabel: Seatguest", host.WaitForScreen("m_Obj(Clone)/m_NameLabel: Seatguest", 20));
            Assert.Equal("spectate_slot_btn_out", host.Sprite("m_Obj(Clone)/m_KickButton#2"));
            host.Send("click m_Obj(Clone)/m_KickButton#2");
            Assert.Contains("RoomCreateButton", guest.WaitForScreen("RoomCreateButton", 30));
            guest.JoinByNumber(1);
            Assert.Contains("START_BUTTON/StartButton", guest.WaitForScreen("START_BUTTON/StartButton", 60));
            host.Send("key Escape");
            Assert.Equal(ENTER_TYPE.OBSERVER, Room(session, 1).Members[1].Type);

            // The watcher's switch to player waits for a seat: refused while all are closed, taken once one opens.
            guest.Send("click ObserverButton\nwait 1\nclick Observer/m_AlterButton");
            Assert.Contains("POPUP_MESSAGE/m_Label: There is no free seat to play in.", guest.WaitForScreen("no free seat", 10));
            guest.Send("wait 3");
            Assert.DoesNotContain("no free seat", guest.Screen());
            Assert.Equal(ENTER_TYPE.OBSERVER, Room(session, 1).Members[1].Type);
            host.Send("click SLOT_SIDE/Slot1/OpenButton\nwait 2");
            host.Screen();
            guest.Send("wait 2\nclick Observer/m_AlterButton");
            Assert.Contains("m_NameLabel: Seatguest", host.WaitForScreen("Slot1/m_NameLabel: Seatguest", 20));
            Assert.Equal(ENTER_TYPE.PLAYER, Room(session, 1).Members[1].Type);

            // The hide button hides the bar (its buttons, name and money); the shortcuts stay.
            host.Send("click m_HideButton\nwait 1");
            string hidden = host.Screen();
            Assert.DoesNotContain("m_HideRoot/", hidden);
            Assert.Contains("ShortCut/m_ShoutButton", hidden);

            // The shout window stays open for its text, and a guest's shout is refused by the game's rule.
            host.Send("click m_ShoutButton\nwait 1\ntype ShoutTextInput Come and dance\nclick ServerShoutButton");
            string shout = host.WaitForScreen("Guests cannot shout.", 10);
            Assert.Contains("POPUP_MESSAGE/m_Label: Guests cannot shout.", shout);
            Assert.Contains("SHOUT_WINDOW/ShoutTextInput: Come and dance", shout);
        }
    }

    [Fact]
    public void TheHostsPlayListTakesTwoSearchedSongsMovedDeletedAndMutedOnConfirm()
    {
        using (var session = new PlayerSession())
        {
            var host = session.InLobby("Listmaker");
            host.CreateRoom();
            const string row = "PLAYLIST_UI/MusicList/Scroll/Wrap/";
            host.Tap("GameInfoBar/PlayListButton");
            Assert.Contains(row + "0/Item/TitlePanel/m_Label: First Steps", host.WaitForScreen(row + "0/Item/TitlePanel", 20));
            // The music tab lists every song; a search keeps those whose title or singer holds the text.
            host.Send("click PLAYLIST_UI/MusicListTap\nwait 1\ntype PLAYLIST_UI/m_SearchInput band\nwait 1");
            string found = host.Screen();
            Assert.Contains(row + "0/Item/TitlePanel/m_Label: Third Light", found);
            Assert.Contains(row + "1/Item/TitlePanel/m_Label: First Steps", found);
            Assert.DoesNotContain("Second Wind", found);
            host.Send("click " + row + "0/Item/Check\ntype PLAYLIST_UI/m_SearchInput choir\nwait 1\nclick " + row + "0/Item/Check");
            // The play list tab: the song played till now, then the two added; the second added moved up, the first song deleted.
            host.Send("click PLAYLIST_UI/PlayListTap\nwait 1\nclick " + row + "2/Item\nclick PLAYLIST_UI/m_UpButton\nwait 1");
            host.Send("click " + row + "0/Item\nclick PLAYLIST_UI/m_DeleteButton\nwait 1\nclick PLAYLIST_UI/m_MuteButton");
            Assert.Equal("wsetting_song_tab_11mute_on", host.Sprite("PLAYLIST_UI/m_MuteButton"));
            // The new songs are downloaded on confirm, then the list is kept and the window closed.
            host.Send("click PLAYLIST_UI/ConfirmButton");
            Assert.Contains("Download them now?", host.WaitForScreen("POPUP_YESORNO/m_YesButton", 10));
            host.Send("click UI Root/POPUP_YESORNO/m_YesButton");
            for (int i = 0; i < 20 && host.Screen().Contains("PLAYLIST_UI"); i++)
                host.Send("wait 1");
            // The quiz waiting room's jukebox plays them: forward and rewind change the song, its label follows; paused, the song
            // holds past its end (30 seconds); a tap on its panel plays it on to its end and the next. Its own button opens the list.
            const string song = "QuizMusicControllerObject/MusicLabel/m_Label: ";
            Assert.Contains(song + "Second Wind (Test Choir)", host.WaitForScreen(song + "Second Wind", 10));
            host.Tap("JukeBox/Forward");
            Assert.Contains(song + "Third Light (Stand-in Band)", host.WaitForScreen(song + "Third Light", 10));
            host.Tap("JukeBox/Rewind");
            Assert.Contains(song + "Second Wind", host.WaitForScreen(song + "Second Wind", 10));
            host.Send("click JukeBox/Pause\nwait 35");
            host.Settle();
            Assert.Contains(song + "Second Wind", host.Screen());
            host.Tap("JukeBox/PlayList_Panel");
            Assert.Contains("PlayList_Panel/MoveLabel/m_Label: Third Light - Stand-in Band", host.WaitForScreen(song + "Third Light", 40));
            host.Tap("JukeBox/PlayList");
            string kept = host.WaitForScreen(row + "1/Item/TitlePanel", 20);
            Assert.Contains(row + "0/Item/TitlePanel/m_Label: Second Wind", kept);
            Assert.Contains(row + "1/Item/TitlePanel/m_Label: Third Light", kept);
            Assert.DoesNotContain("First Steps", kept);
            Assert.Equal("wsetting_song_tab_11mute_on", host.Sprite("PLAYLIST_UI/m_MuteButton"));
        }
    }

    // Issue 60: the worn clothes the room's user list sends, a class of its own so that it runs beside the others.
    public class Figures
    {
        /// <summary> The character takes off her own hair and top (Ponytail, Striped top) for Long curls and the Blue dress top, kept as bought for good. </summary>
        internal static void Dress(PlayerSession session, string nickname)
        {
            lock (session.Server.Sync)
            {
                Character ch = session.Server.Accounts.FindByNickName(nickname).Character;
                foreach (Item item in ch.Items.Where(i => i.Id == 202 || i.Id == 203))
                    item.Worn = false;
                foreach (int id in new[] { 211, 212 })
                    session.Server.Shop.Give(ch, TABLE_TYPE.PARTS, id, DAY.UNLIMITED, 1).Worn = true;
            }
        }

        /// <summary> Asks for the figure of that name each second until it wears the parts (30 seconds at the most). </summary>
        static void AssertDressed(PlayerSession.Player player, string name, string parts)
        {
            string line = null;
            for (int i = 0; i < 30 && (line == null || !line.Contains(parts)); i++)
            {
                int start = player.Output.Length;
                player.Send("figure " + name + "\nwait 1");
                player.Settle();
                line = player.Output.Substring(start).Split('\n').FirstOrDefault(l => l.StartsWith("figure " + name + ":"));
            }
            Assert.Contains(parts, line ?? player.Output);
        }

        [Fact]
        public void AnotherPlayersWornHairAndTopDressHerFigureInTheWaitingRoomAndInTheGame()
        {
            using (var session = new PlayerSession())
            {
                var host = session.InLobby("Figurehost");
                var guest = session.InLobby("Figureguest");
                Dress(session, "Figurehost");
                host.CreateRoom();
                guest.JoinByNumber(1);
                Assert.Contains("m_NameLabel: Figurehost", guest.WaitForScreen("m_NameLabel: Figurehost", 60));
                Assert.Contains("m_NameLabel: Figureguest", host.WaitForScreen("m_NameLabel: Figureguest", 20));
                // The guest sees the host in them (while their bundles download, the figure wears its own until the room tells of her again).
                const string worn = "F2, hair Long curls, face Basic face, tunic Blue dress top, pants Skirt, shoes Flats, set -";
                AssertDressed(guest, "Figurehost", worn);
                AssertDressed(host, "Figureguest", "F2, hair Ponytail, face Basic face, tunic Striped top");
                // Ready, and the host's start: in the dance game she wears them still.
                guest.Tap("StartButton");
                for (int i = 0; i < 20 && !Room(session, 1).Members[1].Ready; i++)
                    guest.Send("wait 1");
                host.Send("wait 1");
                host.Tap("START_BUTTON/StartButton");
                Assert.Contains("CLASSIC_KEYNOTEBAR", host.WaitForScreen("CLASSIC_KEYNOTEBAR", 120));
                Assert.Contains("CLASSIC_KEYNOTEBAR", guest.WaitForScreen("CLASSIC_KEYNOTEBAR", 120));
                AssertDressed(guest, "Figurehost", worn);
            }
        }
    }
}
