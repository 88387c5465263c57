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

    [Fact]
    public void TheIQTowerClimbsOnARightAnswerAndNotOnAWrongOne()
    {
        using (var session = new PlayerSession())
        {
            Dictionary<string, string> answers = Answers(session);
            var player = session.LoginNewCharacter("Tower1");
            Account account = session.Server.Accounts.All().First(a => a.Character != null && a.Character.NickName == "Tower1");
            player.Send("click IQTower");
            Assert.Contains("lbCurrntFloor: 0F", player.WaitForScreen("goMainLobby/ChallengeButton", 60));

            // Floor 1 by the right answer, its gold paid; then a wrong answer: the day's resurrection keeps the floor,
            // the next wrong one falls a floor.
            string[] expected = { "lbCurrntFloor: 1F", "lbCurrntFloor: 1F", "lbCurrntFloor: 0F" };
            for (int i = 0; i < expected.Length; i++)
            {
                player.Send("click ChallengeButton");
                string screen = player.WaitForScreen("goChallenge/OButton", 20);
                string right = answers[Question(screen)];
                string pick = i == 0 ? right : right == "O" ? "X" : "O";
                player.Send("click " + (pick == "O" ? "OButton" : "XButton"));
                Assert.Contains(expected[i], player.WaitForScreen("goMainLobby/ChallengeButton", 60));
                if (i == 0)
                {
                    Assert.Equal(1u, account.Character.MaxIQ);
                    Assert.Equal(10u, account.Character.Gold);
                }
            }
            Assert.Equal(0u, account.Character.CurrentIQ);
            Assert.Contains("lbMaxFloor: 1F", player.Screen());
            player.Quit();
        }
    }
}
