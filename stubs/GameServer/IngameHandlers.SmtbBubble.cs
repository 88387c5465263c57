// Stand-in for the game's servers: show me the beat bubble, the parts that differ from the classic's board
// (IngameHandlers.ShowMeTheBeat): the report's score is the player's total, a report of mission 0 is the bubble's
// progress, and each player's crazy judgements are passed on to all and counted by team on the next board.
using System.Linq;

namespace GameServer
{
	public partial class IngameHandlers
	{
		public partial class Seat
		{
			/// <summary> Show me the beat bubble: the crazy judgements since the last board. </summary>
			public int Crazies;
		}

		/// <summary> Bubble: false for the progress report (mission 0); the report keeps only the mission's gain. </summary>
		static bool SmtbBubbleGain(Game _game, Seat _seat, uint _mission, Report _report)
		{
			if (_game.Mode != GAMEMODE.SHOWMETHEBEAT_BUBBLE) return true;
			if (_mission == 0) return false;
			_report.Score = _report.Score > _seat.Score ? _report.Score - _seat.Score : 0;
			return true;
		}

		/// <summary> Bubble: the crazy judgements of teams A, B and C since the last board, counted again from none. </summary>
		static void SmtbBubbleCrazies(Game _game, PacketWriter _board)
		{
			if (_game.Mode != GAMEMODE.SHOWMETHEBEAT_BUBBLE) return;
			foreach (TEAM team in new[] { TEAM.TEAM_A, TEAM.TEAM_B, TEAM.TEAM_C })
				_board.Write((uint)_game.Seats.Where(s => s.Team == team).Sum(s => s.Crazies));
			_game.Seats.ForEach(s => s.Crazies = 0);
		}

		/// <summary> Bubble: a player's crazy judgement, its slot to all. </summary>
		void SmtbCrazy(Game _game, Seat _seat)
		{
			_seat.Crazies++;
			SendAll(_game, PacketType.SC_ANS_GAMEMODE, new PacketWriter().Write((ushort)_game.Mode).Write((byte)3).Write(_seat.Slot));
		}
	}
}
