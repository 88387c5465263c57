/*
 * Each test opens a PlayerSession and starts players from it: fresh, from an earlier player's
 * DataFolder, or already logged in through LoginNewCharacter or InLobby. It drives them with text
 * commands sent through Send (several go in one string, one per line) and with ClickServer, then
 * checks the text WaitForScreen returns or the player's Output. Where a bare check would say
 * little on failure, Output is passed as Assert.True's message so the player's log is shown.
 */
using Xunit;

// Issue 10's jobs, run as a player runs them against the server stand-in.
public class LoginTests
{
    [Fact]
    public void GuestAccountIsKeptForTheNextStartAndFacebookIsRefused()
    {
        using (var session = new PlayerSession())
        {
            var first = session.LoginNewCharacter("Kept1");
            first.Quit();
            // again runs on first's DataFolder after first has quit, so it finds the saved guest;
            // m_FacebookButton is refused, and only the guest button leads back to Kept1.
            var again = session.StartPlayer(first.DataFolder);
            Assert.Contains("m_FacebookButton", again.WaitForScreen("m_FacebookButton", 60));
            again.Send("click m_FacebookButton");
            Assert.Contains("Login failed. Please try again.", again.WaitForScreen("Login failed", 10));
            again.Send("click m_GuestButton");
            again.ClickServer();
            Assert.True(again.WaitForScreen("NameLabel: Kept1", 60).Contains("NameLabel: Kept1"), again.Output);
            // The lobby's menu bar opens the server list again; its server is chosen anew.
            again.Send("wait 2\nclick ServerChangeButton");
            again.ClickServer();
            Assert.Contains("NameLabel: Kept1", again.WaitForScreen("NameLabel: Kept1", 60));
            // The same guest on a second device: the first is told the account logged in elsewhere.
            var other = session.StartPlayer(first.DataFolder);
            // until m_GuestButton 60 makes the player wait for the button itself, in place of the
            // test blocking in WaitForScreen.
            other.Send("until m_GuestButton 60\nclick m_GuestButton");
            other.ClickServer();
            Assert.Contains("NameLabel: Kept1", other.WaitForScreen("NameLabel: Kept1", 60));
            // The notice is read from again's screen, not other's: the earlier login is the one
            // pushed out.
            Assert.Contains("This account has logged in somewhere else.", again.WaitForScreen("logged in somewhere else", 20));
            other.Quit();
            again.Quit();
        }
    }

    [Fact]
    public void ChoosingAServerConnectsAndANewAccountCreatesItsCharacter()
    {
        using (var session = new PlayerSession())
        {
            // With no DataFolder the player starts as a new install, which opens on the terms
            // screen.
            var player = session.StartPlayer();
            // The terms show each list's first page at once.
            string screen = player.WaitForScreen("m_CollectLabel: Privacy Policy", 60);
            Assert.Contains("m_GameLabel: Terms of Service", screen);
            // The terms' links open their pages' addresses.
            player.Send("click AccessTermsLink\nclick PersonalDataLink");
            // Both clicks go at once; the second link's page is waited for, and the first's line
            // is then expected in Output already.
            Assert.True(player.WaitFor("Application.OpenURL http://127.0.0.1/privacy", 5), player.Output);
            Assert.Contains("Application.OpenURL http://127.0.0.1/terms", player.Output);
            player.Send("click GameCheckButton");
            player.Send("click CollectCheckButton");
            player.Send("click m_GuestButton");
            player.ClickServer();
            screen = player.WaitForScreen("CREATE_CHARACTER/NameInput", 30);
            Assert.Contains("CREATE_CHARACTER/MaleButton", screen);
            // A new account reaches character creation with no couple mail popup over it.
            Assert.DoesNotContain("COUPLE_MAIL_POPUP", screen);
            // Exactly one game connection is open on the session's server at this point.
            Assert.Single(session.Server.GameConnections());
            // A wait whose argument is not a number gets the line checked below in Output.
            player.Send("wait soon");
            Assert.True(player.WaitFor("player: no seconds soon", 5), player.Output);
            player.Quit();
        }
    }

    [Fact]
    public void TheBackKeyInTheLobbyAsksWhetherToLeaveAfterAServerChangeToo()
    {
        using (var session = new PlayerSession())
        {
            var player = session.InLobby("Back1");
            player.Send("click ServerChangeButton");
            player.ClickServer();
            // Escape comes after a server change and a new server choice, and must still open the
            // exit popup.
            player.Send("key Escape");
            Assert.Contains("UI Root/ExitPopup", player.WaitForScreen("UI Root/ExitPopup", 10));
            // Its no closes it; its yes, asked again (waited for by its path, which has a space), ends the game.
            player.Send("click UI Root/ExitPopup/NoButton");
            // Screen() is read at once after the no click, with no wait.
            Assert.DoesNotContain("ExitPopup", player.Screen());
            player.Send("key Escape\nuntil UI Root/ExitPopup/YesButton 10\nclick UI Root/ExitPopup/YesButton\nwait 2");
            Assert.True(player.Exited(10), player.Output);
            // "player: no" begins the line a bad wait gets in the previous test; its absence means
            // no command here got such an answer.
            Assert.DoesNotContain("player: no", player.Output);
        }
    }

    [Fact]
    public void AnUnfitNicknameIsRefusedThenTheLobbyShowsTheNewCharacter()
    {
        using (var session = new PlayerSession())
        {
            // Taken1 is made and quit first, so the name is already taken when the second player
            // picks names.
            session.LoginNewCharacter("Taken1").Quit();
            var player = session.StartPlayer();
            Assert.Contains("GameCheckButton", player.WaitForScreen("GameCheckButton", 60));
            player.Send("click GameCheckButton");
            player.Send("click CollectCheckButton");
            player.Send("click m_GuestButton");
            player.ClickServer();
            Assert.Contains("NameInput", player.WaitForScreen("CREATE_CHARACTER/NameInput", 30));
            player.Send("click MaleButton");
            player.Send("type NameInput Bad!Name");
            player.Send("click ConfirmButton");
            Assert.Contains("That nickname cannot be used.", player.WaitForScreen("cannot be used", 10));
            player.Send("type NameInput Taken1");
            player.Send("click ConfirmButton");
            Assert.Contains("That nickname is already taken.", player.WaitForScreen("already taken", 10));
            // The game's name table (abusivename) lists "moderator"; "gm" inside a name is no listed word.
            player.Send("type NameInput Moderator4");
            player.Send("click ConfirmButton");
            Assert.Contains("That nickname contains a forbidden word.", player.WaitForScreen("forbidden word", 10));
            player.Send("type NameInput Sigmund");
            player.Send("click ConfirmButton");
            string lobby = player.WaitForScreen("NameLabel: Sigmund", 60);
            Assert.Contains("NameLabel: Sigmund", lobby);
            // A new character starts at level 1 with 10,000 game money, shown with a thousands
            // separator.
            Assert.Contains("m_Level: 1", lobby);
            Assert.Contains("GameMoneyLabel: 10,000", lobby);
            player.Quit();
        }
    }

    [Fact]
    public void ALostConnectionTakesTheGameBackToLoginAndTheGuestLogsInAgain()
    {
        using (var session = new PlayerSession())
        {
            var player = session.LoginNewCharacter("Lost1");
            // The server drops every client; the player has to notice it and show the
            // lost-connection popup.
            session.Server.CloseClients();
            Assert.True(player.WaitForScreen("connection to the server was lost", 20).Contains("The connection to the server was lost."), player.Output);
            player.Send("click POPUP_OK/Close");
            Assert.Contains("m_GuestButton", player.WaitForScreen("m_GuestButton", 60));
            // The same guest logs in again, without a restart, to the lobby.
            player.Send("click m_GuestButton");
            player.ClickServer();
            Assert.True(player.WaitForScreen("NameLabel: Lost1", 60).Contains("NameLabel: Lost1"), player.Output);
            player.Quit();
        }
    }
}
