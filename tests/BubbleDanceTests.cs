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

    /// <summary> Starts the game and taps the bubbles (a bubble's head takes a tap near its time) through the song. </summary>
    static void Play(PlayerSession.Player player)
    {
        player.Send("click START_BUTTON/StartButton");
        player.Send("until Head 120");
        for (int i = 0; i < 500; i++)
            player.Send("click Head\nwait 0.1");
    }

    [Fact]
    public void BubbleScoresTheTappedBubblesAndShowsTheResultInTheWaitingRoomThenTheRoomPlaysClassic()
    {
        using (var session = new PlayerSession())
        {
            var player = InRoom(session, "Bubble1", "IndividualBubble", GAMEMODE.INDIVIDUAL_BUBBLE);
            Play(player);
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
            var host = InRoom(session, "TbHost", "TeamBubble", GAMEMODE.TEAM_BUBBLE);
            guest.JoinByNumber(1);
            Assert.Contains("m_NameLabel: TbHost", guest.WaitForScreen("m_NameLabel: TbHost", 60));
            guest.Send("wait 2\nclick m_TeamBButton\nclick StartButton\nwait 2");
            guest.Screen();
            // The host is in its game (its seed sent) before the guest, slower, goes on loading.
            host.Send("wait 1\nclick START_BUTTON/StartButton\nuntil Head 120");
            host.Screen();
            guest.Send("until Head 180");
            Play(host);
            for (int i = 0; i < 500; i++)
                guest.Send("click Head\nwait 0.1");
            guest.Send("until m_Player/m_RecordGauge/CurrentScore 180");
            uint hostScore = DanceTests.ResultScore(host, 180);
            uint guestScore = DanceTests.ResultScore(guest, 180);
            Assert.True(hostScore > 0 && guestScore > 0);
            lock (session.Server.Sync)
                Assert.Equal(guestScore / 10, session.Server.Accounts.FindByNickName("TbGuest").Character.Exp);
        }
    }
}
