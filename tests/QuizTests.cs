using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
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

    // The tower's character (and the examiner's) loads its body and its clips from the encrypted animation bundles.
    [Fact]
    public void TheIQTowerClimbsAFloorOnARightAnswer()
    {
        using (var session = new PlayerSession())
        {
            Dictionary<string, string> answers = Answers(session);
            var player = session.LoginNewCharacter("Tower1");
            Account account = session.Server.Accounts.All().First(a => a.Character != null && a.Character.NickName == "Tower1");
            player.Send("click IQTower");
            Assert.Contains("lbCurrntFloor: 0F", player.WaitForScreen("goMainLobby/ChallengeButton", 60));

            player.Send("click ChallengeButton");
            string right = answers[Question(player.WaitForScreen("goChallenge/OButton", 20))];
            player.Send("click " + (right == "O" ? "OButton" : "XButton"));
            string screen = player.WaitForScreen("goMainLobby/ChallengeButton", 60);
            Assert.Contains("lbCurrntFloor: 1F", screen);
            Assert.Contains("lbChallengeGold: 20", screen);
            Assert.Equal(1u, account.Character.MaxIQ);
            Assert.Equal(10u, account.Character.Gold);
            player.Quit();
        }
    }
}
