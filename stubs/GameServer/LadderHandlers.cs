// Stand-in for the game's servers: the ranking match's ladder requests (CS_REQ_LADDER of NetComponent_Ladder and
// NetComponent_ReqRanking): the hours the ranking match is open, and the asker's group ranking, every character of
// the asker's ladder grade by ladder points.
using System.Linq;

namespace GameServer
{
	public class LadderHandlers
	{
		const byte KindGroupRanking = 6;
		const byte KindOpenHours = 8;
		/// <summary> The hours of the day the ranking match is open: all day. </summary>
		const uint OpenFrom = 0, OpenTo = 24;
		const uint Group = 1;

		readonly GameServerHost m_Host;

		public LadderHandlers(GameServerHost _host)
		{
			m_Host = _host;
			_host.On(ServerRole.Game, PacketType.CS_REQ_LADDER, Ladder);
		}

		/// <summary> Network key, kind, then the kind's values. </summary>
		void Ladder(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null || account.Character == null) return;
			byte kind = _pac.ReadByte();
			PacketWriter answer = new PacketWriter().Write(kind);
			if (kind == KindOpenHours)
				answer.Write(OpenFrom).Write(OpenTo);
			else if (kind == KindGroupRanking)
			{
				uint grade = account.Character.LadderGrade;
				Account[] group = m_Host.Accounts.All().Where(a => a.Character != null && a.Character.LadderGrade == grade)
					.OrderByDescending(a => a.Character.LadderPoint).ThenBy(a => a.Uid).ToArray();
				answer.Write(grade).Write(Group).Write((byte)group.Length);
				foreach (Account a in group)
					answer.Write(a.Uid).Write(a.Character.Gender).Write(a.Character.NickName, 60).Write(a.Character.LadderPoint);
			}
			else
			{
				System.Console.WriteLine("GameServer: no ladder rules for kind {0}", kind);
				return;
			}
			_conn.Send(PacketType.SC_ANS_LADDER, answer);
		}
	}
}
