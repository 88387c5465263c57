using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using GameServer;
using Xunit;

// Issue 13's jobs, the quiz modes, played from the player against the server stand-in with the answers typed.
public class QuizTests
{
    /// <summary> The right answer of each question of the quiz table, by the question's text. </summary>
    static Dictionary<string, string> Answers(PlayerSession session)
    {
        return File.ReadLines(Path.Combine(session.Server.DataDir, "Bundles", "binarytable", "quizTable.txt"))
            .Select(l => l.Split('\t')).Where(c => c.Length > 4 && c[0].All(char.IsDigit))
            .ToDictionary(c => c[3], c => c[4].Split('|')[0]);
    }

    static string Question(string screen)
    {
        Match m = Regex.Match(screen, @"lbQuestion: (.+)");
        return m.Success ? m.Groups[1].Value.Trim() : null;
    }

    /// <summary> Runs the game until a question of the table shows; the screen then. </summary>
    static string WaitForQuestion(PlayerSession.Player player, Dictionary<string, string> answers, int seconds)
    {
        string screen = player.Screen();
        for (int i = 0; i < seconds && !answers.ContainsKey(Question(screen) ?? ""); i++)
        {
            player.Send("wait 1");
            screen = player.Screen();
        }
        Assert.True(answers.ContainsKey(Question(screen) ?? ""), screen);
        return screen;
    }

    /// <summary> Taps the answer as a player would: O or X, the choice that reads it, or its letters and the accept button. </summary>
    static void Answer(PlayerSession.Player player, string screen, string answer)
    {
        if (answer == "O" || answer == "X")
        {
            player.Send("click " + answer + "Button");
            return;
        }
        List<string> choices = Labels(screen, "goObjectiveList/Button[^/]*/Content");
        if (choices.Contains(answer))
        {
            player.Send("click Choice" + (choices.IndexOf(answer) + 1));
            return;
        }
        List<string> letters = Labels(screen, "goSubjectiveList/Button[^/]*/Label");
        foreach (char c in answer)
        {
            int i = letters.IndexOf(c.ToString());
            letters[i] = null;
            player.Send("click Letter" + (i + 1));
        }
        player.Send("click AcceptButton");
    }

    /// <summary> Runs all the players' games together, a second at a time, until each screen shows the text; the screens. </summary>
    static List<string> RunAll(List<PlayerSession.Player> players, string text, int seconds)
    {
        List<string> screens = players.Select(p => p.Screen()).ToList();
        for (int i = 0; i < seconds && screens.Any(s => !s.Contains(text)); i++)
        {
            players.ForEach(p => p.Send("wait 1"));
            screens = players.Select(p => p.Screen()).ToList();
        }
        return screens;
    }

    /// <summary> Runs all the players' games together until each shows a question of the table other than the last; the screens. </summary>
    static List<string> NextQuestion(List<PlayerSession.Player> players, Dictionary<string, string> answers, string last)
    {
        List<string> screens = null;
        for (int i = 0; i < 90 && (screens == null || screens.Any(s => Question(s) == last || !answers.ContainsKey(Question(s) ?? ""))); i++)
        {
            players.ForEach(p => p.Send("wait 1"));
            screens = players.Select(p => p.Screen()).ToList();
        }
        Assert.All(screens, s => Assert.True(answers.ContainsKey(Question(s) ?? ""), s));
        return screens;
    }

    /// <summary>
    /// Runs all the players' games a fifth of a second at a time until the first one's two desks both show a place (the
    /// answer, which hides them, shows a second and a half after the last answer); the places, sorted.
    /// </summary>
    static IEnumerable<string> Places(List<PlayerSession.Player> players)
    {
        string[] places = null;
        for (int i = 0; i < 25 && (places == null || places.Contains("-")); i++)
        {
            players.ForEach(p => p.Send("wait 0.2"));
            places = new[] { players[0].Sprite("spOrder#1"), players[0].Sprite("spOrder#2") };
        }
        return places.OrderBy(x => x);
    }

    static List<string> Labels(string screen, string path)
    {
        return Regex.Matches(screen, path + @": (.*)").Cast<Match>().Select(m => m.Groups[1].Value.Trim()).ToList();
    }

    // The tower's character (and the examiner's) loads its body and its clips from the encrypted animation bundles.
    [Fact]
    public void TheIQTowerClimbsOnARightAnswerAndResurrectsOnAWrongOne()
    {
        using (var session = new PlayerSession())
        {
            Dictionary<string, string> answers = Answers(session);
            var player = session.InLobby("Tower1");
            Account account = session.Server.Accounts.FindByNickName("Tower1");
            lock (session.Server.Sync)
                account.Character.Gold = 40;
            player.Send("click IQTower");
            Assert.Contains("lbCurrntFloor: 0F", player.WaitForScreen("goMainLobby/ChallengeButton", 60));

            player.Send("click ChallengeButton");
            string screen = player.WaitForScreen("goChallenge/OButton", 20);
            Assert.DoesNotContain("lbCurrntFloor", screen);
            string right = answers[Question(screen)];
            player.Tap(right == "O" ? "OButton" : "XButton");
            screen = player.WaitForScreen("goMainLobby/ChallengeButton", 60);
            Assert.Contains("lbCurrntFloor: 1F", screen);
            Assert.DoesNotContain("lbQuestion", screen);
            // The try cost the first floor's gold; the next costs the second's, as the lobby shows it.
            Assert.Contains("lbChallengeGold: 20", screen);
            Assert.Equal(1u, account.Character.MaxIQ);
            Assert.Equal(30u, account.Character.Gold);

            // A wrong answer is judged wrong: the day's resurrection keeps the floor.
            player.Send("click ChallengeButton");
            right = answers[Question(player.WaitForScreen("goChallenge/OButton", 20))];
            player.Tap(right == "O" ? "XButton" : "OButton");
            screen = player.WaitForScreen("goMainLobby/ChallengeButton", 90);
            Assert.Contains("lbCurrntFloor: 1F", screen);
            Assert.Equal(1u, account.Character.CurrentIQ);
            Assert.Equal(10u, account.Character.Gold);
            // Ten gold is short of the next try's twenty: the tower says so and asks no question.
            player.Send("click ChallengeButton");
            Assert.Contains("Not enough gold.", player.WaitForScreen("Not enough gold.", 10));
            Assert.Equal(10u, account.Character.Gold);

            // Back in the lobby, the ranking's IQ tab shows the best floor.
            player.Send("click IQTOWER_UI/ExitButton");
            player.WaitForScreen("POPUP_YESORNO/m_YesButton", 10);
            player.Send("click UI Root/POPUP_YESORNO/m_YesButton");
            Assert.Contains("MENU_BAR_LOBBY/RankingButton", player.WaitForScreen("MENU_BAR_LOBBY/RankingButton", 60));
            player.Send("click RankingButton");
            player.Send("wait 2");
            player.Send("click IQTab");
            Assert.Contains("RANKING_UI/Row1: 1. Tower1 IQ.1", player.WaitForScreen("Row1: 1. Tower1 IQ.1", 20));
            player.Quit();
        }
    }

    [Fact]
    public void TheQuizEventEliminatesOnAWrongAnswerAfterARightOneAndTheLobbySeesTheNextOpen()
    {
        using (var session = new PlayerSession())
        {
            Dictionary<string, string> answers = Answers(session);
            var player = session.InLobby("Survivor1");
            var waiter = session.InLobby("Waiter1");
            Account account = session.Server.Accounts.FindByNickName("Survivor1");
            waiter.Send("click IQTower");
            waiter.WaitForScreen("goMainLobby/ChallengeButton", 60);
            player.Send("click QuizEvent");
            // The first one in counts down to the start, though the news its lobby had is old by then.
            string screen = player.WaitForScreen("m_ProgressLabel: Start in", 30);
            Assert.Contains("m_Text2: Survive twelve questions to share the prize.", screen);
            player.WaitForScreen("m_LuckyPopup/LuckyNumber7", 60);
            player.Send("click LuckyNumber7");

            screen = WaitForQuestion(player, answers, 60);
            // The lucky number's notice went with its popup.
            Assert.DoesNotContain("m_LuckyPopupNotice", screen);
            // Another player, back from the IQ tower (its lobby loaded again), sees the event under way and cannot enter it.
            waiter.Send("click IQTOWER_UI/ExitButton\nwait 1\nclick UI Root/POPUP_YESORNO/m_YesButton");
            Assert.Contains("QuizMenu/QuizEvent: Quiz event on:", waiter.WaitForScreen("QuizMenu/QuizEvent: Quiz event on:", 60));
            waiter.Tap("QuizEvent");
            Assert.Contains("The quiz event cannot be entered now.", waiter.WaitForScreen("The quiz event cannot be entered now.", 10));
            Answer(player, screen, answers[Question(screen)]);

            // The second question is left unanswered: no answer in time is wrong, and the only player is out.
            WaitForQuestion(player, answers, 60);
            screen = player.WaitForScreen("POPUP_OK/Substance", 40);
            Assert.Contains("you are out of the quiz event", screen);
            // The right answer filled the coupon gauge by a tenth; the lucky number taken before the start stays shown.
            Assert.Contains("m_Coupon/m_Label: 100[", player.WaitForScreen("m_Coupon/m_Label: 100[", 40));
            Assert.Contains("m_LuckyNum: 7", screen);
            Assert.Equal(100u, account.Character.CouponGauge);
            // With nobody left the event ends: its result, no prize, and the way out.
            Assert.Contains("m_EtcGroup/m_Reward/m_Label: 0", player.WaitForScreen("m_ProgressLabel: Leave in", 40));
            // The lobby shows the next event open for entry, and the waiting player's tap enters it.
            Assert.Contains("QuizMenu/QuizEvent: Quiz event: 1 min left to enter, 0 in", waiter.WaitForScreen("left to enter, 0 in", 20));
            waiter.Tap("QuizEvent");
            Assert.Contains("m_LuckyPopup/LuckyNumber7", waiter.WaitForScreen("m_LuckyPopup/LuckyNumber7", 60));
            player.Quit();
            waiter.Quit();
        }
    }

    // Three players answer right up to a typed question, where the last one, first to answer, gives it reversed:
    // the statistics rank the answer two gave above the one given first.
    [Fact]
    public void TheQuizEventIsEnteredBackFromTheIQTowerAndRanksTheTypedAnswersMostGivenFirst()
    {
        using (var session = new PlayerSession())
        {
            Dictionary<string, string> answers = Answers(session);
            List<string> typed = File.ReadLines(Path.Combine(session.Server.DataDir, "Bundles", "binarytable", "quizTable.txt"))
                .Where(l => l.Contains("\tSUBJECTIVE\t")).Select(l => l.Split('\t')[3]).ToList();
            var players = new[] { "Rank1", "Rank2", "Rank3" }.Select(n => session.InLobby(n)).ToList();
            // One has been up the IQ tower first (no enter-lobby request on the way back): it enters all the same.
            players[0].Send("click IQTower");
            players[0].WaitForScreen("goMainLobby/ChallengeButton", 60);
            players[0].Send("click IQTOWER_UI/ExitButton\nwait 1\nclick UI Root/POPUP_YESORNO/m_YesButton");
            Assert.Contains("QuizMenu/QuizEvent: Quiz event", players[0].WaitForScreen("QuizMenu/QuizEvent: Quiz event", 60));
            players.ForEach(p => p.Send("click QuizEvent"));
            Assert.All(RunAll(players, "m_LuckyPopupNotice", 30), s => Assert.Contains("m_LuckyPopupNotice", s));
            string quiz = null;
            for (int turn = 0; turn < 12 && !typed.Contains(quiz ?? ""); turn++)
            {
                List<string> screens = NextQuestion(players, answers, quiz);
                quiz = Question(screens[0]);
                // The three answer at once: a question counts its ten seconds by the clock.
                Parallel.For(0, 3, i => Answer(players[i], screens[i], i == 2 && typed.Contains(quiz) ? new string(answers[quiz].Reverse().ToArray()) : answers[quiz]));
            }
            string shown = RunAll(players, "m_Statistics/Answer2: 2", 30)[0];
            Assert.Contains("m_Statistics/Answer1: 1위 " + answers[quiz], shown);
            Assert.Contains("m_Statistics/Answer2: 2위 " + new string(answers[quiz].Reverse().ToArray()), shown);

            // The third is out: a question now ends once the two still in answered it, not at the out one's time-out ten
            // seconds on, and its statistics count them alone (up to one that is not typed, whose right answer has 100%).
            for (int turn = 0; turn < 3 && typed.Contains(quiz); turn++)
            {
                List<string> screens = NextQuestion(players, answers, quiz);
                quiz = Question(screens[0]);
                Parallel.For(0, 2, i => Answer(players[i], screens[i], answers[quiz]));
                string seen = typed.Contains(quiz) ? "m_Statistics/Answer1: 1위 " + answers[quiz] : "100%";
                Assert.Contains(seen, RunAll(players, seen, 5)[0]);
            }

            // The second leaves the next question unanswered and is out too: the one left of three plays on to the twelfth
            // question, as the waiting room's rule reads, and has the whole prize as the only survivor.
            Account last = session.Server.Accounts.FindByNickName("Rank1");
            uint gold = last.Character.Gold;
            string screen = players[0].Screen(), no = null;
            // The games run on half a second at a time.
            for (int i = 0; i < 800 && !screen.Contains("m_ProgressLabel: Leave in"); i++)
            {
                if (answers.ContainsKey(Question(screen) ?? "") && Question(screen) != quiz)
                {
                    quiz = Question(screen);
                    no = Regex.Match(screen, @"lbNo: (.+)").Groups[1].Value.Trim();
                    Answer(players[0], screen, answers[quiz]);
                }
                players.ForEach(p => p.Send("wait 0.5"));
                screen = players[0].Screen();
            }
            Assert.True(no == "No. 12", no + "\n" + screen);
            Assert.Contains("m_EtcGroup/m_Reward/m_Label: 1,000", screen);
            Assert.Equal(gold + QuizHandlers.SurvivalPrizePool, last.Character.Gold);
            players.ForEach(p => p.Quit());
        }
    }

    // Quiz king, a class of its own so that it runs beside the quiz event's tests.
    public class King
    {
        // The desks load as encrypted accessory bundles; the answer is judged by the server, whose gold the desk shows. A
        // watcher sees the game to its end, the player paid and ranked alone.
        [Fact]
        public void QuizKingFromARoomJudgesTheTypedAnswerAndCountsItsGold()
        {
            using (var session = new PlayerSession())
            {
                Dictionary<string, string> answers = Answers(session);
                var player = session.InLobby("King1");
                Account account = session.Server.Accounts.FindByNickName("King1");
                uint money = account.Character.GameMoney;
                player.CreateRoom();
                session.ChooseMode(player, "QuizKing", GAMEMODE.QUIZ_KING);
                var watcher = session.InLobby("King1W");
                watcher.Watch("King1", "King1W");
                var both = new List<PlayerSession.Player> { player, watcher };

                player.Send("click START_BUTTON/StartButton");
                RunAll(both, "lbNo: No. 1", 120);
                List<string> screens = NextQuestion(both, answers, null);
                string screen = screens[0];
                Assert.Equal(Question(screen), Question(screens[1]));
                string prize = Regex.Match(screen, @"lbPrizeMoney: (\d+)").Groups[1].Value;
                // No chance: the chance's panel and its roulette are not there.
                Assert.DoesNotContain("quizChancePanel/", screen);
                Answer(player, screen, answers[Question(screen)]);
                // The right answer, the first of the room's one player, earned the prize shown; the desk counts it, the watcher's too.
                Assert.Contains("lbAccumulateScore: " + prize, RunAll(both, "lbAccumulateScore: " + prize, 60)[1]);
                Assert.Equal(uint.Parse(prize), account.Character.Gold);
                // The desk's balloon shows it right, and goes with all it holds after its six seconds.
                Assert.Equal("balloon_success", player.Sprite("spBack"));
                both.ForEach(p => p.Send("wait 7"));
                Assert.Equal("-", player.Sprite("spBack"));
                Assert.DoesNotContain("/lbText:", player.Screen());
                // The other eleven go unanswered (no answer in time is wrong); after the twelfth the result window shows the
                // player's record, its one right answer.
                RunAll(both, "GAMERESULT/m_QuizMenu/lbOX_RightAnswer: ", 400);
                both.ForEach(p => p.Send("wait 2"));
                screen = player.Screen();
                Assert.Matches("RightAnswer: [1-9]", screen);
                // The result board's one row shows the gold won, and as its beat the purse's gain: none, no beat being paid.
                Assert.Equal(uint.Parse(prize), DanceTests.BoardScore(player, 0));
                Assert.Contains("Board/Bar0/Beat: " + (account.Character.GameMoney - money), screen);
                Assert.DoesNotMatch(@"Board/Bar1/Nickname: \S", screen);
                Assert.Contains("GAMERESULT/Board/Bar0/Nickname: King1", watcher.Screen());
                // Back in the waiting room, its menu bar shows the gold won.
                Assert.Contains("MENU_BAR_WAITINGROOM/m_HideRoot/m_Gold: " + prize, RunAll(both, "MENU_BAR_WAITINGROOM/m_HideRoot/m_Gold: ", 60)[0]);
                both.ForEach(p => p.Quit());
            }
        }

        // A guest whose game starts seconds after the host's still plays: the quiz is the room's two players, each question
        // starting once both asked for it, and both see the two-player prize and earn its gold by their order.
        [Fact]
        public void QuizKingWaitsForAGuestWhoseGameStartsLate()
        {
            using (var session = new PlayerSession())
            {
                Dictionary<string, string> answers = Answers(session);
                var host = session.InLobby("Early1");
                var guest = session.InLobby("Late1");
                host.CreateRoom();
                session.ChooseMode(host, "QuizKing", GAMEMODE.QUIZ_KING);
                guest.JoinByNumber(1);
                Assert.Contains("m_NameLabel: Early1", guest.WaitForScreen("m_NameLabel: Early1", 60));
                guest.Send("wait 1\nclick StartButton\nwait 1");
                guest.Screen();
                host.WaitForScreen("m_NameLabel: Late1", 20);
                host.Send("wait 2\nclick START_BUTTON/StartButton");
                // The host's game runs on alone while the guest's is held back.
                host.Send("wait 8");
                host.Screen();

                var players = new List<PlayerSession.Player> { host, guest };
                var screens = new List<string>();
                for (int i = 0; i < 150 && screens.Count(s => answers.ContainsKey(Question(s) ?? "")) < 2; i++)
                {
                    players.ForEach(p => p.Send("wait 1"));
                    screens = players.Select(p => p.Screen()).ToList();
                }
                Assert.All(screens, s => Assert.True(answers.ContainsKey(Question(s) ?? ""), s));
                string quiz = Question(screens[0]);
                Assert.Equal(quiz, Question(screens[1]));
                int difficulty = int.Parse(File.ReadLines(Path.Combine(session.Server.DataDir, "Bundles", "binarytable", "quizTable.txt"))
                    .Select(l => l.Split('\t')).First(c => c.Length > 5 && c[3] == quiz)[5]);
                var rewards = (Dictionary<int, QUIZ_REWARD_DATA>)TableFile.Read(Path.Combine(session.Server.DataDir, "Bundles", "binarytable", "tbl_quiz_gameresult_gold.txt")).Objects[0];
                int first = QuizHandlers.KingGold(rewards, 2, difficulty, 0, false), second = QuizHandlers.KingGold(rewards, 2, difficulty, 1, false);
                Assert.All(screens, s => Assert.Contains("lbPrizeMoney: " + first, s));

                // The host answers first, the guest second: each earns its place's gold of the two-player row. The first answer
                // is place 1 on its desk, and the prize shown is then the second's.
                Answer(host, screens[0], answers[quiz]);
                Assert.Contains("lbPrizeMoney: " + second, RunAll(players, "lbPrizeMoney: " + second, 10)[1]);
                Assert.Equal("table_rank1", guest.Sprite("spOrder#1"));
                Answer(guest, screens[1], answers[quiz]);
                // Both desks show their places until the answer shows; then their results, and no place.
                Assert.Equal(new[] { "table_rank1", "table_rank2" }, Places(players));
                RunAll(players, "lbAccumulateScore: " + second, 20);
                Assert.Equal("-", host.Sprite("spOrder#1"));
                Assert.Equal(new[] { "chance_icon_rank1", "chance_icon_rank2" }, new[] { host.Sprite("spRankIcon#1"), host.Sprite("spRankIcon#2") }.OrderBy(x => x));
                Assert.Equal((uint)first, session.Server.Accounts.FindByNickName("Early1").Character.Gold);
                Assert.Equal((uint)second, session.Server.Accounts.FindByNickName("Late1").Character.Gold);
                players.ForEach(p => p.Quit());
            }
        }
    }

    // The quiz chance, a class of its own so that it runs beside the other quiz tests.
    public class Chance
    {
        // The chance taken on the map before a question is its taker's: its roulette (no button of its own) spins by a tap on
        // the wheel, the taker's alone, on both screens; the other player's tap does nothing, his countdown runs on.
        [Fact]
        public void OnlyTheChancesHolderSpinsItsRouletteByATapOnIt()
        {
            using (var session = new PlayerSession())
            {
                var host = session.InLobby("Lucky1");
                var guest = session.InLobby("Other1");
                host.CreateRoom();
                session.ChooseMode(host, "QuizKing", GAMEMODE.QUIZ_KING);
                guest.JoinByNumber(1);
                Assert.Contains("m_NameLabel: Lucky1", guest.WaitForScreen("m_NameLabel: Lucky1", 60));
                guest.Send("wait 1\nclick StartButton\nwait 1");
                host.WaitForScreen("m_NameLabel: Other1", 20);
                host.Send("wait 2\nclick START_BUTTON/StartButton");
                var players = new List<PlayerSession.Player> { host, guest };
                Assert.Contains("btChance", RunAll(players, "btChance", 120)[0]);
                host.Tap("btChance");
                // Each game runs on its own to the chance: the other's first, whose countdown his tap leaves running.
                guest.Send("until quizChancePanel/Roulette 60\nclick quizChancePanel/Roulette\nwait 1");
                Assert.Matches("chance_roulette_count[1-5]", guest.Sprite("spCount"));
                string screen = guest.Screen();
                Assert.Contains("lbUserName: Lucky1", screen);
                Assert.DoesNotContain("RouletteButton", screen);
                host.Send("until quizChancePanel/Roulette 30\nclick quizChancePanel/Roulette\nwait 1");
                Assert.Equal("-", host.Sprite("spCount"));
                guest.Send("wait 1");
                Assert.Equal("-", guest.Sprite("spCount"));
                players.ForEach(p => p.Quit());
            }
        }
    }

    // Quiz teams, a class of its own so that it runs beside the other quiz tests.
    public class Teams
    {
        // Two teams of two: each team shares a desk, which counts the team's gold; the game plays its twelve questions to
        // the result window, which shows each player its own quiz record. A watcher sees the desks to the result.
        [Fact]
        public void QuizTeamsOfTwoShareADeskAndCountTheirGold()
        {
            using (var session = new PlayerSession())
            {
                Dictionary<string, string> answers = Answers(session);
                var players = new[] { "Pair1", "Pair2", "Pair3", "Pair4" }.Select(n => session.InLobby(n)).ToList();
                Account[] accounts = players.Select((p, i) => session.Server.Accounts.FindByNickName("Pair" + (i + 1))).ToArray();
                uint[] money = accounts.Select(a => a.Character.GameMoney).ToArray();
                players[0].CreateRoom();
                session.ChooseMode(players[0], "QuizTeam", GAMEMODE.QUIZ_TEAM);
                for (int i = 1; i < 4; i++)
                {
                    players[i].JoinByNumber(1);
                    Assert.Contains("m_NameLabel: Pair1", players[i].WaitForScreen("m_NameLabel: Pair1", 60));
                    players[i].Send("wait 1");
                    players[i].Send(i == 1 ? "click m_TeamAButton" : "click m_TeamBButton");
                    players[i].Send("wait 1");
                    players[i].Send("click StartButton");
                    players[i].Send("wait 1");
                    players[i].Screen();
                }
                players[0].WaitForScreen("m_NameLabel: Pair4", 20);
                var watcher = session.InLobby("PairW");
                watcher.Watch("Pair1", "PairW");
                var all = new[] { watcher }.Concat(players).ToList();
                players[0].Send("wait 2");
                players[0].Send("click START_BUTTON/StartButton");

                // A question starts once every player asked for it: all four run the game together, each answering its question.
                var answered = new HashSet<PlayerSession.Player>();
                for (int i = 0; i < 150 && answered.Count < 4; i++)
                    foreach (var p in all)
                    {
                        string screen = p.Screen();
                        if (p != watcher && answers.ContainsKey(Question(screen) ?? "") && answered.Add(p))
                            Answer(p, screen, answers[Question(screen)]);
                        p.Send("wait 1");
                    }
                // Once all four answered the desks show the teams' places from 1 (the watcher's too), then the answer; all were
                // right, and each desk counts its team's gold.
                Assert.Equal(new[] { "table_rank1", "table_rank2" }, Places(all));
                RunAll(all, "lbQuestion: 정답", 20);
                Assert.All(accounts, a => Assert.True(a.Character.Gold > 0));
                string desks = RunAll(all, "lbAccumulateScore: " + (accounts[2].Character.Gold + accounts[3].Character.Gold), 20)[0];
                Assert.Contains("lbAccumulateScore: " + (accounts[0].Character.Gold + accounts[1].Character.Gold), desks);
                // The answer shown, the desks show their results and no place.
                Assert.Equal("-", players[0].Sprite("spOrder#1"));
                // Midway the ranking shows the leading team's title, and no top two's names and gold (the king's).
                PlayerSession.Player seer = null;
                for (int i = 0; i < 200 && seer == null; i++)
                {
                    players.ForEach(p => p.Send("wait 1"));
                    seer = players.FirstOrDefault(p => p.Sprite("quizRanking/spTitel").StartsWith("midterm_popup_"));
                }
                Assert.DoesNotContain("quizRanking/", seer.Screen());

                // The other questions go unanswered; the result window shows each player its record (one right answer).
                RunAll(all, "GAMERESULT/m_QuizMenu/lbOX_RightAnswer: ", 400);
                all.ForEach(p => p.Send("wait 2"));
                Assert.Contains("GAMERESULT/Board/Bar3/Nickname: Pair", watcher.Screen());
                foreach (string screen in players.Select(p => p.Screen()).ToList())
                {
                    Assert.Matches("RightAnswer: [1-9]", screen);
                    // Each row's beat is its purse's gain: none (no beat is paid).
                    Assert.Equal(4, Regex.Matches(screen, @"Board/Bar\d/Beat: 0\b").Count);
                }
                Assert.Equal(money, accounts.Select(a => a.Character.GameMoney).ToArray());
                Assert.Contains("MENU_BAR_WAITINGROOM/", RunAll(all, "MENU_BAR_WAITINGROOM/", 60)[0]);
                all.ForEach(p => p.Quit());
            }
        }
    }
}
