// Stand-in for the game's servers: the shop and the items of an account: buying for a period with beat, cash or
// gold (the game's own prices, Helper.GetRealPrice, with a coupon), deleting, using general items and boxes, the
// brooch lab's compose, making an item from a blueprint, trading items between players, the cash charge (billing
// answers unpaid, so no receipt is ever good) and the outfit a new character starts in. Rows come from the same
// table files the asset server bundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace GameServer
{
	public class ShopHandlers
	{
		// Answers of CS_REQ_ITEMDELETE.
		const byte DeleteOk = 1, DeleteNoItem = 3, DeleteWorn = 4, DeleteProhibited = 5;
		// Answers of CS_REQ_ITEMUSE: 1 used, 2 failed.
		const byte UseOk = 1, UseFailed = 2;
		// Answers of CS_REQ_DIYITEM (Blueprint's failure messages).
		const byte CreateOk = 1, CreateFailed = 2, CreateNoUser = 3, CreateNoBlueprint = 4, CreateNoMaterial = 5, CreateGender = 6,
			ResetFailed = 7, ResetNoMoney = 9;
		// The cool time a reloadable blueprint (IsReloadEnable) starts on each make.
		static readonly TimeSpan CoolTime = TimeSpan.FromHours(24);
		// Answers of CS_REQ_ITEMDEAL's results.
		const byte DealOk = 1, DealFailed = 2, DealItemType = 3, DealItemCount = 4, DealNoUser = 5, DealNoBeat = 6, DealOwn = 7, DealPrice = 8;
		// Answer codes of CS_REQ_INAPP: 1 the purchase id, 4 a receipt that does not check.
		const byte InAppPurchaseId = 1, InAppReceipt = 4;
		const string RandomBox = "randombox", PackageBox = "packagebox", SelectBox = "selectbox", MacroTab = "macro";

		readonly GameServerHost m_Host;
		readonly Dictionary<int, PartsInfo> m_Parts;
		readonly Dictionary<int, AccessoryInfo> m_Accs;
		readonly Dictionary<int, SetInfo> m_Sets;
		readonly Dictionary<int, GeneralInfo> m_Generals;
		readonly Dictionary<int, MaterialInfo> m_Materials;
		readonly Dictionary<int, BlueprintInfo> m_Blueprints;
		readonly Dictionary<int, CoupleInfo> m_Couples;
		readonly Dictionary<int, JewelInfo> m_Jewels;
		readonly Dictionary<int, CouponTableInfo> m_Coupons;
		readonly Dictionary<int, FamItemInfo> m_FamItems;
		readonly Dictionary<int, List<BoxItemInfo_Couple>> m_RandomBoxes, m_PackageBoxes, m_SelectBoxes;
		readonly Random m_Random = new Random();
		ulong m_NextSerial = 1;
		// A random box's draw waiting to be taken or drawn again, by its serial: the account and what was drawn.
		readonly Dictionary<uint, KeyValuePair<uint, BoxItemInfo>> m_Draws = new Dictionary<uint, KeyValuePair<uint, BoxItemInfo>>();
		// The draws made from the box of each draw not taken yet (the first included).
		readonly Dictionary<uint, int> m_DrawsMade = new Dictionary<uint, int>();
		// A trade offered, by the buyer's and the seller's uid: the item (kind, slot), count and price.
		readonly Dictionary<KeyValuePair<uint, uint>, Offer> m_Offers = new Dictionary<KeyValuePair<uint, uint>, Offer>();

		class Offer
		{
			public uint Seller;
			public USERINFO_TYPE Kind;
			public uint Slot;
			public uint Count;
			public uint Price;
		}

		public ShopHandlers(GameServerHost _host)
		{
			m_Host = _host;
			m_Parts = m_Host.Table<Dictionary<int, PartsInfo>>("lbm_itemtable");
			m_Accs = m_Host.Table<Dictionary<int, AccessoryInfo>>("lbm_itemtable_acc");
			m_Sets = m_Host.Table<Dictionary<int, SetInfo>>("lbm_itemtable_set");
			m_Generals = m_Host.Table<Dictionary<int, GeneralInfo>>("lbm_generalitemtable");
			m_Materials = m_Host.Table<Dictionary<int, MaterialInfo>>("tbl_item_material");
			m_Blueprints = m_Host.Table<Dictionary<int, BlueprintInfo>>("blueprinttable");
			m_Couples = m_Host.Table<Dictionary<int, CoupleInfo>>("lbm_itemtable_couple");
			m_Jewels = m_Host.Table<Dictionary<int, JewelInfo>>("jeweltable");
			m_Coupons = m_Host.Table<Dictionary<int, CouponTableInfo>>("tbl_item_discountcoupon");
			m_FamItems = m_Host.Table<Dictionary<int, FamItemInfo>>("lbm_itemtable_fam");
			m_RandomBoxes = m_Host.Table<Dictionary<int, List<BoxItemInfo_Couple>>>("randomboxtable");
			m_PackageBoxes = m_Host.Table<Dictionary<int, List<BoxItemInfo_Couple>>>("packageboxtable");
			m_SelectBoxes = m_Host.Table<Dictionary<int, List<BoxItemInfo_Couple>>>("selectboxtable");

			_host.On(ServerRole.Game, PacketType.CS_REQ_ITEMBUY, Buy);
			_host.On(ServerRole.Game, PacketType.CS_REQ_ITEMDELETE, Delete);
			_host.On(ServerRole.Game, PacketType.CS_REQ_ITEMUSE, Use);
			_host.On(ServerRole.Game, PacketType.CS_REQ_COMPOSE, Compose);
			_host.On(ServerRole.Game, PacketType.CS_REQ_DIYITEM, CreateItem);
			_host.On(ServerRole.Game, PacketType.CS_REQ_ITEMDEAL, Deal);
			_host.On(ServerRole.Game, PacketType.CS_REQ_INAPP, InApp);
		}

		/// <summary> The figure item a player wears; with none worn, the bone item of its gender's first figure, as the
		/// client takes its own (M1 or F2); 0 when the table has none. </summary>
		public uint FigureItem(Character _ch)
		{
			Item worn = _ch.Items.FirstOrDefault(i => i.Kind == USERINFO_TYPE.GENERAL_INVEN && i.Worn);
			FIGURE figure = _ch.Gender == (byte)GENDER.MALE ? FIGURE.M1 : FIGURE.F2;
			return worn != null ? worn.Id : (uint)m_Generals.Values.Where(g => g.Type == GENERAL_TYPE.BONE && g.Figure == figure).Select(g => g.ID).DefaultIfEmpty(0).Min();
		}

		/// <summary> The parts and the set a character wears, in the order the figure packets carry them: hair, face, tunic,
		/// pants, shoes, set; _none for one not worn. </summary>
		public uint[] WornParts(Character _ch, uint _none)
		{
			PARTS_TYPE[] order = { PARTS_TYPE.PART_HAIR, PARTS_TYPE.PART_FACE, PARTS_TYPE.PART_TUNIC, PARTS_TYPE.PART_PANTS, PARTS_TYPE.PART_SHOES };
			List<PartsInfo> worn = _ch.ItemsOf(USERINFO_TYPE.PARTS_INVEN).Where(i => i.Worn).Select(i => Find(m_Parts, (int)i.Id)).Where(p => p != null).ToList();
			return order.Select(t => worn.Where(p => p.Type == t).Select(p => (uint)p.ID).DefaultIfEmpty(_none).First())
				.Concat(_ch.ItemsOf(USERINFO_TYPE.SET_INVEN).Where(i => i.Worn).Select(i => i.Id).DefaultIfEmpty(_none).Take(1)).ToArray();
		}

		/// <summary> The outfit a player wears, as the figure texts carry it (CustomFunction.GetFigure): the figure item, hair,
		/// face, tunic, pants, shoes, the set (0 one not worn), the accessories' count and the accessories. </summary>
		public string Outfit(Character _ch)
		{
			List<uint> accs = _ch.ItemsOf(USERINFO_TYPE.ACC_INVEN).Where(i => i.Worn).Select(i => i.Id).ToList();
			return string.Join(",", new[] { FigureItem(_ch) }.Concat(WornParts(_ch, 0)).Concat(new[] { (uint)accs.Count }).Concat(accs));
		}

		public ItemInfo Row(TABLE_TYPE _type, int _id)
		{
			switch (_type)
			{
				case TABLE_TYPE.PARTS: return Find(m_Parts, _id);
				case TABLE_TYPE.ACCESSORY: return Find(m_Accs, _id);
				case TABLE_TYPE.SET: return Find(m_Sets, _id);
				case TABLE_TYPE.GENERAL: return Find(m_Generals, _id);
				case TABLE_TYPE.MATERIAL: return Find(m_Materials, _id);
				case TABLE_TYPE.BLUEPRINT: return Find(m_Blueprints, _id);
				case TABLE_TYPE.COUPLE: return Find(m_Couples, _id);
				default: return null;
			}
		}

		static T Find<T>(Dictionary<int, T> _table, int _id) where T : class
		{
			T row;
			return _table.TryGetValue(_id, out row) ? row : null;
		}

		static USERINFO_TYPE KindOf(TABLE_TYPE _type)
		{
			switch (_type)
			{
				case TABLE_TYPE.PARTS: return USERINFO_TYPE.PARTS_INVEN;
				case TABLE_TYPE.ACCESSORY: return USERINFO_TYPE.ACC_INVEN;
				case TABLE_TYPE.SET: return USERINFO_TYPE.SET_INVEN;
				case TABLE_TYPE.GENERAL: return USERINFO_TYPE.GENERAL_INVEN;
				case TABLE_TYPE.MATERIAL: return USERINFO_TYPE.MATERIAL_INVEN;
				case TABLE_TYPE.BLUEPRINT: return USERINFO_TYPE.BLUEPRINT_INVEN;
				default: return USERINFO_TYPE.BASE_INFO; // no inventory
			}
		}

		static bool Counted(TABLE_TYPE _type)
		{
			return _type == TABLE_TYPE.GENERAL || _type == TABLE_TYPE.MATERIAL;
		}

		static bool Fits(GENDER _item, byte _gender)
		{
			return _item != GENDER.MALE && _item != GENDER.FEMALE || (byte)_item == _gender;
		}

		/// <summary> The outfit of a new character: the BASIC parts and DEFAULT figure of its gender, worn. </summary>
		public void GiveStartingOutfit(Character _ch)
		{
			foreach (PartsInfo info in m_Parts.Values.Where(p => p.Condition == ITEM_CONDITION.BASIC && Fits(p.Gender, _ch.Gender) && p.Gender != GENDER.NONE))
				Give(_ch, TABLE_TYPE.PARTS, info.ID, DAY.UNLIMITED, 1).Worn = true;
			foreach (GeneralInfo info in m_Generals.Values.Where(g => g.Condition == ITEM_CONDITION.DEFAULT && g.Type == GENERAL_TYPE.BONE && Fits(g.Gender, _ch.Gender) && g.Gender != GENDER.NONE))
			{
				// The figure is the character's own for good (a default item, no count shown).
				Item figure = Give(_ch, TABLE_TYPE.GENERAL, info.ID, DAY.UNLIMITED, 1);
				figure.Worn = true;
				figure.ExpireType = 0;
			}
		}

		/// <summary>
		/// Puts an item in the character's inventory: a counted item (general, material) adds to the one owned, any
		/// other takes the next free slot, for the period (unlimited has no end).
		/// </summary>
		public Item Give(Character _ch, TABLE_TYPE _type, int _id, DAY _day, uint _count)
		{
			USERINFO_TYPE kind = KindOf(_type);
			if (Counted(_type))
			{
				Item owned = _ch.Items.FirstOrDefault(i => i.Kind == kind && i.Id == (uint)_id);
				if (owned != null)
				{
					owned.Count += _count;
					return owned;
				}
			}
			Item item = new Item { Kind = kind, Id = (uint)_id, Serial = m_NextSerial++ };
			item.Slot = _ch.Items.Where(i => i.Kind == kind).Select(i => i.Slot).DefaultIfEmpty(0u).Max() + 1;
			int days = _day == DAY.Day1 ? 1 : _day == DAY.Day7 ? 7 : _day == DAY.Day30 ? 30 : 0;
			if (Counted(_type) || days == 0)
			{
				item.ExpireType = 1;
				item.Count = Counted(_type) ? _count : 0;
			}
			else
			{
				item.ExpireType = 2;
				item.Count = (uint)days;
				item.Expires = DateTime.Now.AddDays(days);
			}
			_ch.Items.Add(item);
			return item;
		}

		/// <summary> A reward of a box: an item of a table, beat, exp, cash or gold counted, or a discount coupon. </summary>
		void Give(Character _ch, BoxItemInfo _reward)
		{
			switch (_reward.ItemType)
			{
				case eItemType.Item_Beat: _ch.GameMoney += (uint)_reward.ItemCount; break;
				case eItemType.Item_Exp: _ch.Exp += (uint)_reward.ItemCount; break;
				case eItemType.Item_Cash: _ch.Cash += (uint)_reward.ItemCount; break;
				case eItemType.Item_Gold: _ch.Gold += (uint)_reward.ItemCount; break;
				case eItemType.Item_LuckyCoin: _ch.Mileage += (uint)_reward.ItemCount; break;
				case eItemType.Item_Coupon:
					{
						int days = _reward.Day == DAY.Day1 ? 1 : _reward.Day == DAY.Day7 ? 7 : 30;
						_ch.Coupons.Add(new Coupon { Slot = _ch.Coupons.Select(c => c.Slot).DefaultIfEmpty(0u).Max() + 1, Id = (uint)_reward.ItemSeq,
							Uid = m_NextSerial++, Limited = true, Expires = DateTime.Now.AddDays(days) });
					}
					break;
				default:
					Give(_ch, (TABLE_TYPE)_reward.ItemType, _reward.ItemSeq, _reward.Day, (uint)Math.Max(1, _reward.ItemCount));
					break;
			}
		}

		static uint Money(Character _ch, PRICE_TYPE _type)
		{
			switch (_type)
			{
				case PRICE_TYPE.GAMEMONEY: return _ch.GameMoney;
				case PRICE_TYPE.CASH: return _ch.Cash;
				case PRICE_TYPE.GOLD: return _ch.Gold;
				default: return 0;
			}
		}

		static void Pay(Character _ch, PRICE_TYPE _type, uint _price)
		{
			switch (_type)
			{
				case PRICE_TYPE.GAMEMONEY: _ch.GameMoney -= _price; break;
				case PRICE_TYPE.CASH: _ch.Cash -= _price; break;
				case PRICE_TYPE.GOLD: _ch.Gold -= _price; break;
			}
		}

		/// <summary>
		/// One item bought for a period with a coupon slot (0 none): an ErrorCode answer, or 1 with the item given and
		/// the price (the game's own, less the coupon) taken. A period the row gives no price for is not sold.
		/// </summary>
		public int Buy(Character _ch, PRICE_TYPE _priceType, TABLE_TYPE _type, int _id, DAY _day, int _couponSlot)
		{
			if (_type == TABLE_TYPE.FAM)
				return BuyFam(_ch, _priceType, _id, _day, _couponSlot);
			ItemInfo info = Row(_type, _id);
			// A couple item is the couple's, kept with it (no inventory of the buyer's).
			if (KindOf(_type) == USERINFO_TYPE.BASE_INFO && (_type != TABLE_TYPE.COUPLE || _ch.Couple == null))
				return (int)ErrorCode.BuyFail_ItemType;
			if (info == null || !info.IsSellEnable || info.Condition == ITEM_CONDITION.DEFAULT)
				return (int)ErrorCode.BuyFail_ItemID;
			if (info.PriceType != _priceType)
				return (int)ErrorCode.BuyFail_BuyType;
			if (!Fits(info.Gender, _ch.Gender))
				return (int)ErrorCode.BuyFail_SexCode;
			int paid = Charge(_ch, _priceType, _couponSlot, c => Helper.GetRealPrice(info, _day, c));
			if (paid != 1)
				return paid;
			if (_type == TABLE_TYPE.COUPLE)
				_ch.Couple.Items.Add((uint)_id);
			else
				Give(_ch, _type, _id, _day, 1);
			return 1;
		}

		/// <summary>
		/// A fam shop's row (the fam table's ID, as the client sends it): for a member of a fam of its level (limit_fam_lv)
		/// at least, its item of the item tables at the row's price for the period (less the coupon, as Buy: Charge).
		/// </summary>
		int BuyFam(Character _ch, PRICE_TYPE _priceType, int _id, DAY _day, int _couponSlot)
		{
			FamItemInfo fam = Find(m_FamItems, _id);
			ItemInfo info = fam != null ? Row(fam.TableType, fam.SubID) : null;
			if (info == null || !fam.IsSellEnable || info.FameInfoID != _id)
				return (int)ErrorCode.BuyFail_ItemID;
			if (_ch.Fam == null || m_Host.Social.FamLevel(_ch.Fam) < fam.FamLevel)
				return (int)ErrorCode.BuyFail_Level;
			if (fam.PriceType != _priceType)
				return (int)ErrorCode.BuyFail_BuyType;
			if (!Fits(info.Gender, _ch.Gender))
				return (int)ErrorCode.BuyFail_SexCode;
			int paid = Charge(_ch, _priceType, _couponSlot, c => Helper.GetRealPrice(fam, _day, c));
			if (paid != 1)
				return paid;
			Give(_ch, fam.TableType, fam.SubID, _day, 1);
			return 1;
		}

		/// <summary>
		/// Takes a buy's price (the row's for the period, less the coupon of that slot, 0 none) from the buyer's money and
		/// uses the coupon up: 1, or the ErrorCode refusing it (no such coupon, no price for the period, too little money).
		/// </summary>
		int Charge(Character _ch, PRICE_TYPE _priceType, int _couponSlot, Func<CouponInfo, int> _price)
		{
			Coupon coupon = _couponSlot != 0 ? _ch.Coupons.FirstOrDefault(c => c.Slot == (uint)_couponSlot && !c.Used) : null;
			CouponTableInfo row = coupon != null ? Find(m_Coupons, (int)coupon.Id) : null;
			if (_couponSlot != 0 && row == null)
				return (int)ErrorCode.BuyFail_CouponCount;
			if (_price(null) <= 0)
				return (int)ErrorCode.BuyFail_Date;
			int price = _price(row != null ? new CouponInfo { TableInfo = row, Slot = _couponSlot } : null);
			if (price > Money(_ch, _priceType))
				return (int)ErrorCode.BuyFail_Cost;
			Pay(_ch, _priceType, (uint)price);
			if (coupon != null)
				coupon.Used = true;
			return 1;
		}

		/// <summary> Network key, price type, table type, item id, period, coupon slot; the answer echoes them after a 1. </summary>
		void Buy(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null || account.Character == null) return;
			PRICE_TYPE priceType = (PRICE_TYPE)_pac.ReadByte();
			TABLE_TYPE type = (TABLE_TYPE)_pac.ReadByte();
			uint id = _pac.ReadUInt32();
			DAY day = (DAY)_pac.ReadByte();
			uint coupon = _pac.ReadUInt32();
			int result = Buy(account.Character, priceType, type, (int)id, day, (int)coupon);
			PacketWriter answer = new PacketWriter().Write((byte)result);
			if (result == 1)
				answer.Write((byte)priceType).Write((byte)type).Write(id).Write((byte)day).Write(coupon);
			_conn.Send(PacketType.SC_ANS_ITEMBUY, answer);
		}

		/// <summary> Network key, table type, slot: an item worn or one every character starts with is kept. </summary>
		void Delete(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null || account.Character == null) return;
			TABLE_TYPE type = (TABLE_TYPE)_pac.ReadByte();
			uint slot = _pac.ReadUInt32();
			Character ch = account.Character;
			Item item = ch.Items.FirstOrDefault(i => i.Kind == KindOf(type) && i.Slot == slot);
			ItemInfo info = item != null ? Row(type, (int)item.Id) : null;
			byte result;
			if (item == null)
				result = DeleteNoItem;
			else if (item.Worn)
				result = DeleteWorn;
			else if (info != null && info.Condition == (info is PartsInfo ? ITEM_CONDITION.BASIC : ITEM_CONDITION.DEFAULT))
				result = DeleteProhibited;
			else
			{
				ch.Items.Remove(item);
				result = DeleteOk;
			}
			_conn.Send(PacketType.SC_ANS_ITEMDELETE, new PacketWriter().Write(result));
		}

		/// <summary>
		/// Network key and a general item's id, then what its kind needs: a random box the serial of the draw (0 the
		/// first) and whether it is taken, a select box the slot chosen. A box or item used up goes from the inventory.
		/// The macro tab is bought where it is used (MacroPopup): its fixed price taken, one more tab, up to TotalLimit.
		/// </summary>
		void Use(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null || account.Character == null) return;
			Character ch = account.Character;
			uint id = _pac.ReadUInt32();
			GeneralInfo info = Find(m_Generals, (int)id);
			Item owned = ch.Items.FirstOrDefault(i => i.Kind == USERINFO_TYPE.GENERAL_INVEN && i.Id == id && i.Count > 0);
			string kind = info != null ? info.GeneralItemType : null;
			if (kind == RandomBox)
			{
				UseRandomBox(_conn, account, id, owned, _pac.ReadUInt32(), _pac.ReadByte() == 1);
				return;
			}
			if (kind == MacroTab)
			{
				int price = Helper.GetRealPrice(info, DAY.NONE);
				bool added = ch.MacroLevel < (uint)info.TotalLimit && Money(ch, info.PriceType) >= (uint)price;
				if (added)
				{
					Pay(ch, info.PriceType, (uint)price);
					ch.MacroLevel++;
				}
				PacketWriter macro = new PacketWriter().Write(added ? UseOk : UseFailed);
				_conn.Send(PacketType.SC_ANS_ITEMUSE, added ? macro.Write(id) : macro);
				return;
			}
			if (id == GameDefine.BoastBroochBroadCast)
			{
				UseBooster(_conn, account, owned, _pac.ReadUInt32());
				return;
			}
			bool ok = owned != null;
			if (ok && kind == PackageBox)
			{
				List<BoxItemInfo_Couple> rows;
				ok = m_PackageBoxes.TryGetValue((int)id, out rows);
				if (ok)
					foreach (BoxItemInfo_Couple row in rows)
						Give(ch, ForGender(row, ch.Gender));
			}
			else if (ok && kind == SelectBox)
			{
				int slot = _pac.ReadByte();
				List<BoxItemInfo_Couple> rows;
				ok = m_SelectBoxes.TryGetValue((int)id, out rows) && slot < rows.Count;
				if (ok)
					Give(ch, ForGender(rows[slot], ch.Gender));
			}
			if (ok)
				UseUp(ch, owned);
			PacketWriter answer = new PacketWriter().Write(ok ? UseOk : UseFailed);
			_conn.Send(PacketType.SC_ANS_ITEMUSE, ok ? answer.Write(id) : answer);
		}

		/// <summary>
		/// The brooch boast's booster, used on the brooch of that accessory slot: the answer, to the user and to every
		/// other player online, is the brooch's kind (ITEM_BROOCH), the boaster's name, the brooch and its fusion values
		/// (exp, beat, couple, fam, coins).
		/// </summary>
		void UseBooster(Connection _conn, Account _account, Item _owned, uint _slot)
		{
			Character ch = _account.Character;
			Item brooch = ch.Items.FirstOrDefault(i => i.Kind == USERINFO_TYPE.ACC_INVEN && i.Slot == _slot);
			if (_owned == null || brooch == null)
			{
				_conn.Send(PacketType.SC_ANS_ITEMUSE, new PacketWriter().Write(UseFailed));
				return;
			}
			UseUp(ch, _owned);
			uint[] a = brooch.Abilities;
			PacketWriter boast = new PacketWriter().Write(UseOk).Write((uint)RealConst.DM_ACCESSORY_TYPE.ITEM_BROOCH).Write(ch.NickName, 60).Write(brooch.Id)
				.Write(a[(int)STATE_TYPE.EXP - 1]).Write(a[(int)STATE_TYPE.BEAT - 1]).Write(a[(int)STATE_TYPE.COUPLE - 1]).Write(a[(int)STATE_TYPE.FAM - 1]).Write(a[(int)STATE_TYPE.COIN - 1]);
			foreach (Account to in m_Host.GameConnections().Select(c => c.Account).Where(p => p != null && p.Character != null && p.GameConnection != null).Distinct())
				to.GameConnection.Send(PacketType.SC_ANS_ITEMUSE, boast);
		}

		static BoxItemInfo ForGender(BoxItemInfo_Couple _row, byte _gender)
		{
			return _gender == (byte)GENDER.FEMALE ? _row.femaleinfo : _row.maleinfo;
		}

		static void UseUp(Character _ch, Item _item)
		{
			if (--_item.Count == 0)
				_ch.Items.Remove(_item);
		}

		/// <summary>
		/// Serial 0 opens a box (one is used up) and draws; a serial of a draw not taken draws again for the box's lucky
		/// coins, while the draws made stay under its RandomBox_MaxDraw (RandomBoxUI counts the first among them); taking
		/// gives what was drawn (lucky coins to the mileage). The answer: 1, the box, the serial, whether it answers a
		/// taking (RandomBoxUI's _isRecv), then what was drawn.
		/// </summary>
		void UseRandomBox(Connection _conn, Account _account, uint _box, Item _owned, uint _serial, bool _take)
		{
			Character ch = _account.Character;
			GeneralInfo info = Find(m_Generals, (int)_box);
			List<BoxItemInfo_Couple> rows;
			KeyValuePair<uint, BoxItemInfo> draw;
			bool pending = _serial != 0 && m_Draws.TryGetValue(_serial, out draw) && draw.Key == _account.Uid;
			int made = pending ? m_DrawsMade[_serial] : 0;
			bool again = pending && !_take;
			bool ok = m_RandomBoxes.TryGetValue((int)_box, out rows) && rows.Count > 0 && (_serial == 0 ? _owned != null : pending)
				&& (!again || (info != null && made < info.RandomBox_MaxDraw && ch.Mileage >= (uint)Math.Max(0, info.RandomBox_LuckyCoin)));
			if (!ok)
			{
				_conn.Send(PacketType.SC_ANS_ITEMUSE, new PacketWriter().Write(UseFailed));
				return;
			}
			BoxItemInfo drawn;
			if (_take)
			{
				drawn = m_Draws[_serial].Value;
				m_Draws.Remove(_serial);
				m_DrawsMade.Remove(_serial);
				Give(ch, drawn);
			}
			else
			{
				if (_serial == 0)
					UseUp(ch, _owned);
				else
				{
					ch.Mileage -= (uint)Math.Max(0, info.RandomBox_LuckyCoin);
					m_Draws.Remove(_serial);
					m_DrawsMade.Remove(_serial);
				}
				drawn = ForGender(rows[m_Random.Next(rows.Count)], ch.Gender);
				_serial = (uint)m_NextSerial++;
				m_Draws[_serial] = new KeyValuePair<uint, BoxItemInfo>(_account.Uid, drawn);
				m_DrawsMade[_serial] = made + 1;
			}
			// A counted reward shows its count where an item shows its id.
			bool counted = drawn.ItemType == eItemType.Item_Beat || drawn.ItemType == eItemType.Item_Exp
				|| drawn.ItemType == eItemType.Item_Cash || drawn.ItemType == eItemType.Item_Gold || drawn.ItemType == eItemType.Item_LuckyCoin;
			_conn.Send(PacketType.SC_ANS_ITEMUSE, new PacketWriter().Write(UseOk).Write(_box).Write(_serial).Write((byte)(_take ? 1 : 0))
				.Write((byte)drawn.ItemType).Write((uint)(counted ? drawn.ItemCount : drawn.ItemSeq)).Write((byte)drawn.Day));
		}

		/// <summary>
		/// Network key, 1, the brooch's accessory slot, then the jewels (material ids), one of each used up: each
		/// raises the brooch's ability of its kind by a roll in its range. The answer (NetResult.COMPOSE, result) gives
		/// the brooch's abilities: exp, beat, couple, fam, coins.
		/// </summary>
		void Compose(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null || account.Character == null) return;
			Character ch = account.Character;
			_pac.ReadByte();
			uint slot = _pac.ReadUInt32();
			int count = _pac.ReadByte();
			List<uint> jewels = new List<uint>();
			for (int i = 0; i < count; i++)
				jewels.Add(_pac.ReadUInt32());

			Item brooch = ch.Items.FirstOrDefault(i => i.Kind == USERINFO_TYPE.ACC_INVEN && i.Slot == slot);
			bool ok = brooch != null && jewels.Count > 0 && jewels.All(j => m_Jewels.ContainsKey((int)j))
				&& jewels.GroupBy(j => j).All(g => ch.Items.Any(i => i.Kind == USERINFO_TYPE.MATERIAL_INVEN && i.Id == g.Key && i.Count >= g.Count()));
			PacketWriter answer = new PacketWriter().Write(NetResult.COMPOSE);
			if (!ok)
			{
				_conn.Send(PacketType.SC_ANS_COMPOSE, answer.Write((byte)0));
				return;
			}
			foreach (uint jewel in jewels)
			{
				JewelInfo row = m_Jewels[(int)jewel];
				brooch.Abilities[(int)row.StateType - 1] += (uint)m_Random.Next(row.Min, row.Max + 1);
				UseUp(ch, ch.Items.First(i => i.Kind == USERINFO_TYPE.MATERIAL_INVEN && i.Id == jewel));
			}
			brooch.EnchantLevel++;
			uint[] a = brooch.Abilities;
			_conn.Send(PacketType.SC_ANS_COMPOSE, answer.Write((byte)1).Write(a[(int)STATE_TYPE.EXP - 1]).Write(a[(int)STATE_TYPE.BEAT - 1])
				.Write(a[(int)STATE_TYPE.COUPLE - 1]).Write(a[(int)STATE_TYPE.FAM - 1]).Write(a[(int)STATE_TYPE.COIN - 1]));
		}

		/// <summary> The fusion values of the brooch a character wears (exp, beat, couple, fam, coins, by STATE_TYPE); all 0 with none worn. </summary>
		public uint[] WornBrooch(Character _ch)
		{
			Item worn = _ch.ItemsOf(USERINFO_TYPE.ACC_INVEN).FirstOrDefault(i => i.Worn && m_Accs.ContainsKey((int)i.Id) && m_Accs[(int)i.Id].Type == ACCESSORY_TYPE.BROOCH);
			return worn != null ? worn.Abilities : new uint[5];
		}

		/// <summary>
		/// Network key, kind (1 make, 2 make for another player, 3 reset the cool time), the blueprint's slot, the figure,
		/// the other player's nickname, a price. Making uses up the materials and the blueprint (a reloadable one is kept
		/// and starts its cool time, in which it makes nothing) and gives the blueprint's item of the maker's (or the
		/// other player's) gender and that figure.
		/// </summary>
		void CreateItem(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null || account.Character == null) return;
			Character ch = account.Character;
			byte kind = _pac.ReadByte();
			uint slot = _pac.ReadUInt32();
			FIGURE figure = (FIGURE)_pac.ReadByte();
			string target = _pac.ReadString(60);
			uint price = _pac.ReadUInt32();

			Character owner = ch;
			if (kind == NetComponent_CreateItem.SEND)
			{
				Account other = m_Host.Accounts.FindByNickName(target);
				owner = other != null ? other.Character : null;
			}
			Item blueprint = ch.Items.FirstOrDefault(i => i.Kind == USERINFO_TYPE.BLUEPRINT_INVEN && i.Slot == slot);
			BlueprintInfo info = blueprint != null ? Find(m_Blueprints, (int)blueprint.Id) : null;
			if (kind == NetComponent_CreateItem.RESET_COOLTIME)
			{
				_conn.Send(PacketType.SC_ANS_DIYITEM, new PacketWriter().Write(kind).Write(ResetCoolTime(ch, blueprint, info, price)));
				return;
			}
			Dictionary<int, int> materials = info != null && info.Materials != null ? info.Materials : new Dictionary<int, int>();
			CreateItemInfo made = info != null && owner != null
				? info.Optional.FirstOrDefault(o => Fits(o.Gender, owner.Gender) && (o.Figure == FIGURE.NONE || o.Figure == figure)) : null;
			byte result;
			if (kind != NetComponent_CreateItem.CREATE && kind != NetComponent_CreateItem.SEND)
				result = CreateFailed;
			else if (owner == null)
				result = CreateNoUser;
			else if (info == null)
				result = CreateNoBlueprint;
			else if (info.IsReloadEnable && blueprint.WeaveEnds > DateTime.Now)
				result = CreateFailed;
			else if (!materials.All(m => ch.Items.Any(i => i.Kind == USERINFO_TYPE.MATERIAL_INVEN && i.Id == (uint)m.Key && i.Count >= m.Value)))
				result = CreateNoMaterial;
			else if (made == null)
				result = CreateGender;
			else
			{
				foreach (KeyValuePair<int, int> m in materials)
				{
					Item owned = ch.Items.First(i => i.Kind == USERINFO_TYPE.MATERIAL_INVEN && i.Id == (uint)m.Key);
					owned.Count -= (uint)m.Value;
					if (owned.Count == 0)
						ch.Items.Remove(owned);
				}
				if (info.IsReloadEnable)
					blueprint.WeaveEnds = DateTime.Now + CoolTime;
				else
					ch.Items.Remove(blueprint);
				Give(owner, made.Type, made.ItemNum, DAY.UNLIMITED, 1);
				result = CreateOk;
			}
			_conn.Send(PacketType.SC_ANS_DIYITEM, new PacketWriter().Write(kind).Write(result));
		}

		/// <summary> Ends a reloadable blueprint's cool time for the price the game asks (game money). </summary>
		static byte ResetCoolTime(Character _ch, Item _blueprint, BlueprintInfo _info, uint _price)
		{
			if (_info == null)
				return CreateNoBlueprint;
			if (!_info.IsReloadEnable || _blueprint.WeaveEnds <= DateTime.Now)
				return ResetFailed;
			if (_ch.GameMoney < _price)
				return ResetNoMoney;
			_ch.GameMoney -= _price;
			_blueprint.WeaveEnds = default(DateTime);
			return CreateOk;
		}

		/// <summary>
		/// 1: a seller offers a tradable material or blueprint (slot, count) to a player for beat; the buyer hears of it
		/// (2). 3: the buyer accepts or refuses; on accepting the beat and the items change hands, and the seller
		/// hears the outcome (4).
		/// </summary>
		void Deal(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null || account.Character == null) return;
			byte sub = _pac.ReadByte();
			if (sub == 1)
				OfferTrade(_conn, account, _pac);
			else if (sub == 3)
				Reply(_conn, account, _pac);
			else
				Console.WriteLine("GameServer: item deal request {0} ignored", sub);
		}

		void OfferTrade(Connection _conn, Account _seller, PacketReader _pac)
		{
			uint uid = _pac.ReadUInt32();
			_pac.ReadString(60);
			TABLE_TYPE type = (TABLE_TYPE)_pac.ReadByte();
			uint slot = _pac.ReadUInt32();
			uint count = _pac.ReadUInt32();
			uint price = _pac.ReadUInt32();
			Account buyer = m_Host.Accounts.Find(uid);
			Item item = _seller.Character.Items.FirstOrDefault(i => i.Kind == KindOf(type) && i.Slot == slot);
			byte result;
			if (buyer == _seller)
				result = DealOwn;
			else if (buyer == null || buyer.Character == null || buyer.GameConnection == null)
				result = DealNoUser;
			else if (!Tradable(type, item))
				result = DealItemType;
			else if (count == 0 || count > (Counted(type) ? item.Count : 1))
				result = DealItemCount;
			else if (price == 0)
				result = DealPrice;
			else
				result = DealOk;
			_conn.Send(PacketType.SC_ANS_ITEMDEAL, new PacketWriter().Write((byte)1).Write(result));
			if (result != DealOk)
				return;
			m_Offers[new KeyValuePair<uint, uint>(buyer.Uid, _seller.Uid)] = new Offer { Seller = _seller.Uid, Kind = KindOf(type), Slot = slot, Count = count, Price = price };
			buyer.GameConnection.Send(PacketType.SC_ANS_ITEMDEAL, new PacketWriter().Write((byte)2).Write(_seller.Uid)
				.Write(_seller.Character.NickName, 60).Write((byte)type).Write(item.Id).Write(count).Write(price));
		}

		bool Tradable(TABLE_TYPE _type, Item _item)
		{
			if (_item == null || _item.Worn)
				return false;
			if (_type == TABLE_TYPE.MATERIAL)
			{
				MaterialInfo info = Find(m_Materials, (int)_item.Id);
				return info != null && info.IsTradeEnable;
			}
			if (_type == TABLE_TYPE.BLUEPRINT)
			{
				BlueprintInfo info = Find(m_Blueprints, (int)_item.Id);
				return info != null && info.IsTradeEnable;
			}
			return false;
		}

		void Reply(Connection _conn, Account _buyer, PacketReader _pac)
		{
			// 1 accepts, 2 refuses, 3 is the buyer's game turning down an offer while another one is open.
			byte reply = _pac.ReadByte();
			bool accept = reply == 1;
			var key = new KeyValuePair<uint, uint>(_buyer.Uid, _pac.ReadUInt32());
			Offer offer;
			m_Offers.TryGetValue(key, out offer);
			m_Offers.Remove(key);
			Account seller = offer != null ? m_Host.Accounts.Find(offer.Seller) : null;
			if (!accept)
			{
				// A refusal always goes through (the buy window closes on it); the one the game sends by itself shows nothing (12).
				_conn.Send(PacketType.SC_ANS_ITEMDEAL, new PacketWriter().Write((byte)3).Write(reply == 2 ? DealOk : (byte)12));
				if (seller != null && seller.GameConnection != null)
					seller.GameConnection.Send(PacketType.SC_ANS_ITEMDEAL, new PacketWriter().Write((byte)4).Write((byte)(reply == 2 ? 2 : 3)));
				return;
			}
			Item item = seller != null && seller.Character != null
				? seller.Character.Items.FirstOrDefault(i => i.Kind == offer.Kind && i.Slot == offer.Slot) : null;
			Character ch = _buyer.Character;
			byte result;
			if (item == null)
				result = DealNoUser;
			else if (ch.GameMoney < offer.Price)
				result = DealNoBeat;
			else
			{
				ch.GameMoney -= offer.Price;
				seller.Character.GameMoney += offer.Price;
				TABLE_TYPE type = offer.Kind == USERINFO_TYPE.MATERIAL_INVEN ? TABLE_TYPE.MATERIAL : TABLE_TYPE.BLUEPRINT;
				if (Counted(type) && item.Count > offer.Count)
					item.Count -= offer.Count;
				else
					seller.Character.Items.Remove(item);
				Give(ch, type, (int)item.Id, DAY.UNLIMITED, offer.Count);
				result = DealOk;
			}
			_conn.Send(PacketType.SC_ANS_ITEMDEAL, new PacketWriter().Write((byte)3).Write(result));
			if (seller != null && seller.GameConnection != null)
				seller.GameConnection.Send(PacketType.SC_ANS_ITEMDEAL, new PacketWriter().Write((byte)4).Write((byte)(result == DealOk ? 1 : 2)));
		}

		/// <summary>
		/// 1, the device's kind and a cash pack: a purchase id is handed out. 2, the purchase id and the store's
		/// receipt: billing answers unpaid, so there is no receipt that checks and no cash is added.
		/// </summary>
		void InApp(Connection _conn, PacketReader _pac)
		{
			Account account = GameHandlers.KeyedAccount(_conn, _pac);
			if (account == null || account.Character == null) return;
			byte sub = _pac.ReadByte();
			if (sub == 1)
			{
				_pac.ReadUInt32();
				uint item = _pac.ReadUInt32();
				_conn.Send(PacketType.SC_ANS_INAPP, new PacketWriter().Write((byte)1).Write(InAppPurchaseId).Write(m_NextSerial++).Write(item));
			}
			else
			{
				ulong purchase = _pac.ReadUInt64();
				_conn.Send(PacketType.SC_ANS_INAPP, new PacketWriter().Write((byte)2).Write(InAppReceipt).Write(purchase).Write(0u));
			}
		}
	}
}
