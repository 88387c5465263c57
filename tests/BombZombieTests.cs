using GameServer;
using Xunit;

// Issue 12's bomb and zombie modes, played from the player against the server stand-in: the host picks the mode
// in the waiting room, starts, and the game goes on to its result over the waiting room.
public class BombZombieTests
{
    static Character CharacterOf(PlayerSession session, string nickname)
    {
        lock (session.Server.Sync)
            return session.Server.Accounts.FindByNickName(nickname).Character;
    }

    static void Play(PlayerSession.Player player)
    {
        for (int i = 0; i < 120; i++)
            player.Send("key A\nwait 0.1\nkey D\nwait 0.1");
    }

    [Fact]
    public void BombClassicHandsTheBombBetweenTwoTeamsToTheirResult()
    {
        using (var session = new PlayerSession())
        {
            var (host, guest) = TwoTeams(session, "BombHost", "BombGuest", "BombClassic", GAMEMODE.BOMB_CLASSIC);
            var watcher = session.InLobby("BombWatcher");
            watcher.Watch("BombHost", "BombWatcher");
            host.Send("wait 1\nclick START_BUTTON/StartButton");
            guest.Send("until CLASSIC_KEYNOTEBAR 180");
            watcher.Send("until CLASSIC_KEYNOTEBAR 180");
            // The bomb board shows both teams' lives once the bomb's start has come from the server.
            Assert.Contains("BOMB_UI/m_TeamALife: 3", host.WaitForScreen("BOMB_UI/m_TeamALife: 3", 120));
            Assert.Contains("BOMB_UI/m_TeamALife: 3", watcher.WaitForScreen("BOMB_UI/m_TeamALife: 3", 60));
            watcher.Send("until m_Player/m_RecordGauge/CurrentScore 240");
            Play(host);
            Play(guest);
            guest.Send("until m_Player/m_RecordGauge/CurrentScore 240");
            // The result window opens as the song ends and is filled when the server's result has come.
            Assert.Contains("m_Player/m_Nickname: Lv.", host.WaitForScreen("m_Player/m_Nickname: Lv.", 240));
            Assert.Contains("m_Player/m_Nickname: Lv.", guest.WaitForScreen("m_Player/m_Nickname: Lv.", 60));
            // The watcher's game shows the board and reaches his own result, then the waiting room.
            Assert.Contains("m_Player/m_Nickname: Lv. 1 BombWatcher", watcher.WaitForScreen("m_Player/m_Nickname: Lv.", 60));
            Assert.Contains("START_BUTTON", watcher.WaitForScreen("START_BUTTON", 60));
            uint hostScore = DanceTests.ResultScore(host, 60), guestScore = DanceTests.ResultScore(guest, 60);
            Assert.True(hostScore + guestScore > 0);
            Assert.Equal(hostScore / 10, CharacterOf(session, "BombHost").Exp);
            Assert.Equal(guestScore / 10, CharacterOf(session, "BombGuest").Exp);
        }
    }

    /// <summary> A room of the mode made by the host (team A), the guest joined in team B and ready: the two players. </summary>
    static (PlayerSession.Player host, PlayerSession.Player guest) TwoTeams(PlayerSession session, string hostName, string guestName, string modeButton, GAMEMODE mode)
    {
        var guest = session.InLobby(guestName);
        var host = session.InLobby(hostName);
        host.CreateRoom();
        guest.JoinByNumber(1);
        Assert.Contains("m_NameLabel: " + hostName, guest.WaitForScreen("m_NameLabel: " + hostName, 60));
        Assert.Contains("m_NameLabel: " + guestName, host.WaitForScreen("m_NameLabel: " + guestName, 60));
        session.ChooseMode(host, modeButton, mode);
        guest.Send("wait 2\nclick m_TeamBButton\nclick StartButton\nwait 2");
        guest.Screen();
        return (host, guest);
    }

    /// <summary> Runs both games a second at a time until the first one's screen shows the text; that screen. </summary>
    static string InStep(PlayerSession.Player first, PlayerSession.Player second, string text)
    {
        string screen = first.Screen();
        for (int i = 0; i < 300 && !screen.Contains(text); i++)
        {
            first.Send("wait 1");
            second.Send("wait 1");
            second.Settle();
            screen = first.Screen();
        }
        return screen;
    }

    [Fact]
    public void BombClassicEndingOnEqualLivesRanksTheTeamWithoutTheBombFirst()
    {
        using (var session = new PlayerSession())
        {
            var (host, guest) = TwoTeams(session, "TieHost", "TieGuest", "BombClassic", GAMEMODE.BOMB_CLASSIC);
            host.Send("wait 1\nclick START_BUTTON/StartButton");
            // The two run in step, so each mission is reported by both before either's song is over. The first mission
            // shows the bomb's holder, team A's player.
            Assert.Contains("BOMB_UI/m_BombUser: TieHost", InStep(host, guest, "BOMB_UI/m_TeamALife: 3"));
            // Once a bomb has blown, a new one of power 1 goes to a team: the team board shows both players' rows, the bomb
            // on its new holder's alone.
            string screen = InStep(host, guest, "BOMB_UI/m_TeamALife: 2");
            Assert.Contains("TeamScore/TeamA/Slot0/UserNameLabel: TieHost", screen);
            Assert.Contains("TeamScore/TeamB/Slot0/UserNameLabel: TieGuest", screen);
            string[] bombs = { host.Sprite("TeamScore/TeamA/Slot0/BombSprite"), host.Sprite("TeamScore/TeamB/Slot0/BombSprite") };
            Assert.Contains("rank_tag_bomb1", bombs);
            Assert.Contains("-", bombs);
            // Each row's rank badge is in its team's colour, as its base: team A red, team B blue.
            Assert.StartsWith("rank_survival_red_1", host.Sprite("TeamScore/TeamA/Slot0/RankSprite"));
            Assert.StartsWith("rank_survival_blue_1", host.Sprite("TeamScore/TeamB/Slot0/RankSprite"));
            // No key is typed: every bomb blows, a team in turn, and the song ends on equal lives and scores. The team
            // whose player the board last shows with the bomb loses: its row ranks second, the other has the trophy and 100 beat.
            InStep(host, guest, "m_Player/m_Nickname: Lv.");
            host.Send("wait 2");
            string board = host.Output.Substring(0, host.Output.IndexOf("GAMERESULT/Board"));
            string holder = board.Substring(board.LastIndexOf("BOMB_UI/m_BombUser: ") + 20).Split('\n')[0].Trim();
            Assert.Equal(board.Substring(board.LastIndexOf("m_TeamALife: ") + 13, 1), board.Substring(board.LastIndexOf("m_TeamBLife: ") + 13, 1));
            string loser = holder == "TieHost" ? "Bar0" : "Bar1", winner = holder == "TieHost" ? "Bar1" : "Bar0";
            Assert.Equal("result_slot_rank_2", host.Sprite("Board/" + loser + "/Rank"));
            Assert.Equal("result_rank_board_tag_trophy", host.Sprite("Board/" + winner + "/Rank"));
            Assert.Contains("Board/" + winner + "/Beat: 100", host.Screen());
        }
    }

    [Fact]
    public void BombBubblePlaysTwoTeamsToTheirResult()
    {
        using (var session = new PlayerSession())
        {
            var (host, guest) = TwoTeams(session, "BbHost", "BbGuest", "BombBubble", GAMEMODE.BOMB_BUBBLE);
            host.Send("wait 1\nclick START_BUTTON/StartButton\nuntil Head 120");
            guest.Send("until Head 180");
            for (int i = 0; i < 300; i++)
            {
                host.Send("click Head\nwait 0.1");
                guest.Send("click Head\nwait 0.1");
            }
            guest.Send("until m_Player/m_RecordGauge/CurrentScore 240");
            uint hostScore = DanceTests.ResultScore(host, 240), guestScore = DanceTests.ResultScore(guest, 60);
            Assert.True(hostScore + guestScore > 0);
            Assert.Equal(guestScore / 10, CharacterOf(session, "BbGuest").Exp);
        }
    }

    [Fact]
    public void ZombieClassicCatchesTheLastHumanWhoMissesAndEndsTheSong()
    {
        using (var session = new PlayerSession())
        {
            var player = session.InLobby("Zombie1");
            player.CreateRoom();
            session.ChooseMode(player, "ZombieClassic", GAMEMODE.ZOMBIE_CLASSIC);
            player.Send("click START_BUTTON/StartButton");
            // No key typed: the first mission misses, the only human is caught, and the song ends at once with the
            // zombies' win; the zombie modes then go back to the lobby.
            for (int i = 0; i < 240 && !player.Output.Contains("ResultSprite: zombie_result_fail"); i++)
            {
                player.Send("sprite ZOMBIE_INGAME_UI/ResultSprite\nsprite ZOMBIE_INGAME_UI/InfectionSprite\nwait 1");
                System.Threading.Thread.Sleep(1000);
            }
            Assert.Contains("ResultSprite: zombie_result_fail", player.Output);
            // The one caught shows the infection before the result.
            Assert.Contains("InfectionSprite: zombie_infection", player.Output);
            Assert.Contains("m_JudgeGauge/m_Miss_Slider: 100%", player.WaitForScreen("m_RecordGauge/CurrentScore: 0", 60));
            Assert.Contains("MENU_BAR_LOBBY/m_NickName: Zombie1", player.WaitForScreen("MENU_BAR_LOBBY/m_NickName: Zombie1", 60));
        }
    }

    [Fact]
    public void ZombieBubbleCatchesTheLastHumanWhoMissesAndShowsTheResult()
    {
        using (var session = new PlayerSession())
        {
            var player = session.InLobby("ZombieB1");
            player.CreateRoom();
            session.ChooseMode(player, "ZombieBubble", GAMEMODE.ZOMBIE_BUBBLE);
            player.Send("click START_BUTTON/StartButton");
            // The scene counts each player's item loads and waits for the zombie's NPC to stand ready; no bubble is
            // touched, so the only human is caught and the result window follows.
            for (int i = 0; i < 240 && !player.Output.Contains("ResultSprite: zombie_result_fail"); i++)
            {
                player.Send("sprite ZOMBIE_INGAME_UI/ResultSprite\nwait 1");
                System.Threading.Thread.Sleep(1000);
            }
            Assert.Contains("ResultSprite: zombie_result_fail", player.Output);
            Assert.Contains("m_JudgeGauge/m_Miss_Slider: 100%", player.WaitForScreen("m_Player/m_Nickname: Lv. 1 ZombieB1", 60));
        }
    }
}
