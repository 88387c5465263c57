/*
 * Reads the game's item tables from the binarytable folder beside the test binary and checks the
 * price Helper.GetRealPrice gives, what GameServerHost's Shop.Buy takes and gives or why it
 * refuses, and which parts InventoryTable wears for an outfit. The last test puts tables into
 * BinaryDataReader's private static fields, and an ItemTable into ItemManager's, by reflection;
 * those values stay set after it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using GameServer;
using UnityEngine;
using Xunit;

// The rules issue 14's jobs rest on: the price of a period with a coupon, what a purchase takes and gives, and
// the slots of what is worn.
public class ShopRulesTests
{
	static readonly string Tables = Path.Combine(AppContext.BaseDirectory, "Data", "Bundles", "binarytable");

	/// <summary>
	/// Each table file holds its dictionary as Objects[0]; a T that does not match throws
	/// InvalidCastException.
	/// </summary>
	static T Table<T>(string name)
	{
		return (T)TableFile.Read(Path.Combine(Tables, name + ".txt")).Objects[0];
	}

	static CouponInfo Coupon(int rate)
	{
		return new CouponInfo { Slot = 1, TableInfo = new CouponTableInfo { ID = 1, DiscountRate = rate } };
	}

	[Fact]
	public void ThePriceIsThePeriodsLessTheCouponRoundedDown()
	{
		PartsInfo hoodie = Table<Dictionary<int, PartsInfo>>("lbm_itemtable")[112];
		Assert.Equal(new[] { 150, 700, 2000, 6000 }, new[] { DAY.Day1, DAY.Day7, DAY.Day30, DAY.UNLIMITED }.Select(d => Helper.GetRealPrice(hoodie, d)));
		// 700 less 10% is 630; 150 less 33% is 100.5, rounded down to 100; a 100% coupon makes it
		// free and 0% leaves 150.
		Assert.Equal(630, Helper.GetRealPrice(hoodie, DAY.Day7, Coupon(10)));
		Assert.Equal(100, Helper.GetRealPrice(hoodie, DAY.Day1, Coupon(33)));
		Assert.Equal(0, Helper.GetRealPrice(hoodie, DAY.Day1, Coupon(100)));
		Assert.Equal(150, Helper.GetRealPrice(hoodie, DAY.Day1, Coupon(0)));
	}

	[Fact]
	public void ABuyTakesThePriceAndGivesTheItemOrIsRefusedUnchanged()
	{
		using (GameServerHost host = new GameServerHost(GameServerHost.DefaultBasePort))
		{
			Character boy = new Character("Boy", (byte)GENDER.MALE);
			host.Shop.GiveStartingOutfit(boy);
			// The starting outfit is worn at once: items 101 to 105 and 601, in that order.
			Assert.Equal(new uint[] { 101, 102, 103, 104, 105, 601 }, boy.Items.Where(i => i.Worn).Select(i => i.Id));

			// The arguments are price type, table, item id, period and coupon slot (0 for none); 1
			// means bought.
			Assert.Equal(1, host.Shop.Buy(boy, PRICE_TYPE.GAMEMONEY, TABLE_TYPE.PARTS, 112, DAY.Day7, 0));
			Assert.Equal(Character.StartGameMoney - 700, boy.GameMoney);
			Item hoodie = boy.Items.Last();
			// The new part goes last in Items, in slot 6, with Count 7 for the 7-day period, and
			// is not worn.
			Assert.Equal(new object[] { USERINFO_TYPE.PARTS_INVEN, 112u, 6u, (byte)2, 7u, false },
				new object[] { hoodie.Kind, hoodie.Id, hoodie.Slot, hoodie.ExpireType, hoodie.Count, hoodie.Worn });

			int before = boy.Items.Count;
			Assert.Equal((int)ErrorCode.BuyFail_Cost, host.Shop.Buy(boy, PRICE_TYPE.CASH, TABLE_TYPE.PARTS, 113, DAY.UNLIMITED, 0));
			Assert.Equal((int)ErrorCode.BuyFail_SexCode, host.Shop.Buy(boy, PRICE_TYPE.GAMEMONEY, TABLE_TYPE.PARTS, 212, DAY.Day1, 0));
			Assert.Equal((int)ErrorCode.BuyFail_Date, host.Shop.Buy(boy, PRICE_TYPE.CASH, TABLE_TYPE.PARTS, 113, DAY.Day1, 0));
			Assert.Equal((int)ErrorCode.BuyFail_BuyType, host.Shop.Buy(boy, PRICE_TYPE.CASH, TABLE_TYPE.PARTS, 112, DAY.Day1, 0));
			Assert.Equal((int)ErrorCode.BuyFail_ItemID, host.Shop.Buy(boy, PRICE_TYPE.GAMEMONEY, TABLE_TYPE.PARTS, 102, DAY.Day1, 0));
			Assert.Equal((int)ErrorCode.BuyFail_CouponCount, host.Shop.Buy(boy, PRICE_TYPE.GAMEMONEY, TABLE_TYPE.PARTS, 112, DAY.Day1, 1));
			// None of the refusals moved money or items.
			Assert.Equal(Character.StartGameMoney - 700, boy.GameMoney);
			Assert.Equal(before, boy.Items.Count);

			boy.Cash = 30;
			// Exactly 30 cash buys 113 unlimited, leaving 0.
			Assert.Equal(1, host.Shop.Buy(boy, PRICE_TYPE.CASH, TABLE_TYPE.PARTS, 113, DAY.UNLIMITED, 0));
			Assert.Equal(0u, boy.Cash);

			// A 10% coupon is taken off once; a general item adds to the count owned.
			boy.Coupons.Add(new GameServer.Coupon { Slot = 1, Id = 1 });
			Assert.Equal(1, host.Shop.Buy(boy, PRICE_TYPE.GAMEMONEY, TABLE_TYPE.PARTS, 112, DAY.Day30, 1));
			// 2000 for 30 days less the 10% coupon is 1800; the coupon is then used up, so reusing
			// it is refused.
			Assert.Equal(Character.StartGameMoney - 700 - 1800, boy.GameMoney);
			Assert.Equal((int)ErrorCode.BuyFail_CouponCount, host.Shop.Buy(boy, PRICE_TYPE.GAMEMONEY, TABLE_TYPE.PARTS, 112, DAY.Day30, 1));
			host.Shop.Buy(boy, PRICE_TYPE.GAMEMONEY, TABLE_TYPE.GENERAL, 511, DAY.UNLIMITED, 0);
			host.Shop.Buy(boy, PRICE_TYPE.GAMEMONEY, TABLE_TYPE.GENERAL, 511, DAY.UNLIMITED, 0);
			// Buying general item 511 twice leaves one entry with Count 2.
			Assert.Equal(2u, boy.Items.Single(i => i.Id == 511).Count);
		}
	}

	[Fact]
	public void WornSlotsFollowTheOutfitASetAndAccessoriesByType()
	{
		SetTable("dicPartsInfo", Table<Dictionary<int, PartsInfo>>("lbm_itemtable"));
		SetTable("dicAccInfos", Table<Dictionary<int, AccessoryInfo>>("lbm_itemtable_acc"));
		SetTable("dicSetInfos", Table<Dictionary<int, SetInfo>>("lbm_itemtable_set"));
		SetTable("dicGeneralInfos", Table<Dictionary<int, GeneralInfo>>("lbm_generalitemtable"));
		GameObject go = new GameObject("Items");
		typeof(ItemManager).GetField("m_ItemTable", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, go.AddComponent<ItemTable>());
		if (PlayerInfo.Inst == null)
			go.AddComponent<PlayerInfo>();
		InventoryTable inven = go.AddComponent<InventoryTable>();
		int slot = 1;
		// Parts fill slots 1 to 7 in this order, so slot 3 holds 103, slot 6 holds 111 and slot 7
		// holds 112.
		foreach (int id in new[] { 101, 102, 103, 104, 105, 111, 112 })
			inven.AddInven(new ItemTableClass(TABLE_TYPE.PARTS, id), slot++);
		inven.AddInven(new ItemTableClass(TABLE_TYPE.ACCESSORY, 301), 1);
		inven.AddInven(new ItemTableClass(TABLE_TYPE.ACCESSORY, 302), 2);
		inven.AddInven(new ItemTableClass(TABLE_TYPE.SET, 401), 1);

		FigureChar_Slot outfit = new FigureChar_Slot { m_FaceSlot = 1, m_HairSlot = 6, m_TunicSlot = 7, m_PantsSlot = 4, m_ShoesSlot = 5, m_SetSlot = 1 };
		outfit.m_Acc[ACCESSORY_TYPE.BACK_WING] = 2;
		inven.SetUsedItemSlot(outfit);
		// 102 and 103 sit in slots the outfit does not name, so five parts are worn; Worn sorts by
		// id.
		Assert.Equal(new[] { 101, 104, 105, 111, 112 }, Worn(inven, TABLE_TYPE.PARTS, 7));
		FigureChar_Slot worn = inven.GetUsedItemSlot();
		Assert.Equal(new[] { 1, 6, 7, 4, 5, 1 }, new[] { worn.m_FaceSlot, worn.m_HairSlot, worn.m_TunicSlot, worn.m_PantsSlot, worn.m_ShoesSlot, worn.m_SetSlot });
		// m_SetType comes back from GetUsedItemSlot though the outfit passed in never set it.
		Assert.Equal(SET_TYPE.TOP_BOTTOM, worn.m_SetType);
		Assert.Equal(new[] { new KeyValuePair<ACCESSORY_TYPE, int>(ACCESSORY_TYPE.BACK_WING, 2) }, worn.m_Acc);

		// Taking off: the tunic back to the plain one, no set, no accessory.
		inven.SetUsedItemSlot(new FigureChar_Slot { m_FaceSlot = 1, m_HairSlot = 6, m_TunicSlot = 3, m_PantsSlot = 4, m_ShoesSlot = 5 });
		Assert.Equal(new[] { 101, 103, 104, 105, 111 }, Worn(inven, TABLE_TYPE.PARTS, 7));
		worn = inven.GetUsedItemSlot();
		// -1 means no set.
		Assert.Equal(-1, worn.m_SetSlot);
		Assert.Empty(worn.m_Acc);
		Assert.Equal(102, inven.GetInvenItem(TABLE_TYPE.PARTS, 102).ID);
		Assert.Equal(7, inven.GetSlotNum(TABLE_TYPE.PARTS, 112));
		UnityEngine.Object.DestroyImmediate(go);
	}

	static IEnumerable<int> Worn(InventoryTable inven, TABLE_TYPE type, int slots)
	{
		// Every slot from 1 to slots must hold an item, since IsUsed is read from each without a
		// null check.
		return Enumerable.Range(1, slots).Select(s => inven.GetInvenItem_Slot(type, s)).Where(i => i.IsUsed).Select(i => i.ID).OrderBy(i => i);
	}

	static void SetTable(string field, object table)
	{
		// GetField gives null for a name that does not exist, and SetValue on that null throws
		// NullReferenceException.
		typeof(BinaryDataReader).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, table);
	}
}
