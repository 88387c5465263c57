using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
using UnityEngine;
using Xunit;

// Issue 12's title modes, played from the player against the server stand-in: the host picks the mode in the
// waiting room with a guest ready, starts, both play the song, vote their beads and end on the result screen over
// the waiting room; the winner of the vote (the one voted for, else the better score) has the song's title.
public class MeetingTitleTests
{
    [Fact]
    public void TitleClassicGivesTheSongsTitleToTheVotedPlayer()
    {
        using (var session = new PlayerSession())
        {
            var host = session.InLobby("TitleHost");
            var guest = session.InLobby("TitleGuest");
            host.CreateRoom();
            guest.JoinByNumber(1);
            Assert.Contains("START_BUTTON/StartButton", guest.WaitForScreen("START_BUTTON/StartButton", 60));
            session.ChooseMode(host, "TitleClassic", GAMEMODE.TITLE_CLASSIC);
            var watcher = session.InLobby("TitleWatcher");
            watcher.Watch("TitleHost", "TitleWatcher");
            guest.Send("wait 2\nclick StartButton\nwait 1");
            guest.Screen();
            // The guest's and the watcher's games run on until their song has begun (the keynote bar itself is there while the game loads).
            guest.Send("until CLASSIC_KEYNOTEBAR/m_Count 180");
            watcher.Send("until CLASSIC_KEYNOTEBAR/m_Count 180");
            host.Send("wait 3\nclick START_BUTTON/StartButton");
            Assert.Contains("CLASSIC_KEYNOTEBAR", host.WaitForScreen("CLASSIC_KEYNOTEBAR", 120));
            string watched = watcher.Screen();
            watcher.Send("until m_Player/m_RecordGauge/CurrentScore 300");
            for (int i = 0; i < 120; i++)
                foreach (var player in new[] { host, guest })
                    player.Send("key A\nwait 0.1\nkey D\nwait 0.1");
            guest.Send("until m_VoteScript/Vote0 180\nclick m_VoteScript/Vote0\nuntil m_Player/m_RecordGauge/CurrentScore 180");
            string screen = host.WaitForScreen("m_VoteScript/Vote1", 120);
            Assert.Contains("m_VoteScript/Vote1", screen);
            // The congratulation's labels show with it alone: not at the vote, then the winner's name once it is done.
            Assert.DoesNotContain("m_CongratulationLabel", screen);
            host.Send("click m_VoteScript/Vote1");
            Assert.Matches("m_Congratulation/m_CongratulationLabel: Congratulations, Title(Host|Guest)!", host.WaitForScreen("m_Congratulation/m_CongratulationLabel:", 60));
            Assert.Contains("START_BUTTON/StartButton", host.WaitForScreen("START_BUTTON/StartButton", 120));
            Assert.True(DanceTests.ResultScore(host, 120) > 0);
            Assert.Matches(@"TITLEMATCH_WINDOW/m_TitlePrint/Label: \S", watched);
            Assert.Contains("m_Player/m_Nickname: Lv. 1 TitleWatcher", watcher.WaitForScreen("m_Player/m_Nickname: Lv.", 60));
            Assert.Contains("START_BUTTON", watcher.WaitForScreen("START_BUTTON", 60));
            lock (session.Server.Sync)
                Assert.Single(new[] { "TitleHost", "TitleGuest" }, n => session.Server.Accounts.FindByNickName(n).Character.TitleName != 0);
        }
    }

    // Both tap each bubble on its time (a beat of 0.46875 s is 14 frames of 1/30 s, from the first bubble's showing 0.7 s
    // before its time, through the chart's four missions in 28 beats): each all-Wow mission counts as a Wow, three give a
    // bead. The host spends its bead on the guest, who does not vote; the guest wins by that vote.
    [Fact]
    public void TitleBubbleGivesTheSongsTitleToTheWinner()
    {
        using (var session = new PlayerSession())
        {
            var host = session.InLobby("TbubHost");
            var guest = session.InLobby("TbubGuest");
            host.CreateRoom();
            guest.JoinByNumber(1);
            Assert.Contains("START_BUTTON/StartButton", guest.WaitForScreen("START_BUTTON/StartButton", 60));
            session.ChooseMode(host, "TitleBubble", GAMEMODE.TITLE_BUBBLE);
            guest.Send("wait 2\nclick StartButton\nwait 1");
            guest.Screen();
            guest.Send("until Head 180");
            host.Send("wait 3\nclick START_BUTTON/StartButton");
            Assert.Contains("m_TitlePrint/Label: ", host.WaitForScreen("m_TitlePrint/Label: ", 120));
            foreach (var player in new[] { host, guest })
            {
                player.Send("until Head 120\nwait 0.69\nclick Head");
                for (int beat = 1; beat < 28; beat++)
                    player.Send("wait 0.42\nclick Head");
            }
            guest.Send("until m_Player/m_RecordGauge/CurrentScore 180");
            // The host looks once its taps are done (a look sent behind them comes back late, the test's view then behind the
            // game, its vote past) and taps its vote, again while the tap does not reach it.
            host.Send("until m_VoteScript/Vote1 120");
            host.Settle();
            Assert.Contains("m_BeadCount/m_CountLabel: 1", host.WaitForScreen("m_VoteScript/Vote1", 10));
            host.Tap("m_VoteScript/Vote1");
            Assert.True(DanceTests.ResultScore(host, 120) > 0);
            lock (session.Server.Sync)
                Assert.NotEqual(0u, session.Server.Accounts.FindByNickName("TbubGuest").Character.TitleName);
        }
    }
}

// The meeting modes, a class of their own so that they run beside the title modes' tests.
public class MeetingTests
{
    [Theory]
    [InlineData("MeetingClassic", GAMEMODE.MEETING_CLASSIC, "key A\nwait 0.1\nkey D\nwait 0.1")]
    [InlineData("MeetingBubble", GAMEMODE.MEETING_BUBBLE, "until Head 1\nclick Head\nwait 0.1")]
    public void MeetingPlaysThreeMenAndThreeWomenToTheResult(string tab, GAMEMODE mode, string play)
    {
        using (var session = new PlayerSession())
        {
            // The game starts a meeting only with six players (StartButtonUI): three men and three women here.
            var players = Enumerable.Range(0, 6).Select(i => session.InLobby("Meet" + i, i % 2 == 0 ? "Male" : "Female")).ToList();
            players[0].CreateRoom();
            // A seventh takes a watcher's seat before the room is full of players.
            var watcher = session.InLobby("MeetWatcher");
            watcher.Watch("Meet0", "MeetWatcher");
            for (int i = 1; i < 6; i++)
            {
                players[i].JoinByNumber(1);
                Assert.Contains("START_BUTTON/StartButton", players[i].WaitForScreen("START_BUTTON/StartButton", 60));
            }
            session.ChooseMode(players[0], tab, mode);
            players.Skip(1).ToList().ForEach(p => { p.Send("wait 2\nclick StartButton\nwait 1"); p.Screen(); });
            players[0].Send("wait 3\nclick START_BUTTON/StartButton");
            // The six load on at once, as on six phones, each until its song has begun: a game starts three seconds after
            // its own ping on the clock, and one still loading when another's first score reaches it drops out of the
            // meeting (NetComponent_IngameScore.RecvMeetingScore), so loading a second each in turn left some behind. The
            // watcher loads on with them, then runs on by himself.
            var all = players.Concat(new[] { watcher }).ToList();
            all.ForEach(p => p.Send("until " + (mode == GAMEMODE.MEETING_CLASSIC ? "CLASSIC_KEYNOTEBAR/m_Count" : "Head") + " 120"));
            all.ForEach(p => p.Settle());
            string watched = watcher.Screen();
            watcher.Send("until m_Player/m_RecordGauge/CurrentScore 600");
            // All six run together a game second at a time, playing (keys or taps) while the meeting screen is up and
            // each voting for the first candidate, so the first man and the first woman pick each other.
            List<string> screens = null;
            for (int i = 0; i < 300 && (screens == null || !screens.All(s => Regex.IsMatch(s, @"m_RecordGauge/CurrentScore: \d"))); i++)
                screens = players.Select(p =>
                {
                    string screen = p.Screen();
                    p.Send(screen.Contains("m_Vote/Slot1") ? "click m_Vote/Slot0\nwait 1"
                        : screen.Contains("MEETING_UI") ? string.Join("\n", Enumerable.Repeat(play, 5)) : "wait 1");
                    p.Send("sprite MEETING_UI/m_LabelSprite");
                    return screen;
                }).ToList();
            uint[] scores = screens.Select(s => Regex.Match(s, @"m_Player/m_RecordGauge/CurrentScore: ([\d,]+)"))
                .Select(m => uint.Parse(m.Groups[1].Value.Replace(",", ""))).ToArray();
            Assert.Contains(scores, s => s > 0);
            // The couple's ceremony is shown to those two alone.
            Assert.Equal(new[] { true, true, false, false, false, false }, players.Select(p => p.Output.Contains("m_LabelSprite: meeting_result_name")));
            // The watcher's game shows the meeting and reaches his own result, then the lobby, as a meeting's players do.
            Assert.Contains("MEETING_UI", watched);
            Assert.Contains("m_Player/m_Nickname: Lv. 1 MeetWatcher", watcher.WaitForScreen("m_Player/m_Nickname: Lv.", 120));
            Assert.Contains("RoomCreateButton", watcher.WaitForScreen("RoomCreateButton", 60));
            lock (session.Server.Sync)
                Assert.Equal(scores[0] / 10, session.Server.Accounts.FindByNickName("Meet0").Character.Exp);
        }
    }
}

// The meeting's showtime (SpotlightManager_Meeting) on the game's own classes in the engine stand-in, in-process.
[Collection("Engine")]
public class MeetingSpotlightRulesTests
{
    // The spotlight without its scene: the test gives it the characters.
    class Spotlight : SpotlightManager_Meeting
    {
        protected override void Awake()
        {
            new GameObject("Root").transform.parent = transform;
            base.Awake();
        }

        public void SetCharacters(Dictionary<int, GameObject> chars)
        {
            m_charDic = chars;
            m_subParticles = new ParticleSystem[0];
            m_ingameCharManager = new GameObject("Chars").AddComponent<CharManager_Ingame>();
        }
    }

    // A player who joins during showtime is left where he is when it ends, by either end, and the others are called back.
    [Fact]
    public void ShowtimeEndsWithAPlayerWhoJoinedDuringIt()
    {
        new GameObject("EventHub").AddComponent<EventHub>();
        new GameObject("PlayerInfo").AddComponent<PlayerInfo>();
        var chars = new Dictionary<int, GameObject> { { 0, new GameObject("Meet0") } };
        Spotlight s = new GameObject("Spotlight").AddComponent<Spotlight>();
        s.SetCharacters(chars);
        s.SetMeetingMode(new GameObject("Board").AddComponent<ScoreManager_Meeting>());
        int calledBack = 0;
        EventHub.Inst.OnReturnOwnPosition += () => calledBack++;
        s.OnSpotLight();
        chars.Add(1, new GameObject("Meet1"));
        s.OffSpotlight();
        s.OnSpotLight();
        chars.Add(2, new GameObject("Meet2"));
        s.OffSpotlight(true);
        Assert.False(s.IsTurnOn());
        Assert.Equal(2, calledBack);
    }
}
