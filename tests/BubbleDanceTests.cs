using System;
using System.Linq;
using GameServer;
using Xunit;

// Issue 12's bubble modes, played from the player against the server stand-in: the host picks the mode in the
// waiting room, starts, taps the bubbles as they come and ends on the result screen over the waiting room.
public class BubbleDanceTests
{
    /// <summary> A new character's player in a waiting room of its own set to the mode (its mode tab button). </summary>
    static PlayerSession.Player InRoom(PlayerSession session, string nickname, string modeButton, GAMEMODE mode)
    {
        var player = session.InLobby(nickname);
        player.CreateRoom();
        session.ChooseMode(player, modeButton, mode);
        return player;
    }

    /// <summary> Starts the game and taps the bubbles (a bubble's head takes a tap near its time) through the song; the screen mid-song. </summary>
    static string Play(PlayerSession.Player player)
    {
        player.Send("click START_BUTTON/StartButton");
        player.Send("until Head 120");
        string screen = null;
        for (int i = 0; i < 500; i++)
        {
            player.Send("click Head\nwait 0.1");
            if (i == 100)
                screen = player.Screen();
        }
        return screen;
    }

    [Fact]
    public void BubbleScoresTheTappedBubblesAndShowsTheResultInTheWaitingRoomThenTheRoomPlaysClassic()
    {
        using (var session = new PlayerSession())
        {
            var player = InRoom(session, "Bubble1", "IndividualBubble", GAMEMODE.INDIVIDUAL_BUBBLE);
            string board = Play(player);
            // Mid-song the board shows the player's row: his name and his score.
            Assert.Contains("CLASSIC_SCORE/Score1/m_NameLabel: Bubble1", board);
            Assert.Matches(@"CLASSIC_SCORE/Score1/m_ScoreLabel: [1-9]", board);
            uint score = DanceTests.ResultScore(player, 180);
            Character ch;
            lock (session.Server.Sync)
                ch = session.Server.Accounts.FindByNickName("Bubble1").Character;
            Assert.True(score > 0);
            Assert.Equal(score, ch.BubbleScores.Values.Single().HighScore);
            // The room's next game, of another mode, loads and plays too.
            player.Settle();
            session.ChooseMode(player, "IndividualClassic", GAMEMODE.INDIVIDUAL_CLASSIC);
            player.Send("click START_BUTTON/StartButton");
            DanceTests.Play(player, "CLASSIC_KEYNOTEBAR");
            Assert.True(DanceTests.ResultScore(player) > 0);
            player.Quit();
        }
    }

    [Fact]
    public void TeamBubblePlaysTwoTeamsToTheirResult()
    {
        using (var session = new PlayerSession())
        {
            var guest = session.InLobby("TbGuest");
            var guest2 = session.InLobby("TbGuest2");
            var mate = session.InLobby("TbMate");
            var host = InRoom(session, "TbHost", "TeamBubble", GAMEMODE.TEAM_BUBBLE);
            foreach (var g in new[] { guest, guest2, mate })
            {
                g.JoinByNumber(1);
                Assert.Contains("m_NameLabel: TbHost", g.WaitForScreen("m_NameLabel: TbHost", 60));
                g.Send("wait 2\nclick " + (g == mate ? "m_TeamAButton" : "m_TeamBButton") + "\nclick StartButton\nwait 2");
                g.Screen();
            }
            // The host is in its game (its seed sent) before the guests, slower, go on loading.
            host.Send("wait 1\nclick START_BUTTON/StartButton\nuntil Head 120");
            host.Screen();
            var players = new[] { host, mate, guest, guest2 };
            IngameHandlers.Game game;
            lock (session.Server.Sync)
                game = session.Server.Ingame.GameOf(1);
            Func<PlayerSession.Player, uint> mission = p =>
            {
                string nickname = p == host ? "TbHost" : p == mate ? "TbMate" : p == guest ? "TbGuest" : "TbGuest2";
                lock (session.Server.Sync)
                    return game.Seats.Single(s => s.Account.Character.NickName == nickname).Mission;
            };
            // Together, a bubble at a time, each tapped near its time: the host taps, its mate never (out of each round, a
            // bucket on the head); team B, two to the host's one, misses the third mission's bubbles (all out, team A wins
            // the round) and taps the rest, so scores more. The host waits in the last mission until the others have played it.
            // The host's board is read once all have played two missions; TbGuest2 taps at the bubble's time (a Crazy) until
            // the host's board shows one on its row. TbGuest2 waits after the first mission until all have played it, then
            // reads the judge effect as the mission's board comes (its bubbles fade in about a second): team B's crazy bubble;
            // the host, waiting after the third, reads the round's winner banner once all have played that.
            string board = null, crazy = "-", bubble = null, banner = null;
            for (int i = 0; i < 110; i++)
                foreach (var p in players)
                {
                    if (p == host && board == null && players.All(o => mission(o) >= 2))
                    {
                        host.Send("wait 0.2");
                        board = host.Screen() + string.Join("\n", new[] { "TeamA/Slot0/RankSprite", "TeamA/Slot1/RankSprite", "TeamA/Slot1/BaseSprite" }.Select(r => r + ": " + host.Sprite(r)));
                    }
                    if (p == host && banner == null && mission(host) == 3 && players.All(o => mission(o) >= 3))
                    {
                        host.Send("wait 0.1");
                        banner = host.Sprite("MISSION_JUDGE_EFFECT_TS/WinnerSprite");
                    }
                    if (p == host && mission(host) == 3 && players.Any(o => mission(o) < 4) || p == guest2 && bubble == null && mission(p) == 1 && players.Any(o => mission(o) < 1))
                        continue;
                    if (p == guest2 && bubble == null && mission(p) == 1)
                    {
                        guest2.Send("wait 0.1");
                        bubble = guest2.Sprite("Team_B_Judge/m_Front") + " " + guest2.Sprite("Team_B_Unit/m_Front");
                    }
                    bool tap = p == host || p != mate && mission(p) != 2;
                    p.Send("until Head 5\nwait " + (p == guest2 && crazy == "-" ? "0.69" : "0.25") + (tap ? "\nclick Head" : ""));
                    p.Settle();
                    if (p == guest2 && tap && crazy == "-")
                    {
                        host.Send("wait 0.1");
                        crazy = host.Sprite("TeamB/Slot0/CrazyObj/UnitSprite") + " " + host.Sprite("TeamB/Slot1/CrazyObj/UnitSprite");
                        crazy = crazy == "- -" ? "-" : crazy;
                    }
                }
            // Mid-game, each team's rows show its players' names and scores, ranked: the mate, knocked out, with the out
            // mark; the count row has team A's one player still in against team B's two. TbGuest2's Crazy shows on its row alone.
            Assert.True(board != null, string.Join(",", players.Select(mission)));
            Assert.Contains("TeamA/Slot0/UserNameLabel: TbHost", board);
            Assert.Contains("TeamA/Slot1/UserNameLabel: TbMate", board);
            Assert.Contains("TeamB/Slot0/UserNameLabel: TbGuest", board);
            Assert.Contains("TeamB/Slot1/UserNameLabel: TbGuest2", board);
            Assert.Matches(@"TeamA/Slot0/ScoreLabel: [1-9]", board);
            Assert.Contains("TeamA/Slot0/RankSprite: rank_survival_red_1\n", board);
            Assert.Contains("TeamA/Slot1/RankSprite: rank_survival_red_1_out", board);
            Assert.Contains("TeamA/Slot1/BaseSprite: rank_survival_red_base_out", board);
            Assert.Contains("Count/RedCount: 1\n", board);
            Assert.Contains("Count/BlueCount: 2\n", board);
            Assert.Matches(@"^- rank_combo_num\d$", crazy);
            Assert.Matches(@"^teamsv_(win|lose)_carzy teamsv_\1_\d$", bubble);
            Assert.Equal("win_red", banner);
            foreach (var p in players)
                p.Send("until m_Player/m_RecordGauge/CurrentScore 180");
            uint[] scores = players.Select(p => DanceTests.ResultScore(p, 180)).ToArray();
            Assert.True(scores[0] > 0 && scores[2] > 0);
            lock (session.Server.Sync)
                Assert.Equal(scores[2] / 10, session.Server.Accounts.FindByNickName("TbGuest").Character.Exp);
            Assert.True(scores[2] + scores[3] > scores[0] + scores[1], string.Join(",", scores));
            // The server ranks team A, with the round, first: every screen shows its win, and no bucket threw.
            foreach (var p in players)
            {
                Assert.Equal("result_score_win_red", p.Sprite("m_Player/m_WinnerTeam"));
                Assert.DoesNotContain("Exception", p.Output);
            }
        }
    }
}
