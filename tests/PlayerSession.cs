using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using GameServer;

// Runs the game as a player does: the server stand-in in-process on free ports, and the player (player/) as a
// child process fed typed commands, its output gathered for the test to read.
public sealed class PlayerSession : IDisposable
{
    static readonly object s_portLock = new object();
    static int s_nextBase = 20000 + new Random().Next(0, 400) * 10;

    public readonly GameServerHost Server;
    readonly List<Process> m_Players = new List<Process>();
    readonly List<string> m_DataFolders = new List<string>();

    public PlayerSession()
    {
        lock (s_portLock)
        {
            for (;; s_nextBase += 10)
            {
                if (!PortsFree(s_nextBase, 5)) continue;
                Server = new GameServerHost(s_nextBase);
                s_nextBase += 10;
                break;
            }
        }
        Server.Start();
    }

    static bool PortsFree(int basePort, int count)
    {
        for (int p = basePort; p < basePort + count; p++)
        {
            try { var l = new TcpListener(IPAddress.Loopback, p); l.Start(); l.Stop(); }
            catch (SocketException) { return false; }
        }
        return true;
    }

    /// <summary>Starts a player (a new device, unless dataFolder is the one of an earlier player).</summary>
    public Player StartPlayer(string dataFolder = null)
    {
        if (dataFolder == null)
        {
            dataFolder = Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));
            m_DataFolders.Add(dataFolder);
        }
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\" --port " + Server.MasterPort + " --data \"" + dataFolder + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
            UseShellExecute = false,
            WorkingDirectory = AppContext.BaseDirectory,
        };
        var process = Process.Start(start);
        m_Players.Add(process);
        return new Player(process, dataFolder);
    }

    /// <summary>
    /// Starts a player on a new device and runs it as a person would to the lobby: the terms, guest login, the
    /// first server of the list, a character with this nickname (female unless asked), the tutorial the lobby offers once
    /// loaded then declined unless asked (null: not waited for, as a player who goes on before the lobby has loaded).
    /// Fails the test where a step is not reached.
    /// </summary>
    public Player LoginNewCharacter(string nickname, string gender = "Female", bool? playTutorial = false)
    {
        Player player = StartPlayer();
        string screen = player.WaitForScreen("GameCheckButton", 60);
        Xunit.Assert.Contains("GameCheckButton", screen);
        player.Send("click GameCheckButton");
        player.Send("click CollectCheckButton");
        player.Send("click m_GuestButton");
        player.ClickServer();
        Xunit.Assert.Contains("CREATE_CHARACTER/NameInput", player.WaitForScreen("CREATE_CHARACTER/NameInput", 30));
        player.Send("click " + gender + "Button");
        player.Send("type NameInput " + nickname);
        player.Send("click ConfirmButton");
        Xunit.Assert.Contains("NameLabel: " + nickname, player.WaitForScreen("NameLabel: " + nickname, 60));
        if (playTutorial != null)
            player.AnswerTutorial(playTutorial.Value);
        return player;
    }

    /// <summary>Quits the player and logs in again on its device as the same guest, on the first server.</summary>
    public Player LogInAgain(Player player)
    {
        player.Quit();
        Player again = StartPlayer(player.DataFolder);
        again.Send("until m_GuestButton 60");
        again.Send("click m_GuestButton");
        again.ClickServer();
        again.AnswerTutorial(false);
        return again;
    }

    /// <summary>A new character's player once its lobby has loaded, the day's attendance window (its last step) closed.</summary>
    public Player InLobby(string nickname, string gender = "Female")
    {
        Player player = LoginNewCharacter(nickname, gender);
        Xunit.Assert.Contains("ATTENDANCE_REWORD/CloseButton", player.WaitForScreen("ATTENDANCE_REWORD/CloseButton", 60));
        WaitForCheckIn(player, nickname);
        player.Send("click ATTENDANCE_REWORD/CloseButton");
        return player;
    }

    /// <summary>
    /// Runs the game until the server has today's check-in of this character (the attendance window sends it by itself
    /// once shown, as the lobby loads), so its reward lands before a test reads or sets the purse; 20 seconds at the most.
    /// </summary>
    public void WaitForCheckIn(Player player, string nickname)
    {
        Character ch = Server.Accounts.FindByNickName(nickname).Character;
        for (int i = 0; i < 20; i++, player.Send("wait 1"), player.Settle())
            lock (Server.Sync)
                if (ch.Attended.Contains(DateTime.Now.Date)) break;
    }

    /// <summary>
    /// The host picks the mode from the room's mode window until the server's room has it: the game sends the room's
    /// old options once the host's character has loaded, which may come after a choice made early.
    /// </summary>
    public void ChooseMode(Player host, string tab, GAMEMODE mode)
    {
        for (int i = 0; i < 5 && RoomMode() != mode; i++)
        {
            host.Send("wait 1\nclick GameInfoBar/ModeButton\nwait 1\nclick m_ModeTap/" + tab + "\nwait 3");
            host.Screen();
        }
        Xunit.Assert.Equal(mode, RoomMode());
    }

    GAMEMODE RoomMode()
    {
        lock (Server.Sync)
            return Server.Rooms.Find(1).Mode;
    }

    public void Dispose()
    {
        foreach (Process p in m_Players)
        {
            try { if (!p.HasExited) p.Kill(true); } catch (InvalidOperationException) { }
            p.Dispose();
        }
        Server.Dispose();
        foreach (string d in m_DataFolders)
            try { Directory.Delete(d, true); } catch (IOException) { }
    }

    public sealed class Player
    {
        readonly Process m_Process;
        readonly StringBuilder m_Output = new StringBuilder();
        public readonly string DataFolder;

        internal Player(Process process, string dataFolder)
        {
            m_Process = process;
            DataFolder = dataFolder;
            process.OutputDataReceived += (s, e) => { if (e.Data != null) lock (m_Output) m_Output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { if (e.Data != null) lock (m_Output) m_Output.AppendLine(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>All the player printed so far.</summary>
        public string Output { get { lock (m_Output) return m_Output.ToString(); } }

        /// <summary>Sends the commands, a line each; a tap under the loading screen is made again a second later, as a person would.</summary>
        public void Send(string command)
        {
            if (command.Contains("\n"))
            {
                foreach (string line in command.Split('\n')) Send(line);
                return;
            }
            for (int i = 0; i < 30; i++)
            {
                int start = Output.Length;
                m_Process.StandardInput.WriteLine(command);
                m_Process.StandardInput.Flush();
                if (!command.StartsWith("click ")) return;
                Settle();
                if (!Output.Substring(start).Contains(" is under ")) return;
                Send("wait 1");
            }
        }

        /// <summary>Waits, the game running no further, until the player has carried out every command sent so far (taps sent ahead).</summary>
        public void Settle(int seconds = 300)
        {
            string mark = "sprite settled-" + Guid.NewGuid().ToString("N");
            Send(mark);
            for (int i = 0; i < seconds * 10 && !Output.Contains(mark + ":"); i++)
                Thread.Sleep(100);
        }

        /// <summary>Taps the object as a person would: again, a second later, while the tap does not reach it (a button that
        /// fades in, a collider switched on later); twenty tries at the most.</summary>
        public void Tap(string name)
        {
            for (int i = 0; i < 20; i++)
            {
                Settle();
                int start = Output.Length;
                Send("click " + name);
                Settle();
                if (!Output.Substring(start).Contains(name + " is out of a tap's reach"))
                    return;
                Send("wait 1");
            }
        }

        /// <summary>Runs the game until the output holds the text (checking each second of game time); false on timeout.</summary>
        public bool WaitFor(string text, int seconds = 60)
        {
            for (int i = 0; i < seconds; i++)
            {
                if (Output.Contains(text)) return true;
                Send("wait 1");
                Thread.Sleep(1000);
            }
            return Output.Contains(text);
        }

        /// <summary>Runs the game until the screen shows the text (looking each second of game time), for the seconds given in
        /// game time and in wall time both (a loaded machine answers late while the game runs on); the screen on timeout.</summary>
        public string WaitForScreen(string text, int seconds = 60)
        {
            string screen = Screen();
            var clock = Stopwatch.StartNew();
            for (int i = 0; (i < seconds || clock.Elapsed.TotalSeconds < seconds) && !screen.Contains(text) && clock.Elapsed.TotalSeconds < seconds * 2 + 10; i++)
            {
                Send("wait 1");
                screen = Screen();
            }
            return screen;
        }

        /// <summary>The sprite that object shows now (the `sprite` command's answer, "-" for none).</summary>
        public string Sprite(string name)
        {
            int start = Output.Length;
            Send("sprite " + name);
            string line = "sprite " + name + ": ";
            for (int i = 0; i < 100; i++)
            {
                string all = Output;
                int at = all.IndexOf(line, start, StringComparison.Ordinal);
                int end = at < 0 ? -1 : all.IndexOf('\n', at);
                if (end >= 0) return all.Substring(at + line.Length, end - at - line.Length).Trim();
                Thread.Sleep(100);
            }
            return null;
        }

        /// <summary>What the screen shows now (the output of a `screen` command, which ends with a line "--").</summary>
        public string Screen()
        {
            int start = Output.Length;
            Send("screen");
            for (int i = 0; i < 100; i++)
            {
                string all = Output;
                int end = all.IndexOf("\n--", start, StringComparison.Ordinal);
                if (end >= 0) return all.Substring(start, end - start + 1);
                Thread.Sleep(100);
            }
            return Output.Substring(start);
        }

        /// <summary>Answers the tutorial that the lobby offers a character who has not played it.</summary>
        public void AnswerTutorial(bool play)
        {
            Xunit.Assert.Contains("POPUP_YESORNO/m_Substance: Play the bubble mode tutorial?", WaitForScreen("Play the bubble mode tutorial?", 60));
            Send("click UI Root/POPUP_YESORNO/" + (play ? "m_YesButton" : "m_NoButton"));
        }

        /// <summary>Waits for the server list and taps its first server.</summary>
        public void ClickServer()
        {
            const string list = "button UI Root/SERVER_LIST/m_Grid/";
            string screen = WaitForScreen(list, 30);
            int at = screen.IndexOf(list, StringComparison.Ordinal);
            Xunit.Assert.True(at >= 0, screen);
            Send("click " + screen.Substring(at + 7, screen.IndexOf('\n', at) - at - 7).TrimEnd('\r'));
        }

        /// <summary>Makes a room from the lobby's list and waits until its waiting room is up.</summary>
        public void CreateRoom()
        {
            Send("click RoomCreateButton");
            Xunit.Assert.Contains("START_BUTTON/StartButton", WaitForScreen("START_BUTTON/StartButton", 60));
        }

        /// <summary>Types the room's number into the lobby's number join popup.</summary>
        public void JoinByNumber(int room)
        {
            Send("click EnterNumButton");
            Send("type POPUP_NUMBERJOIN/m_Label " + room);
            Send("click POPUP_NUMBERJOIN/ConfirmButton");
        }

        /// <summary>Joins room 1, once it shows the host, and moves to a watcher's seat, until the watcher list shows the player's name.</summary>
        public void Watch(string host, string name)
        {
            JoinByNumber(1);
            Xunit.Assert.Contains("m_NameLabel: " + host, WaitForScreen("m_NameLabel: " + host, 60));
            Tap("ObserverButton");
            Send("wait 1");
            Tap("Observer/m_AlterButton");
            Xunit.Assert.Contains("Observer/m_List/m_TR/m_Obj(Clone)/m_NameLabel: " + name, WaitForScreen("m_Obj(Clone)/m_NameLabel: " + name, 60));
        }

        /// <summary>Whether the game ends by itself (its process exits) within the seconds.</summary>
        public bool Exited(int seconds)
        {
            return m_Process.WaitForExit(seconds * 1000);
        }

        public void Quit()
        {
            Send("quit");
            m_Process.WaitForExit(10000);
        }
    }
}
