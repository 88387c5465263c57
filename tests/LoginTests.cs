using Xunit;

// Issue 10's jobs, run as a player runs them against the server stand-in.
public class LoginTests
{
    [Fact]
    public void GuestLoginReachesTheServerSelection()
    {
        using (var session = new PlayerSession())
        {
            var player = session.StartPlayer();
            Assert.True(player.WaitFor("SC_ANS_MASTERSERVER", 30), player.Output);
            Assert.Contains("2 / 2", player.WaitForScreen("2 / 2", 30));
            player.Send("click GameCheckButton");
            player.Send("click CollectCheckButton");
            player.Send("click m_GuestButton");
            player.Send("wait 5");
            Assert.Contains("COUPLE_MAIL_POPUP", player.Screen());
            player.Quit();
        }
    }
}
