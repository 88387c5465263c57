using System.Linq;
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
            Assert.Contains("m_BeadCount/m_CountLabel: 1", host.WaitForScreen("m_VoteScript/Vote1", 120));
            host.Send("click m_VoteScript/Vote1");
            Assert.True(DanceTests.ResultScore(host, 120) > 0);
            lock (session.Server.Sync)
                Assert.NotEqual(0u, session.Server.Accounts.FindByNickName("TbubGuest").Character.TitleName);
        }
    }
}
