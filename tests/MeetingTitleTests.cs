using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using GameServer;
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
            guest.Send("wait 2\nclick StartButton\nwait 1");
            guest.Screen();
            guest.Send("until CLASSIC_KEYNOTEBAR 180");
            host.Send("wait 3\nclick START_BUTTON/StartButton");
            Assert.Contains("CLASSIC_KEYNOTEBAR", host.WaitForScreen("CLASSIC_KEYNOTEBAR", 120));
            for (int i = 0; i < 120; i++)
                foreach (var player in new[] { host, guest })
                    player.Send("key A\nwait 0.1\nkey D\nwait 0.1");
            guest.Send("until m_VoteScript/Vote0 180\nclick m_VoteScript/Vote0\nuntil m_Player/m_RecordGauge/CurrentScore 180");
            Assert.Contains("m_VoteScript/Vote1", host.WaitForScreen("m_VoteScript/Vote1", 120));
            host.Send("click m_VoteScript/Vote1");
            Assert.Contains("START_BUTTON/StartButton", host.WaitForScreen("START_BUTTON/StartButton", 120));
            Assert.True(DanceTests.ResultScore(host, 120) > 0);
            lock (session.Server.Sync)
                Assert.Single(new[] { "TitleHost", "TitleGuest" }, n => session.Server.Accounts.FindByNickName(n).Character.TitleName != 0);
        }
    }

    // The bubble's judgements are of whole missions, never a WOW, so the server gives no bead: the vote is empty and the
    // better score (then the first slot) wins.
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
            for (int i = 0; i < 80; i++)
                foreach (var player in new[] { host, guest })
                    player.Send("click Head\nwait 0.1");
            guest.Send("until m_VoteScript/Vote0 180\nclick m_VoteScript/Vote0\nuntil m_Player/m_RecordGauge/CurrentScore 180");
            Assert.Contains("m_VoteScript/Vote1", host.WaitForScreen("m_VoteScript/Vote1", 120));
            host.Send("click m_VoteScript/Vote1");
            Assert.True(DanceTests.ResultScore(host, 120) > 0);
            lock (session.Server.Sync)
                Assert.Single(new[] { "TbubHost", "TbubGuest" }, n => session.Server.Accounts.FindByNickName(n).Character.TitleName != 0);
        }
    }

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
            for (int i = 1; i < 6; i++)
            {
                players[i].JoinByNumber(1);
                Assert.Contains("START_BUTTON/StartButton", players[i].WaitForScreen("START_BUTTON/StartButton", 60));
            }
            session.ChooseMode(players[0], tab, mode);
            players.Skip(1).ToList().ForEach(p => { p.Send("wait 2\nclick StartButton\nwait 1"); p.Screen(); });
            players[0].Send("wait 3\nclick START_BUTTON/StartButton");
            // All six run together a game second at a time, playing (keys or taps) while the meeting screen is up.
            List<string> screens = null;
            for (int i = 0; i < 300 && (screens == null || !screens.All(s => s.Contains("m_RecordGauge/CurrentScore:"))); i++)
                screens = players.Select(p =>
                {
                    string screen = p.Screen();
                    p.Send(screen.Contains("MEETING_UI") ? string.Join("\n", Enumerable.Repeat(play, 5)) : "wait 1");
                    return screen;
                }).ToList();
            uint[] scores = screens.Select(s => Regex.Match(s, @"m_Player/m_RecordGauge/CurrentScore: ([\d,]+)"))
                .Select(m => uint.Parse(m.Groups[1].Value.Replace(",", ""))).ToArray();
            Assert.Contains(scores, s => s > 0);
            lock (session.Server.Sync)
                Assert.Equal(scores[0] / 10, session.Server.Accounts.FindByNickName("Meet0").Character.Exp);
        }
    }
}
