using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using Xunit;

// Issue 12's jobs, the dance modes, played from the player against the server stand-in: the host starts the
// waiting room's game, types keys through the song and ends on the result screen over the waiting room.
public class DanceTests
{
    /// <summary> A new character's player in a waiting room of its own. </summary>
    static PlayerSession.Player InRoom(PlayerSession session, string nickname)
    {
        var player = session.InLobby(nickname);
        player.CreateRoom();
        return player;
    }

    /// <summary> Waits for the game's screen (the object named), then types the two keys in turn through the song. </summary>
    internal static void Play(PlayerSession.Player player, string gameScreen)
    {
        Assert.Contains(gameScreen, player.WaitForScreen(gameScreen, 120));
        for (int i = 0; i < 120; i++)
            player.Send("key A\nwait 0.1\nkey D\nwait 0.1");
    }

    /// <summary> The score that the result screen shows as the player's (waiting for it at most that long). </summary>
    internal static uint ResultScore(PlayerSession.Player player, int seconds = 120)
    {
        player.WaitForScreen("m_RecordGauge/CurrentScore:", seconds);
        // The window's rows are filled a moment after it opens.
        player.Send("wait 2");
        string screen = player.Screen();
        Match m = Regex.Match(screen, @"m_Player/m_RecordGauge/CurrentScore: ([\d,]+)");
        Assert.True(m.Success, screen);
        // The waiting room may still be loading under the result.
        Assert.Contains("START_BUTTON/StartButton", player.WaitForScreen("START_BUTTON/StartButton", 30));
        return uint.Parse(m.Groups[1].Value.Replace(",", ""));
    }

    /// <summary> The score that a row of the result board (or, row -1, the player's own) shows in its digit sprites (the ones first). </summary>
    internal static uint BoardScore(PlayerSession.Player player, int row)
    {
        string digits = "";
        for (int i = 0; i < 10; i++)
        {
            string digit = player.Sprite((row < 0 ? "GAMERESULT/m_Player/m_PlayerScore" : "GAMERESULT/Board/Bar" + row + "/Score") + "/Num" + i);
            if (!digit.StartsWith("result_score_num"))
                break;
            digits = digit.Substring(digit.Length - 1) + digits;
        }
        return uint.Parse(digits);
    }

    static Character CharacterOf(PlayerSession session, string nickname)
    {
        lock (session.Server.Sync)
            return session.Server.Accounts.FindByNickName(nickname).Character;
    }

    [Fact]
    public void ClassicScoresTheKeysTypedAndShowsTheResultInTheWaitingRoom()
    {
        using (var session = new PlayerSession())
        {
            var player = session.InLobby("Classic1");
            // Ten experience short of level 2 (leveltable's 1,000), which the next login brings: any score levels up.
            lock (session.Server.Sync)
                CharacterOf(session, "Classic1").Exp = 990;
            player = session.LogInAgain(player);
            player.CreateRoom();
            player.Send("click START_BUTTON/StartButton");
            Assert.Contains("CLASSIC_KEYNOTEBAR", player.WaitForScreen("CLASSIC_KEYNOTEBAR", 120));
            // The bar shows the key each note asks for: the first slot's first key, pressed, turns to its success.
            const string firstKey = "CLASSIC_KEYNOTEBAR/Bar/Slot0/Key0";
            string key = player.Sprite(firstKey);
            for (int i = 0; i < 200 && !key.StartsWith("key_"); i++)
            {
                player.Send("wait 0.1");
                key = player.Sprite(firstKey);
            }
            Assert.StartsWith("key_", key);
            string shown = key;
            for (int i = 0; i < 100 && shown == key; i++)
            {
                player.Send("key " + (key == "key_right" || key == "key_down" ? "D" : "A") + "\nwait 0.1");
                shown = player.Sprite(firstKey);
            }
            Assert.Equal(key + "_success", shown);
            // The board shows the player's row: his name, first, his own mark, and his score rising as he plays.
            string board = player.Screen();
            for (int i = 0; i < 50 && board.Contains("Score1/m_ScoreLabel: 0\n"); i++)
            {
                player.Send("key A\nwait 0.1\nkey D\nwait 0.1");
                board = player.Screen();
            }
            Assert.Contains("CLASSIC_SCORE/Score1/m_NameLabel: Classic1", board);
            Assert.Matches(@"CLASSIC_SCORE/Score1/m_ScoreLabel: [1-9]", board);
            Assert.Equal("rank_1", player.Sprite("CLASSIC_SCORE/Score1/m_RankSprite"));
            player.Send("until CLASSIC_SCORE/Score1/m_PlayerMark 0");
            Assert.DoesNotContain("no active object CLASSIC_SCORE", player.Output);
            // Another player's record of the song, above this game's score: the result tags the score the player's best, not the top.
            lock (session.Server.Sync)
                (session.Server.Accounts.Find("rival", true).Character = new Character("Rival", 3)).ClassicScores[session.Server.Ingame.GameOf(1).MusicId] = new Score { HighScore = 999999 };
            Play(player, "CLASSIC_KEYNOTEBAR");
            // The game's experience reaches level 2 or more (a score of 15,100 or more reaches 3): the result shows the new level.
            uint score = ResultScore(player);
            Assert.Equal("result_score_graph_tag_mybest", player.Sprite("m_Player/m_RecordSprite"));
            Character ch = CharacterOf(session, "Classic1");
            Assert.True(score > 0);
            Assert.Equal(score, ch.ClassicScores.Values.Single().HighScore);
            Assert.Equal(990 + score / 10, ch.Exp);
            Assert.True(ch.Level >= 2);
            Assert.Matches(@"GAMERESULT/m_Player/m_Nickname: Lv\. " + ch.Level + @"\.? Classic1", player.WaitForScreen("m_Nickname: Lv. " + ch.Level, 30));
            // The song played counts for the event tab's 'First song' (quest 3).
            Assert.Equal(1u, ch.Quests.Single(q => q.Id == 3).Count);
            player.Quit();
        }
    }

    /// <summary> Team survival classic started by the host (NAMEHost, team A) with a guest (NAMEGuest) ready in team B: host, guest. </summary>
    static PlayerSession.Player[] TeamSurvival(PlayerSession session, string name, bool watched = false)
    {
        var guest = session.InLobby(name + "Guest");
        var host = InRoom(session, name + "Host");
        guest.JoinByNumber(1);
        Assert.Contains("m_NameLabel: " + name + "Host", guest.WaitForScreen("m_NameLabel: " + name + "Host", 60));
        Assert.Contains("m_NameLabel: " + name + "Guest", host.WaitForScreen("m_NameLabel: " + name + "Guest", 60));
        session.ChooseMode(host, "TeamClassic", GAMEMODE.TEAM_CLASSIC);
        guest.Send("wait 2\nclick m_TeamBButton\nclick StartButton\nwait 2");
        guest.Screen();
        var players = new List<PlayerSession.Player> { host, guest };
        if (watched)
        {
            players.Add(session.InLobby(name + "Watcher"));
            players[2].Watch(name + "Host", name + "Watcher");
        }
        host.Send("wait 1\nclick START_BUTTON/StartButton");
        return players.ToArray();
    }

    [Fact]
    public void TeamSurvivalClassicPlaysTwoTeamsToTheirResult()
    {
        using (var session = new PlayerSession())
        {
            var players = TeamSurvival(session, "Ts", true);
            var host = players[0];
            var guest = players[1];
            var watcher = players[2];
            // A player runs its frames only on commands: the guest's and the watcher's run on by themselves while the host is driven.
            guest.Send("until CLASSIC_KEYNOTEBAR 180");
            watcher.Send("until CLASSIC_KEYNOTEBAR 180");
            // First the three type in step (the watcher plays along), a second at a time, until the host's row on the team board has a score: each
            // team's row shows its player's name, score and rank, and the count row each team's players still in, its
            // total and the trophy on the team ahead.
            Assert.Contains("CLASSIC_KEYNOTEBAR", host.WaitForScreen("CLASSIC_KEYNOTEBAR", 120));
            // The watcher's game may load later than the host's: he types on until his own row has a score too.
            string board = "", watching = "";
            for (int i = 0; i < 15 && !(Regex.IsMatch(board, @"TeamA/Slot0/ScoreLabel: [1-9]") && Regex.IsMatch(watching, @"m_ObserverSlot/Score/ScoreLabel: [1-9]")); i++)
            {
                foreach (var p in players)
                    p.Send(string.Join("\n", Enumerable.Repeat("key A\nwait 0.1\nkey D\nwait 0.1", 5)));
                guest.Settle();
                watching = watcher.Screen();
                board = host.Screen();
            }
            Assert.Contains("TeamA/Slot0/UserNameLabel: TsHost", board);
            Assert.Contains("TeamB/Slot0/UserNameLabel: TsGuest", board);
            Assert.Matches(@"rank_survival_red_1", host.Sprite("TeamA/Slot0/RankSprite"));
            Assert.Matches(@"rank_survival_blue_\d", host.Sprite("TeamB/Slot0/RankSprite"));
            Assert.Matches(@"Count/RedCount: [01]\n", board);
            string red = Regex.Match(board, @"Count/RedScore: ([\d,]+)").Groups[1].Value, blue = Regex.Match(board, @"Count/BlueScore: ([\d,]+)").Groups[1].Value;
            Assert.Equal(Regex.Match(board, @"TeamA/Slot0/ScoreLabel: (\d+)").Groups[1].Value, red.Replace(",", ""));
            Assert.Equal(Regex.Match(board, @"TeamB/Slot0/ScoreLabel: (\d+)").Groups[1].Value, blue.Replace(",", ""));
            // The trophy shown on the frame the scores first differ draws its first frame on the next (TS_Trophy.Start).
            host.Send("wait 0.1");
            if (red != blue)
                Assert.StartsWith("rank_survival_trophy_", host.Sprite("Count/Trophy"));
            // The guest types nothing until a round ends (the next board waits for its report): the round brings both rows back
            // in, and the count row with them. Then both run on to their results (the song is nearly over).
            IngameHandlers.Game game;
            lock (session.Server.Sync)
                game = session.Server.Ingame.GameOf(1);
            int rounds = game.Rounds;
            for (int i = 0; i < 100 && game.Rounds == rounds; i++)
            {
                host.Send("key A\nwait 0.1\nkey D\nwait 0.1");
                guest.Send("wait 0.2");
                watcher.Send("wait 0.2");
                host.Settle();
                guest.Settle();
            }
            Assert.NotEqual(rounds, game.Rounds);
            host.Send("wait 0.2");
            board = host.Screen();
            Assert.DoesNotContain("_out", host.Sprite("TeamA/Slot0/RankSprite") + host.Sprite("TeamB/Slot0/RankSprite"));
            Assert.Contains("Count/RedCount: 1\n", board);
            Assert.Contains("Count/BlueCount: 1\n", board);
            guest.Send("until m_Player/m_RecordGauge/CurrentScore 180");
            // The watcher, who typed with the players and then no more, keeps his score to his result: each report adds that
            // mission's own score, nothing for a miss (before, his running totals were added up, and grew with each miss).
            // His row is read each half second until his result is up (his game runs only while he is sent commands).
            uint watched = 0;
            for (int i = 0; i < 240; i++, watcher.Send("wait 0.5"))
            {
                string seen = watcher.Screen();
                if (seen.Contains("m_Player/m_Nickname: Lv."))
                    break;
                Match row = Regex.Match(seen, @"m_ObserverSlot/Score/ScoreLabel: (\d+)");
                if (row.Success)
                    watched = uint.Parse(row.Groups[1].Value);
            }
            Assert.NotEqual(0u, watched);
            watcher.Send("until m_Player/m_RecordGauge/CurrentScore 180");
            uint hostScore = ResultScore(host), guestScore = ResultScore(guest);
            // His result (its score label left empty) shows his name and that score, then the waiting room.
            Assert.Contains("m_Player/m_Nickname: Lv. 1 TsWatcher", watcher.WaitForScreen("m_Player/m_Nickname: Lv.", 60));
            Assert.Equal(watched, BoardScore(watcher, -1));
            Assert.Contains("START_BUTTON/StartButton", watcher.WaitForScreen("START_BUTTON/StartButton", 60));
            Assert.True(hostScore + guestScore > 0);
            // The board shows each player's score, the other's too.
            Assert.Equal(new[] { hostScore, guestScore }.OrderBy(x => x), new[] { BoardScore(host, 0), BoardScore(host, 1) }.OrderBy(x => x));
            Assert.Equal(hostScore / 10, CharacterOf(session, "TsHost").Exp);
            Assert.Equal(guestScore / 10, CharacterOf(session, "TsGuest").Exp);
        }
    }

    [Fact]
    public void TeamSurvivalClassicWithNoKeyTypedEndsInADraw()
    {
        using (var session = new PlayerSession())
        {
            // No one types: each mission puts both out (no round won) and both end at 0, a draw that the server ranks
            // first for both. No screen shows a team's win, nor a row's trophy.
            var players = TeamSurvival(session, "Td");
            foreach (var p in players)
                p.Send("until m_Player/m_RecordGauge/CurrentScore 300");
            foreach (var p in players)
            {
                Assert.Equal(0u, ResultScore(p, 300));
                Assert.DoesNotContain("result_score_win", p.Sprite("m_Player/m_WinnerTeam"));
                Assert.Equal("result_slot_rank_1", p.Sprite("GAMERESULT/Board/Bar0/Rank"));
                Assert.Equal("result_slot_rank_1", p.Sprite("GAMERESULT/Board/Bar1/Rank"));
            }
        }
    }

    // Show me the beat, a class of its own so that it runs beside the other dance tests.
    public class ShowMeTheBeatGames
    {
        /// <summary>
        /// Show me the beat, four players in two teams of two (the host and the first guest in A, the others in B, chosen
        /// in the classic and kept through the change to the mode), and a fifth who moves to a watcher's seat, played to the
        /// result with team A's input alone (and the watcher's, for his own score): the result's scores, and every screen seen on the way.
        /// </summary>
        static uint[] ShowMeTheBeat(string name, string tab, GAMEMODE mode, string gameScreen, string input, out string seen)
        {
            using (var session = new PlayerSession())
            {
                var players = Enumerable.Range(1, 4).Select(i => session.InLobby(name + i)).ToList();
                players[0].CreateRoom();
                session.ChooseMode(players[0], "SmtbClassic", GAMEMODE.SHOWMETHEBEAT_CLASSIC);
                for (int i = 1; i < 4; i++)
                {
                    players[i].JoinByNumber(1);
                    Assert.Contains("m_NameLabel: " + name + 1, players[i].WaitForScreen("m_NameLabel: " + name + 1, 60));
                    players[i].Send("wait 1\nclick " + (i == 1 ? "m_TeamAButton" : "m_TeamBButton") + "\nwait 1\nclick StartButton\nwait 1");
                    players[i].Screen();
                }
                players[0].WaitForScreen("m_NameLabel: " + name + 4, 20);
                var watcher = session.InLobby(name + "W");
                watcher.Watch(name + 1, name + "W");
                session.ChooseMode(players[0], tab, mode);
                players[0].Send("wait 2\nclick START_BUTTON/StartButton");
                // Each game loads on by itself until it plays: its start is a time on the clock that the server sends, and a
                // game that reads it over a second late (its frames held while the others' screens were read) stops loading.
                players.Concat(new[] { watcher }).ToList().ForEach(p => p.Send("until " + (mode == GAMEMODE.SHOWMETHEBEAT_CLASSIC ? "CLASSIC_KEYNOTEBAR/m_Count" : "Head") + " 120"));
                // All five run together a game second at a time, each giving its input while its game shows (the watcher plays along).
                List<string> screens = null;
                var all = new System.Text.StringBuilder();
                var watched = new System.Text.StringBuilder();
                for (int i = 0; i < 400 && (screens == null || !screens.All(s => s.Contains("m_RecordGauge/CurrentScore:"))); i++)
                    screens = players.Concat(new[] { watcher }).Select((p, n) =>
                    {
                        string screen = p.Screen();
                        (n < 4 ? all : watched).Append(screen);
                        // A team B player reads the last digits of team A's and team B's beats, and team A's crazy digits (shown about
                        // a second), each half second of her game.
                        for (int half = 0; n == 2 && half < 2; half++, p.Send("wait 0.5"))
                            if (screen.Contains("SMTB_Score/TeamB"))
                                all.AppendLine("TeamA " + p.Sprite("SMTB_Score/TeamA/m_BeatScore/D2") + " TeamB " + p.Sprite("SMTB_Score/TeamB/m_BeatScore/D3")
                                    + " Crazy " + p.Sprite("SMTB_Score/TeamA/m_User1CrazySlot/UnitSprite") + " " + p.Sprite("SMTB_Score/TeamA/m_User2CrazySlot/UnitSprite"));
                        if (n != 2)
                            p.Send(screen.Contains(gameScreen) && n != 3 ? input : "wait 1");
                        return screen;
                    }).ToList();
                seen = all.ToString();
                // The watcher's row, with the watcher's own name and score, is on the watcher's board alone; his result is his own.
                Assert.DoesNotContain("SMTB_Score/m_Observer", seen);
                Assert.Contains("SMTB_Score/m_Observer/m_NameLabel: " + name + "W", watched.ToString());
                Assert.Matches(@"SMTB_Score/m_Observer/Score/ScoreLabel: \d", watched.ToString());
                Assert.Contains("GAMERESULT/m_Player/m_Nickname: Lv. 1 " + name + "W", watched.ToString());
                uint[] scores = players.Select(p => ResultScore(p, 10)).ToArray();
                players.Concat(new[] { watcher }).ToList().ForEach(p => p.Quit());
                return scores;
            }
        }

        [Fact]
        public void ShowMeTheBeatClassicPlaysToItsResult()
        {
            string seen;
            // Team A types while the score board shows, through each mission (the keynote bar's keys are sprites, which the screen does not list).
            Assert.Contains(ShowMeTheBeat("Smtb", "SmtbClassic", GAMEMODE.SHOWMETHEBEAT_CLASSIC, "SMTB_UI/SMTB_Score",
                string.Join("\n", Enumerable.Repeat("key A\nwait 0.1\nkey D\nwait 0.1", 5)), out seen), s => s > 0);
            // Each team's beats in its own row, the player's own team's alone in its colour.
            Assert.Matches(@"TeamA smtb_score_num[1-9]", seen);
            Assert.Contains("TeamB smtb_score_my_num0", seen);
        }

        [Fact]
        public void ShowMeTheBeatBubblePlaysToItsResult()
        {
            string seen;
            Assert.Contains(ShowMeTheBeat("Smtbb", "SmtbBubble", GAMEMODE.SHOWMETHEBEAT_BUBBLE, "SMTB_UI/SMTB_Score",
                string.Join("\n", Enumerable.Repeat("until Head 1\nwait 0.69\nclick Head", 2)), out seen), s => s > 0);
            // The server judged the missions' board: team A, alone to play, took the beats, which showed as its win,
            // the first mission's too.
            Assert.Matches(@"m_WinAddBeat: \d", seen);
            Assert.NotEqual("0", Regex.Match(seen, @"m_WinAddBeat: (\d+)").Groups[1].Value);
            // Team A taps the bubbles at their time (0.69 s after they show), some Crazy: the server passed them on to the team's row.
            Assert.Matches(@"Crazy .*rank_combo_num\d", seen);
        }
    }

    // The ranking match, a class of its own so that it runs beside the other dance tests.
    public class RankingMatches
    {
        [Fact]
        public void RankingMatchPutsTwoPlayersInOneRoomAndPlaysToTheResult()
        {
            using (var session = new PlayerSession())
            {
                var first = session.InLobby("Rank1");
                var second = session.InLobby("Rank2");
                // The lobby's ranking match button: the mode chosen the first time, then the ranking room of the grade.
                const string match = "wait 1\nclick Button/RankingMatchButton\nuntil RANKING_MATCH_MODE/ClassicButton 30\nclick RANKING_MATCH_MODE/ClassicButton";
                first.Send(match);
                Assert.Contains("RightCount: 1 / 6", first.WaitForScreen("RightCount: 1 / 6", 60));
                second.Send(match);
                Assert.Contains("RightCount: 2 / 6", second.WaitForScreen("RightCount: 2 / 6", 60));
                // The guest readies by itself; the master starts when the room's time is over.
                second.Send("until CLASSIC_KEYNOTEBAR 240");
                first.Send("until CLASSIC_KEYNOTEBAR 240");
                // The second types a few keys and leaves mid-song: the first plays it out.
                uint money = CharacterOf(session, "Rank2").GameMoney;
                Play(first, "CLASSIC_KEYNOTEBAR");
                Assert.Contains("CLASSIC_KEYNOTEBAR", second.WaitForScreen("CLASSIC_KEYNOTEBAR", 120));
                second.Send(string.Join("\n", Enumerable.Repeat("key A\nwait 0.1\nkey D\nwait 0.1", 20)));
                second.Quit();
                string screen = first.WaitForScreen("m_RecordGauge/CurrentScore:", 180);
                Match m = Regex.Match(screen, @"m_Player/m_RecordGauge/CurrentScore: ([\d,]+)");
                Assert.True(m.Success, screen);
                uint score = uint.Parse(m.Groups[1].Value.Replace(",", ""));
                Assert.True(score > 0);
                Assert.Equal(score / 10, CharacterOf(session, "Rank1").Exp);
                // The one who left is not on the result's board, and gets nothing.
                first.Send("wait 2");
                screen = first.Screen();
                Assert.Contains("Board/Bar0/Nickname: ", screen);
                Assert.DoesNotMatch(@"Board/Bar\d/Nickname: [^\n]*Rank2", screen);
                Character left = CharacterOf(session, "Rank2");
                Assert.Equal(0u, left.Exp);
                Assert.Equal(money, left.GameMoney);
                Assert.Equal(0u, left.LadderPoint);
                // Asked again from the lobby (tapped again while the lobby's loading takes no tap), the lobby's end takes the
                // result with it and the ranking room's loading view shows the grade's own name.
                lock (session.Server.Sync)
                    CharacterOf(session, "Rank1").LadderGrade = 5;
                first.Send("until ROOM_LIST/Button/RankingMatchButton 120");
                for (int i = 0; i < 10 && !screen.Contains("RankingMatchRoomLoading/GroupLabel"); i++)
                {
                    first.Send("click Button/RankingMatchButton\nuntil RankingMatchRoomLoading/GroupLabel 10\nwait 0.1");
                    screen = first.Screen();
                }
                Assert.Contains("RankingMatchRoomLoading/GroupLabel: Silver II - 1", screen);
                Assert.DoesNotContain("GAMERESULT", screen);
            }
        }

        [Fact]
        public void RankingMatchOfGoldGradesPairsTwoPlayersOneOnOne()
        {
            using (var session = new PlayerSession())
            {
                var first = session.InLobby("Versus1");
                var second = session.InLobby("Versus2");
                // Gold grades (7 and up) are matched one on one by the server, which the first asker's room then holds.
                lock (session.Server.Sync)
                    foreach (string name in new[] { "Versus1", "Versus2" })
                        session.Server.Accounts.FindByNickName(name).Character.LadderGrade = 7;
                const string match = "wait 1\nclick Button/RankingMatchButton\nuntil RANKING_MATCH_MODE/ClassicButton 30\nclick RANKING_MATCH_MODE/ClassicButton";
                // Cancel closes the matching popup; the mode chosen, the button asks again at once.
                first.Send(match);
                Assert.Contains("RANKING_MATCH_POPUP/CancelButton", first.WaitForScreen("RANKING_MATCH_POPUP/CancelButton", 30));
                first.Send("click RANKING_MATCH_POPUP/CancelButton\nwait 2");
                Assert.DoesNotContain("RANKING_MATCH_POPUP", first.Screen());
                // The first asks before the second (the one who asked first makes the room, the other is invited).
                first.Send("wait 1\nclick Button/RankingMatchButton");
                Assert.Contains("RANKING_MATCH_POPUP/CancelButton", first.WaitForScreen("RANKING_MATCH_POPUP/CancelButton", 30));
                Assert.Contains("GroupLabel: Gold I - 1", first.WaitForScreen("GroupLabel: Gold I - 1", 30));
                second.Send(match);
                // Only the first types the keys: it wins the match and its ladder points.
                second.Send("until CLASSIC_KEYNOTEBAR 180\nwait 200");
                // The versus shows its V, and the S once the V's tween has ended, not before.
                int start = first.Output.Length;
                first.Send("until RANKING_MATCH_RESULT/VSprite 120\nuntil RANKING_MATCH_RESULT/SSprite 0");
                first.Settle();
                Assert.DoesNotContain("no active object RANKING_MATCH_RESULT/VSprite", first.Output.Substring(start));
                Assert.Contains("no active object RANKING_MATCH_RESULT/SSprite in time", first.Output.Substring(start));
                start = first.Output.Length;
                first.Send("until RANKING_MATCH_RESULT/SSprite 3");
                first.Settle();
                Assert.DoesNotContain("no active object", first.Output.Substring(start));
                // The song is short and its result shows a few seconds: the keys go a second at a time between looks.
                string screen = first.WaitForScreen("CLASSIC_KEYNOTEBAR", 120);
                for (int i = 0; i < 240 && !screen.Contains("(+10)"); i++)
                {
                    first.Send(string.Join("\n", Enumerable.Repeat("key A\nwait 0.1\nkey D\nwait 0.1", 5)));
                    screen = first.Screen();
                }
                Assert.Contains("Versus1", screen);
                Assert.Contains("(+10)", screen);
                // The win grows by its tween, whose end plays the win effect.
                Assert.Equal("rank_result_win", first.Sprite("RANKING_MATCH_RESULT/ResultSprite"));
                first.Send("wait 2");
                Assert.DoesNotContain("ViewButton", first.Output);
                Character one = CharacterOf(session, "Versus1"), two = CharacterOf(session, "Versus2");
                Assert.True(one.Exp > 0);
                Assert.Equal(10u, one.LadderPoint);
                Assert.Equal(0u, two.LadderPoint);
                // Back in the lobby, the popup counts the day's ranking games.
                first.Send("until ROOM_LIST/Button/RankingMatchButton 60\nwait 1\nclick Button/RankingMatchButton");
                Assert.Contains("Today: 1", first.WaitForScreen("RANKING_MATCH_POPUP/Today: 1", 30));
                // The score gap is shown in the one-on-one rank's digits throughout.
                Assert.DoesNotContain("IndexOutOfRangeException", first.Output);
            }
        }
    }
}
