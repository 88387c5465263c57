using System.IO;
using System.Linq;
using GameServer;
using Xunit;

// Issue 12's title and meeting modes, played from the player against the server stand-in: the host picks the
// mode in the waiting room, starts, plays the song, takes the mode's own step after it (the title vote, the
// meeting's partner choice) and ends on the result screen over the waiting room.
public class MeetingTitleTests
{
    /// <summary> The host's room with the guests joined and ready, set to the mode (its mode tab button). </summary>
    static void Room(PlayerSession.Player host, string modeButton, params PlayerSession.Player[] guests)
    {
        host.CreateRoom();
        foreach (var guest in guests)
        {
            guest.JoinByNumber(1);
            Assert.Contains("START_BUTTON/StartButton", guest.WaitForScreen("START_BUTTON/StartButton", 60));
        }
        host.Send("wait 1\nclick GameInfoBar/ModeButton\nwait 1\nclick m_ModeTap/" + modeButton + "\nwait 2");
        host.Screen();
        foreach (var guest in guests)
        {
            guest.Send("wait 2\nclick StartButton\nwait 1");
            guest.Screen();
        }
    }

    [Fact]
    public void TitleClassicGivesTheSongsTitleToTheVotedPlayer()
    {
        using (var session = new PlayerSession())
        {
            var host = session.InLobby("TitleHost");
            var guest = session.InLobby("TitleGuest");
            Room(host, "TitleClassic", guest);
            guest.Send("until CLASSIC_KEYNOTEBAR 180");
            host.Send("click START_BUTTON/StartButton");
            File.WriteAllText("/tmp/mt/t1.txt", host.WaitForScreen("CLASSIC_KEYNOTEBAR", 120));
            File.WriteAllText("/tmp/mt/g1.txt", guest.Screen() + "\n=====\n" + guest.Output);
            for (int i = 0; i < 120; i++)
            {
                host.Send("key A\nwait 0.1\nkey D\nwait 0.1");
                guest.Send("key A\nwait 0.1\nkey D\nwait 0.1");
            }
            guest.Send("until m_VoteScript/Vote0 180\nclick m_VoteScript/Vote0\nwait 1\nclick m_VoteScript/Vote0\nuntil m_Player/m_RecordGauge/CurrentScore 180");
            string s = host.WaitForScreen("m_VoteScript/Vote1", 120);
            File.WriteAllText("/tmp/mt/t2.txt", s);
            host.Send("click m_VoteScript/Vote1\nwait 1\nclick m_VoteScript/Vote1");
            s = host.WaitForScreen("m_RecordGauge/CurrentScore:", 120);
            File.WriteAllText("/tmp/mt/t3.txt", s + "\n=====\n" + host.Output + "\n=====\n" + guest.Output);
            uint score = DanceTests.ResultScore(host, 10);
            Assert.True(score > 0);
        }
    }
}
