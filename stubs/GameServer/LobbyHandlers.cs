// Stand-in for the game's servers: what the lobby asks for on entering, read from the account's character:
// the player's data one category at a time (NetComponent_ReqUserinfo) and the outfit worn. Couple, fam,
// friends and mail answer in SocialHandlers, collections and attendance in RewardHandlers.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
	public class LobbyHandlers
	{
		// A list answer carries at most this many entries; more come in further answers, and an empty one ends it.
		const int EntriesPerAnswer = 100;
		const string DateFormat = "yyyy/MM/dd-HH:mm:ss:fff";

		readonly GameServerHost m_Host;

		public LobbyHandlers(GameServerHost _host)
		{
			m_Host = _host;
			_host.On(ServerRole.Game, PacketType.CS_REQ_USERINFO, UserInfo);
			_host.On(ServerRole.Game, PacketType.CS_REQ_ITEMWEAR, Wear);
		}

		static string Date(DateTime _time)
		{
			return _time == default(DateTime) ? string.Empty : _time.ToString(DateFormat);
		}

		/// <summary> Network key, category; every answer is category, result (1 done, 0 failed), then its data. </summary>
		void UserInfo(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null) return;
			USERINFO_TYPE type = (USERINFO_TYPE)_pac.ReadByte();
			Character ch = account.Character;
			if (ch == null || (type == USERINFO_TYPE.BASE_INFO && _pac.ReadUInt32() != account.Uid))
			{
				_conn.Send(PacketType.SC_ANS_USERINFO, Head(type, false));
				return;
			}

			switch (type)
			{
				case USERINFO_TYPE.BASE_INFO:
					Send(_conn, Head(type).Write(ch.NickName, 60).Write(ch.Gender).Write(ch.Level).Write(ch.Exp)
						.Write(ch.InventoryLevel).Write(ch.MacroLevel).Write(ch.CoordiSlotLevel).Write(ch.MaxIQ).Write(ch.CurrentIQ)
						.Write(ch.TodayPlayTime).Write(ch.SeasonPlayTime).Write(ch.CouponGauge));
					break;
				case USERINFO_TYPE.CASH_INFO:
					Send(_conn, Head(type).Write(ch.Cash).Write(ch.GameMoney).Write(ch.Gold).Write(ch.Mileage).Write(ch.Stamp).Write(ch.InApp));
					break;
				case USERINFO_TYPE.PARTS_INVEN:
				case USERINFO_TYPE.SET_INVEN:
				case USERINFO_TYPE.GENERAL_INVEN:
				case USERINFO_TYPE.MATERIAL_INVEN:
					SendList(_conn, type, ch.ItemsOf(type), (w, i) => ItemHead(w, i).Write(i.Count).Write(Date(i.Expires), 60));
					break;
				case USERINFO_TYPE.ACC_INVEN:
					SendList(_conn, type, ch.ItemsOf(type), (w, i) =>
					{
						// As the client reads them (ItemTableClass): the fusions made, then exp, beat, couple, fam and coin.
						uint[] a = i.Abilities;
						ItemHead(w, i).Write(Date(i.Expires), 60).Write(i.EnchantLevel).Write(a[(int)STATE_TYPE.EXP - 1]).Write(a[(int)STATE_TYPE.BEAT - 1])
							.Write(a[(int)STATE_TYPE.COUPLE - 1]).Write(a[(int)STATE_TYPE.FAM - 1]).Write(a[(int)STATE_TYPE.COIN - 1]);
					});
					break;
				case USERINFO_TYPE.BLUEPRINT_INVEN:
					SendList(_conn, type, ch.ItemsOf(type), (w, i) => ItemHead(w, i).Write(Date(i.Expires), 60).Write(Date(i.WeaveEnds), 60));
					break;
				case USERINFO_TYPE.PROFILEITEM:
					SendList(_conn, type, ch.ItemsOf(type), (w, i) => w.Write(i.Id).Write((ulong)i.Slot).Write(i.Worn ? (byte)1 : (byte)0)
						.Write(i.ExpireType).Write(i.Count).Write(Date(i.Expires), 60));
					break;
				case USERINFO_TYPE.QUEST_INVEN:
					m_Host.Rewards.HandOutQuests(ch);
					SendList(_conn, type, ch.Quests.OrderBy(q => q.Slot), (w, q) => w.Write(q.Slot).Write(q.Id).Write(q.Serial)
						.Write((byte)(q.Complete ? 1 : 0)).Write((byte)(q.YearLimit ? 1 : 0)).Write(q.Count)
						.Write(Date(q.LimitTime), 60).Write(Date(q.CompleteTime), 60));
					break;
				case USERINFO_TYPE.SINGLE_INVEN:
				case USERINFO_TYPE.BUBBLE_INVEN:
					SendList(_conn, type, type == USERINFO_TYPE.SINGLE_INVEN ? ch.ClassicScores : ch.BubbleScores,
						(w, s) => w.Write(s.Key).Write(s.Value.MusicName, 60).Write(s.Value.HighScore));
					break;
				case USERINFO_TYPE.LADDER_INVEN:
					Send(_conn, Head(type).Write(ch.LadderGrade).Write(ch.LadderPoint));
					break;
				case USERINFO_TYPE.DAILY_INFO:
					Send(_conn, Head(type).Write(ch.DailyState).Write(ch.DailyStage));
					break;
				case USERINFO_TYPE.DISCOUNT_COUPON:
					SendList(_conn, type, ch.Coupons.OrderBy(c => c.Slot), (w, c) => w.Write(c.Slot).Write(c.Id).Write(c.Uid)
						.Write((byte)(c.Used ? 1 : 0)).Write((byte)(c.Limited ? 0 : 1)).Write(Date(c.Expires), 60));
					break;
				case USERINFO_TYPE.TITLE_INVEN:
					// The title worn now (1).
					Send(_conn, Head(type).Write((byte)1).Write(ch.TitlePrefix).Write(ch.TitleName).Write(ch.TitleSuffix));
					break;
				case USERINFO_TYPE.LIMITED_SALE:
					// No item of the shop is on limited sale here: an empty list, which the client takes as done.
					Send(_conn, Head(type).Write((byte)0));
					break;
				default:
					Console.WriteLine("GameServer: user info of category {0} ignored", type);
					break;
			}
		}

		static PacketWriter Head(USERINFO_TYPE _type, bool _ok = true)
		{
			return new PacketWriter().Write((byte)_type).Write((byte)(_ok ? 1 : 0));
		}

		static PacketWriter ItemHead(PacketWriter _w, Item _item)
		{
			return _w.Write(_item.Slot).Write(_item.Id).Write(_item.Serial).Write((byte)(_item.Worn ? 1 : 0)).Write(_item.ExpireType);
		}

		static void Send(Connection _conn, PacketWriter _answer)
		{
			_conn.Send(PacketType.SC_ANS_USERINFO, _answer);
		}

		/// <summary> The entries in answers of at most EntriesPerAnswer, then an answer with none, which ends the list. </summary>
		static void SendList<T>(Connection _conn, USERINFO_TYPE _type, IEnumerable<T> _entries, Action<PacketWriter, T> _write)
		{
			List<T> all = _entries.ToList();
			for (int start = 0; start < all.Count; start += EntriesPerAnswer)
			{
				List<T> part = all.Skip(start).Take(EntriesPerAnswer).ToList();
				PacketWriter answer = Head(_type).Write((byte)part.Count);
				foreach (T entry in part)
					_write(answer, entry);
				Send(_conn, answer);
			}
			Send(_conn, Head(_type).Write((byte)0));
		}
	
		/// <summary>
		/// Inventory slots of the figure (a general item), hair, face, tunic, pants, shoes, the set, then a byte count
		/// of accessory slots. 0 or -1 is nothing of one's own in that place (the figure's default): a part so sent is
		/// the owned DEFAULT part of that place, which is worn; any other slot must be an owned item of that kind, or
		/// the whole outfit is refused (2).
		/// </summary>
		void Wear(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null || account.Character == null) return;
			Character ch = account.Character;
			List<KeyValuePair<USERINFO_TYPE, uint>> outfit = new List<KeyValuePair<USERINFO_TYPE, uint>>();
			USERINFO_TYPE[] kinds = { USERINFO_TYPE.GENERAL_INVEN, USERINFO_TYPE.PARTS_INVEN, USERINFO_TYPE.PARTS_INVEN,
				USERINFO_TYPE.PARTS_INVEN, USERINFO_TYPE.PARTS_INVEN, USERINFO_TYPE.PARTS_INVEN, USERINFO_TYPE.SET_INVEN };
			foreach (USERINFO_TYPE kind in kinds)
				outfit.Add(new KeyValuePair<USERINFO_TYPE, uint>(kind, _pac.ReadUInt32()));
			int accCount = _pac.ReadByte();
			for (int i = 0; i < accCount; i++)
				outfit.Add(new KeyValuePair<USERINFO_TYPE, uint>(USERINFO_TYPE.ACC_INVEN, _pac.ReadUInt32()));

			List<KeyValuePair<USERINFO_TYPE, uint>> owned = outfit.Where(o => o.Value != 0 && o.Value != uint.MaxValue).ToList();
			bool ok = owned.All(o => ch.Items.Any(i => i.Kind == o.Key && i.Slot == o.Value));
			if (ok)
			{
				// A general item is worn only as the figure.
				foreach (Item item in ch.Items.Where(i => kinds.Contains(i.Kind) || i.Kind == USERINFO_TYPE.ACC_INVEN))
					item.Worn = owned.Any(o => o.Key == item.Kind && o.Value == item.Slot);
				PARTS_TYPE[] places = { PARTS_TYPE.PART_HAIR, PARTS_TYPE.PART_FACE, PARTS_TYPE.PART_TUNIC, PARTS_TYPE.PART_PANTS, PARTS_TYPE.PART_SHOES };
				for (int p = 0; p < places.Length; p++)
				{
					if (outfit[p + 1].Value != 0 && outfit[p + 1].Value != uint.MaxValue)
						continue;
					Item def = ch.ItemsOf(USERINFO_TYPE.PARTS_INVEN).FirstOrDefault(i => m_Host.Shop.Row(TABLE_TYPE.PARTS, (int)i.Id) is PartsInfo row
						&& row.Condition == ITEM_CONDITION.BASIC && row.Type == places[p]);
					if (def != null)
						def.Worn = true;
				}
			}
			_conn.Send(PacketType.SC_ANS_ITEMWEAR, new PacketWriter().Write((byte)(ok ? 1 : 2)));
		}
	}
}
