using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using GameServer;
using Xunit;

// Issue 14's jobs, run as a player runs them against the server stand-in.
public class ShopTests
{
	const string Slot = "UI Root/SHOP/ScrollView/m_Wrap/0/Slot0";

	internal static PlayerSession.Player OpenShop(PlayerSession session, string nickname, string gender = "Female")
	{
		// To the shop once the lobby has loaded (no tap reaches it under the loading screen), the purse set back to a new
		// character's after the day's attendance, which the game learns with the money shown after a buy.
		PlayerSession.Player player = session.InLobby(nickname, gender);
		lock (session.Server.Sync)
			session.Server.Accounts.FindByNickName(nickname).Character.GameMoney = Character.StartGameMoney;
		player.Send("click ShopButton");
		Assert.Contains("m_StateLabel: Shop", player.WaitForScreen("m_StateLabel: Shop", 90));
		return player;
	}

	[Fact]
	public void BuyingForAPeriodTakesTheBeatAndShortCashIsRefused()
	{
		using (var session = new PlayerSession())
		{
			var player = OpenShop(session, "Buyer");
			// Gold to spend, which the game learns with the money shown after the first buy.
			Character ch = session.Server.Accounts.FindByNickName("Buyer").Character;
			ch.Gold = 15;
			player.Send("click UI Root/SHOP/TunicButton");
			Assert.Contains("Slot0/m_ItemName: Blue dress top", player.WaitForScreen("Blue dress top", 10));
			player.Send("click " + Slot + "/m_BuyingButton");
			player.Send("click UI Root/BUYINGOPTION/m_7Days");
			Assert.Contains("BUYINGOPTION/m_PriceLabel: 700", player.WaitForScreen("m_PriceLabel: 700", 10));
			player.Send("click UI Root/BUYINGOPTION/m_Button/m_BuyButton");
			Assert.Contains("Buy Blue dress top (7 days) for 700 Beat?", player.WaitForScreen("for 700 Beat?", 10));
			player.Tap("UI Root/POPUP_YESORNO/m_YesButton");
			// The message shows for two seconds: it is waited for first, then the money.
			Assert.Contains("Purchase complete.", player.WaitForScreen("Purchase complete.", 20));
			Assert.Contains("GameMoneyLabel: 9,300", player.WaitForScreen("GameMoneyLabel: 9,300", 20));

			// Boots cost 30 cash; a new character has none.
			player.Send("click UI Root/SHOP/ShoesButton");
			Assert.Contains("Slot0/m_ItemName: Boots", player.WaitForScreen("Boots", 10));
			player.Send("click " + Slot + "/m_BuyingButton");
			// Sold for days only: the game switches the periods' sprites off, so they are not on the screen nor in a tap's reach.
			string price = player.WaitForScreen("BUYINGOPTION/m_PriceLabel", 10);
			Assert.DoesNotContain("BUYINGOPTION/m_1Day", price);
			player.Send("click UI Root/BUYINGOPTION/m_1Day");
			Assert.Contains("m_1Day is out of a tap's reach", player.Output);
			Assert.Contains("BUYINGOPTION/m_PriceLabel: 30\n", player.Screen());
			player.Send("click UI Root/BUYINGOPTION/m_Button/m_BuyButton");
			string screen = player.WaitForScreen("You don't have enough money.", 10);
			Assert.Contains("You don't have enough money.", screen);
			Assert.Contains("CashLabel: 0", screen);

			// The gold crown costs 10 gold.
			player.Send("click UI Root/SHOP/AccessoryButton");
			player.Send("click " + ItemSlot(player, "SHOP", "Gold crown") + "/m_BuyingButton");
			player.Send("click UI Root/BUYINGOPTION/m_Button/m_BuyButton");
			Assert.Contains("Buy Gold crown", player.WaitForScreen("for 10 gold?", 10));
			player.Send("click UI Root/POPUP_YESORNO/m_YesButton");
			Until(player, () => ch.Gold == 5);
			Assert.Equal(5u, ch.Gold);
			Assert.Contains(ch.Items, i => i.Id == 304);
			player.Quit();
		}
	}

	/// <summary> The path of the inventory slot that shows this item's name. </summary>
	static string InvenSlot(PlayerSession.Player _player, string _name)
	{
		return ItemSlot(_player, "INVENTORY", _name);
	}

	/// <summary> The path of the slot of that window (SHOP, INVENTORY) that shows this item's name. </summary>
	internal static string ItemSlot(PlayerSession.Player _player, string _window, string _name)
	{
		string line = null;
		for (int i = 0; i < 15 && line == null; i++, _player.Send("wait 1"))
			line = _player.Screen().Split('\n').FirstOrDefault(l => l.Contains("UI Root/" + _window + "/") && l.Contains("/m_ItemName: " + _name));
		Assert.NotNull(line);
		return line.Substring(line.IndexOf("UI Root/", StringComparison.Ordinal), line.IndexOf("/m_ItemName", StringComparison.Ordinal) - line.IndexOf("UI Root/", StringComparison.Ordinal));
	}

	static void Until(PlayerSession.Player _player, Func<bool> _done)
	{
		for (int i = 0; i < 20 && !_done(); i++) { _player.Send("wait 1"); Thread.Sleep(1000); }
	}

	[Fact]
	public void ATopBoughtIsWornTakenOffAndDeleted()
	{
		using (var session = new PlayerSession())
		{
			PlayerSession.Player player = OpenShop(session, "Wearer");
			player.Send("click UI Root/SHOP/TunicButton");
			player.WaitForScreen("Slot0/m_ItemName: Blue dress top", 10);
			player.Send("click " + Slot + "/m_BuyingButton");
			player.Send("click UI Root/BUYINGOPTION/m_Button/m_BuyButton");
			player.Send("click UI Root/POPUP_YESORNO/m_YesButton");
			Assert.Contains("Purchase complete.", player.WaitForScreen("Purchase complete.", 20));
			// The shop's bar has no inventory button nor the tag's collection button.
			Assert.DoesNotContain("BroochLabButton", player.Screen());
			Assert.DoesNotContain("CollectionButton", player.Screen());
			player.Send("click MENUBAR_SHOP/m_InvenBSprite");
			string top = InvenSlot(player, "Blue dress top");
			// The inventory's bar has no shop button, and the magic closet and brooch lab stay shut.
			Assert.DoesNotContain("m_CartBSprite", player.Screen());
			Assert.DoesNotContain("INVENTORY/m_BroochLab", player.Screen());
			Character ch = session.Server.Accounts.FindByNickName("Wearer").Character;
			Func<Item> owned = () => ch.Items.FirstOrDefault(i => i.Id == 212);

			player.Send("click " + top);
			player.Send("click UI Root/INVENTORY/ConfirmButton");
			Until(player, () => owned().Worn);
			Assert.True(owned().Worn);
			// The top worn is of the "Street dancer" collection: the shop tag registers it.
			player.Send("click SHOP_TAG/Button/CollectionSave/CollectionButton");
			Assert.Contains("The outfit of the collection is saved.", player.WaitForScreen("The outfit of the collection is saved.", 10));
			Assert.NotEqual(0u, ch.Collections.Values.Single());

			player.Send("click " + top);
			player.Send("click UI Root/INVENTORY/ConfirmButton");
			Assert.Contains("You are wearing the new outfit.", player.WaitForScreen("You are wearing the new outfit.", 10));
			Assert.False(owned().Worn);
			Assert.True(ch.Items.Single(i => i.Id == 203).Worn);

			player.Send("click " + top + "/m_DeleteButton");
			Assert.Contains("Delete Blue dress top?", player.WaitForScreen("Delete Blue dress top?", 10));
			player.Send("click UI Root/POPUP_YESORNO/m_YesButton");
			Until(player, () => owned() == null);
			Assert.Null(owned());
			player.Send("wait 2");
			Assert.DoesNotContain("m_ItemName: Blue dress top", string.Join("\n", player.Screen().Split('\n').Where(l => l.Contains("INVENTORY"))));
			player.Quit();
		}
	}

	[Fact]
	public void ACashChargeGoesToBillingWhichDeclinesAndNoCashIsAdded()
	{
		using (var session = new PlayerSession())
		{
			PlayerSession.Player player = session.LoginNewCharacter("Charger");
			player.Send("click LOBBY_TAG/Cash/ChargeButton");
			Assert.Contains("CHARGE_CASH/Pack1/Price: 100", player.WaitForScreen("Pack1/Price: 100", 20));
			// The cooling-off notice's link opens the terms' address.
			player.Send("click CHARGE_CASH/CoolingOffLink");
			Assert.True(player.WaitFor("Application.OpenURL http://127.0.0.1/terms", 5), player.Output);
			player.Send("click CHARGE_CASH/Pack1");
			string screen = player.WaitForScreen("POPUP_OK/Substance: PaymentDeclined", 20);
			Assert.Contains("POPUP_OK/Substance: PaymentDeclined", screen);
			Assert.Contains("LOBBY_TAG/Cash/CashLabel: 0", screen);
			Assert.Equal(0u, session.Server.Accounts.FindByNickName("Charger").Character.Cash);
			player.Quit();
		}
	}

	/// <summary> Buys the item of that name from the shop's list for the period its buying window offers first, and waits for the beat left. </summary>
	internal static void Buy(PlayerSession.Player _player, string _name, string _beatLeft)
	{
		_player.Send("click " + ItemSlot(_player, "SHOP", _name) + "/m_BuyingButton");
		_player.Send("until UI Root/BUYINGOPTION/m_Button/m_BuyButton 10\nclick UI Root/BUYINGOPTION/m_Button/m_BuyButton");
		_player.Send("until UI Root/POPUP_YESORNO/m_YesButton 10\nclick UI Root/POPUP_YESORNO/m_YesButton");
		Assert.Contains("GameMoneyLabel: " + _beatLeft, _player.WaitForScreen("GameMoneyLabel: " + _beatLeft, 20));
	}

	[Fact]
	public void ThreeJewelsComposedIntoABroochRaiseItsBeat()
	{
		using (var session = new PlayerSession())
		{
			PlayerSession.Player player = OpenShop(session, "Jeweller");
			player.Send("click UI Root/SHOP/AccessoryButton");
			Buy(player, "Crystal brooch", "8,800");
			player.Send("click UI Root/SHOP/MaterialButton");
			Assert.Contains(ItemSlot(player, "SHOP", "Beat jewel") + "/m_PriceLabel: 200", player.Screen());
			Buy(player, "Beat jewel", "8,600");
			Buy(player, "Beat jewel", "8,400");
			Buy(player, "Beat jewel", "8,200");
			player.Send("click MENUBAR_SHOP/m_InvenBSprite");
			player.Send("click MENUBAR_SHOP/m_BroochLabOpenButton/BroochLabButton");
			player.Send("click " + InvenSlot(player, "Crystal brooch"));
			string jewel = InvenSlot(player, "Beat jewel");
			for (int i = 0; i < 3; i++)
				player.Send("click " + jewel);
			Assert.DoesNotContain("PopupPanel/OkButton", player.Screen());
			// A tap on a jewel's icon takes it out of the lab; a tap in the inventory puts it back.
			player.Send("click UI Root/INVENTORY/m_BroochLab/Icon4");
			Assert.DoesNotContain("m_BroochLab/Icon4", player.Screen());
			player.Send("click " + jewel);
			player.Send("click UI Root/INVENTORY/m_BroochLab/FusionButton");
			Assert.Contains("m_BroochLab/PopupPanel/StateLabel: Beat +", player.WaitForScreen("StateLabel: Beat +", 20));
			Character ch = session.Server.Accounts.FindByNickName("Jeweller").Character;
			uint beat = ch.Items.Single(i => i.Id == 303).Abilities[(int)STATE_TYPE.BEAT - 1];
			Assert.InRange(beat, 3u, 9u);
			Assert.Contains("StateLabel: Beat +" + beat + "%", player.Screen());
			Assert.DoesNotContain(ch.Items, i => i.Id == 601);
			// With no booster the boast button offers it; bought, the next tap uses it and closes the result.
			player.Send("click UI Root/INVENTORY/m_BroochLab/PopupPanel/BoastButton");
			Assert.Contains("m_NameLabel: Brooch boast", player.WaitForScreen("BUYINGOPTION_COMMON/m_NameLabel", 10));
			player.Send("click BUYINGOPTION_COMMON/m_BuyButton");
			player.WaitForScreen("PopupPanel/BoastLabel: 1", 20);
			player.Send("click UI Root/INVENTORY/m_BroochLab/PopupPanel/BoastButton");
			Until(player, () => !ch.Items.Any(i => i.Id == 225));
			Assert.DoesNotContain(ch.Items, i => i.Id == 225);
			// Out of the lab, the fused brooch's glasses open its tooltip.
			player.Send("click MENUBAR_SHOP/m_InvenBSprite");
			player.Send("click " + InvenSlot(player, "Crystal brooch") + "/m_ReadingGlasses");
			Assert.Contains("m_ItemTooltipScript/BeatValue: +" + beat + "%", player.WaitForScreen("BeatValue", 10));
			player.Quit();
		}
	}

	[Fact]
	public void TwoItemsPutInTheCartAreBoughtTogether()
	{
		using (var session = new PlayerSession())
		{
			var player = OpenShop(session, "Carter");
			player.Send("click UI Root/SHOP/TunicButton");
			player.Send("click " + ItemSlot(player, "SHOP", "Blue dress top") + "/m_BuyingButton");
			player.Send("click UI Root/BUYINGOPTION/m_30Days");
			player.Send("click UI Root/BUYINGOPTION/m_Button/m_CartButton");
			player.Send("click UI Root/SHOP/HairButton");
			player.Send("click " + ItemSlot(player, "SHOP", "Long curls") + "/m_BuyingButton");
			player.Send("click UI Root/BUYINGOPTION/m_7Days");
			player.Send("click UI Root/BUYINGOPTION/m_Button/m_CartButton");
			player.Send("click MENUBAR_SHOP/m_CartButton/m_CartBSprite");
			string screen = player.WaitForScreen("CART/GameMoneyCostLabel: 2500", 10);
			Assert.Contains("m_ItemName: Long curls", screen);
			Assert.Contains("CART/GameMoneyCostLabel: 2500", screen);
			// A cart item's options change its period only: no buy, cart, gift or pester button.
			player.Send("click CART/ScrollView/m_Wrap/0/Slot0/m_OptionButton");
			Assert.Contains("BUYINGOPTION/m_7Days", player.WaitForScreen("BUYINGOPTION/m_7Days", 10));
			Assert.DoesNotContain("m_Button/", player.Screen());
			// Confirmed, the period chosen stays and the cart's total follows.
			player.Send("click UI Root/BUYINGOPTION/m_30Days");
			player.Send("click UI Root/BUYINGOPTION/m_Confirm");
			Assert.Contains("Slot0/m_DayLabel: 30 days", player.WaitForScreen("CART/GameMoneyCostLabel: 3500", 10));
			player.Send("click CART/PurchaseButton");
			Assert.Contains("GameMoneyLabel: 6,500", player.WaitForScreen("GameMoneyLabel: 6,500", 20));
			Assert.Equal(2, session.Server.Accounts.FindByNickName("Carter").Character.Items.Count(i => i.Id == 212 || i.Id == 211));
			player.Quit();
		}
	}

	[Fact]
	public void APackageBoxGivesItsHairAndBeatAndAChoiceBoxTheItemChosen()
	{
		using (var session = new PlayerSession())
		{
			PlayerSession.Player player = OpenShop(session, "Opener");
			player.Send("click UI Root/SHOP/GeneralButton");
			Buy(player, "Starter package", "9,200");
			Buy(player, "Choice box", "8,200");
			player.Send("click MENUBAR_SHOP/m_InvenBSprite");
			player.Send("click " + InvenSlot(player, "Starter package"));
			player.Send("click PACKAGEBOX/OpenButton");
			Assert.Contains("GameMoneyLabel: 9,200", player.WaitForScreen("GameMoneyLabel: 9,200", 20));
			InvenSlot(player, "Long curls");
			player.Send("click " + InvenSlot(player, "Choice box"));
			Assert.Contains("m_ItemSlot(Clone)/m_ItemLabel/m_Label: Star earrings", player.WaitForScreen("m_Label: Star earrings", 10));
			// The box's second row (its rows share one name).
			player.Send("click POPUP_ITEMSELECT/m_Grid/m_ItemSlot(Clone)#2");
			player.Send("click UI Root/POPUP_YESORNO/m_YesButton");
			InvenSlot(player, "Blue dress top");
			Assert.DoesNotContain(session.Server.Accounts.FindByNickName("Opener").Character.Items, i => i.Id == 512 || i.Id == 513 || i.Id == 301);
			player.Quit();
		}
	}

	[Fact]
	public void ARandomBoxDrawsAgainForALuckyCoinAndItsPrizeIsTakenOnce()
	{
		using (var session = new PlayerSession())
		{
			PlayerSession.Player player = OpenShop(session, "Drawer");
			Character ch = session.Server.Accounts.FindByNickName("Drawer").Character;
			lock (session.Server.Sync)
				ch.Mileage = 5;
			player.Send("click UI Root/SHOP/GeneralButton");
			Buy(player, "Lucky box", "9,500");
			player.Send("click MENUBAR_SHOP/m_InvenBSprite");
			player.Send("click " + InvenSlot(player, "Lucky box"));
			Assert.DoesNotContain("m_RetrySet/", player.WaitForScreen("RANDOMBOX/m_NormalSet/OpenButton", 10));
			player.Send("click RANDOMBOX/m_NormalSet/OpenButton");
			Assert.Contains("m_NowDrawCountLabel: 2", player.WaitForScreen("m_NowDrawCountLabel: 2", 20));
			// The shutter over the prize is pushed up before the next choice.
			// The shutter takes a tap once the prize's icon is in (its collider is on then), and rises.
			player.Tap("RANDOMBOX/m_Shutter");
			player.Send("wait 2");
			player.Send("click RANDOMBOX/m_RetrySet/m_RetryButton");
			Assert.Contains("m_NowDrawCountLabel: 1", player.WaitForScreen("m_NowDrawCountLabel: 1", 20));
			Assert.Equal(4u, ch.Mileage);
			// The shop's extended wallet shows the lucky coins left.
			player.Send("click SHOP_TAG/Cash/ExtendButton");
			Assert.Contains("ExtendLuckyCoinLabel: 4", player.WaitForScreen("ExtendLuckyCoinLabel: 4", 10));
			// The shutter takes a tap once the prize's icon is in (its collider is on then), and rises.
			player.Tap("RANDOMBOX/m_Shutter");
			player.Send("wait 2");
			string prize = player.Screen();
			player.Send("click RANDOMBOX/m_RetrySet/AcceptButton");
			player.Send("wait 5");
			// The prize taken is not shown again as a new draw (which would take one more of the draws left).
			Assert.DoesNotContain("m_NowDrawCountLabel: 0", player.Screen());
			Assert.DoesNotContain(ch.Items, i => i.Id == 511);
			Assert.True(ch.GameMoney > 9500 || ch.Exp > 0 || ch.Mileage == 6 || ch.Items.Any(i => i.Id == 604));
			// A count shows with a prize that has one (cloth has none, not the last prize's).
			Assert.Equal(!ch.Items.Any(i => i.Id == 604), prize.Contains("RANDOMBOX/m_Count/m_CountLabel: "));
			player.Quit();
		}
	}

	[Fact]
	public void ABlueprintFromAPackageMakesItsItemFromTwoCloths()
	{
		using (var session = new PlayerSession())
		{
			PlayerSession.Player player = OpenShop(session, "Maker");
			player.Send("click UI Root/SHOP/GeneralButton");
			Buy(player, "Starter package", "9,200");
			player.Send("click UI Root/SHOP/MaterialButton");
			Buy(player, "Cloth", "9,150");
			Buy(player, "Cloth", "9,100");
			Buy(player, "Cloth", "9,050");
			Buy(player, "Cloth", "9,000");
			player.Send("click MENUBAR_SHOP/m_InvenBSprite");
			player.Send("click " + InvenSlot(player, "Starter package"));
			player.Send("click PACKAGEBOX/OpenButton");
			Assert.Contains("GameMoneyLabel: 10,000", player.WaitForScreen("GameMoneyLabel: 10,000", 20));
			player.Send("click MENUBAR_SHOP/BlueprintButton");
			const string Blueprint = "BLUEPRINT_MANAGER/Grid/OriginalSlot(Clone)/Slot0";
			string screen = player.WaitForScreen(Blueprint + "/Name/m_Label: Hoodie pattern", 20);
			Assert.Contains(Blueprint + "/Name/m_Label: Hoodie pattern", screen);
			// The row template is no row of its own.
			Assert.DoesNotContain("BLUEPRINT_MANAGER/OriginalSlot/", screen);
			player.Send("click " + Blueprint);
			screen = player.WaitForScreen("BLUEPRINT_POPUP/ItemName: Hoodie pattern", 20);
			Assert.Contains("CountLabel: 4 / 2", screen);
			Assert.DoesNotContain("BLUEPRINT_POPUP/PopupPanel/", screen);
			Character ch = session.Server.Accounts.FindByNickName("Maker").Character;
			void MakeFemaleHoodie()
			{
				player.Send("click BLUEPRINT_POPUP/MainContainer/Optional0/SlotButton");
				player.Send("click BLUEPRINT_POPUP/goCreateBt/CreateNowButton");
				player.Send("click BLUEPRINT_POPUP/PopupPanel/YesButton");
				player.Send("wait 3");
				player.Send("click BLUEPRINT_POPUP/Blacksmith/ExitButton");
			}
			MakeFemaleHoodie();
			Until(player, () => ch.Items.Any(i => i.Id == 212));
			Assert.Contains(ch.Items, i => i.Id == 212);
			// The hoodie pattern is reloadable: it stays, waiting out its cool time (a day, 100 an hour to end at once).
			player.WaitForScreen(Blueprint + "/Name/m_Label: Hoodie pattern", 20);
			player.Send("click " + Blueprint);
			screen = player.WaitForScreen("goCoolTimeBt/lbCoolTime: 24h 0m", 20);
			Assert.Contains("goCoolTimeBt/lbCoolTime: 24h 0m", screen);
			player.Send("click BLUEPRINT_POPUP/goCoolTimeBt");
			screen = player.WaitForScreen("goCoolTimePopup/lbResetPrice: 2400", 10);
			Assert.Contains("goCoolTimePopup/lbResetPrice: 2400", screen);
			// Short of the price (set on the server), the reset is refused; with the money it is paid and the pattern makes again.
			lock (session.Server.Sync)
				ch.GameMoney = 2000;
			player.Send("click BLUEPRINT_POPUP/goCoolTimePopup/ResetButton");
			Assert.Contains("POPUP_MESSAGE/m_Label: You don't have enough money.", player.WaitForScreen("You don't have enough money.", 20));
			lock (session.Server.Sync)
				ch.GameMoney = 10000;
			player.Send("click BLUEPRINT_POPUP/goCoolTimePopup/ResetButton");
			screen = player.WaitForScreen("GameMoneyLabel: 7,600", 20);
			Assert.Contains("GameMoneyLabel: 7,600", screen);
			Assert.DoesNotContain("BLUEPRINT_POPUP/goCoolTime", screen);
			MakeFemaleHoodie();
			Until(player, () => ch.Items.Count(i => i.Id == 212) == 2);
			Assert.Equal(2, ch.Items.Count(i => i.Id == 212));
			Assert.Contains(ch.Items, i => i.Id == 701);
			Assert.DoesNotContain(ch.Items, i => i.Id == 604);
			player.Quit();
		}
	}

	[Fact]
	public void ACouponFromAPackageTakesItsShareOffATop()
	{
		using (var session = new PlayerSession())
		{
			PlayerSession.Player player = OpenShop(session, "Saver");
			player.Send("click UI Root/SHOP/GeneralButton");
			Buy(player, "Starter package", "9,200");
			player.Send("click MENUBAR_SHOP/m_InvenBSprite");
			player.Send("click " + InvenSlot(player, "Starter package"));
			player.Send("click PACKAGEBOX/OpenButton");
			Assert.Contains("GameMoneyLabel: 10,200", player.WaitForScreen("GameMoneyLabel: 10,200", 20));
			player.Send("click MENUBAR_SHOP/m_ShopBSprite");
			player.Send("click UI Root/SHOP/TunicButton");
			player.Send("click " + ItemSlot(player, "SHOP", "Blue dress top") + "/m_BuyingButton");
			player.Send("click UI Root/BUYINGOPTION/m_7Days");
			Assert.Contains("m_CouponList/0/m_ExpirationLabel: 6 days left", player.WaitForScreen("6 days left", 10));
			player.Send("click UI Root/BUYINGOPTION/CouponScroll/m_CouponList/0");
			Assert.Contains("m_PriceLabel: [00ffd4]630", player.WaitForScreen("m_PriceLabel: [00ffd4]630", 10));
			player.Send("click UI Root/BUYINGOPTION/m_Button/m_BuyButton");
			player.Send("click UI Root/POPUP_YESORNO/m_YesButton");
			Assert.Contains("GameMoneyLabel: 9,570", player.WaitForScreen("GameMoneyLabel: 9,570", 20));
			Assert.True(session.Server.Accounts.FindByNickName("Saver").Character.Coupons.Single().Used);
			player.Quit();
		}
	}

	[Fact]
	public void TheWornOutfitIsSavedAsASetAndWornAgain()
	{
		using (var session = new PlayerSession())
		{
			PlayerSession.Player player = OpenShop(session, "Coordi", "Male");
			player.Send("click MENUBAR_SHOP/CoordiButton");
			Assert.Contains("COORDINATION/NowSlot/SaveButton", player.WaitForScreen("COORDINATION/NowSlot/SaveButton", 20));
			player.Send("click UI Root/COORDINATION/NowSlot/SaveButton");
			string screen = player.WaitForScreen("Slot0/m_Buttons/m_WearButton", 10);
			Assert.Contains("The outfit is saved as a set.", screen);
			// The empty set slots show no buttons.
			Assert.DoesNotContain("COORDINATION/Slot1/", screen);
			player.Send("click UI Root/COORDINATION/Slot0/m_Buttons/m_WearButton");
			Assert.Contains("You are wearing the new outfit.", player.WaitForScreen("You are wearing the new outfit.", 30));
			Character ch = session.Server.Accounts.FindByNickName("Coordi").Character;
			Assert.Equal(new uint[] { 101, 102, 103, 104, 105, 601 }, ch.Items.Where(i => i.Worn).Select(i => i.Id).OrderBy(i => i));
			player.Quit();
		}
	}

	[Fact]
	public void ClothPutUpForSaleIsBoughtByAnotherPlayer()
	{
		using (var session = new PlayerSession())
		{
			var buyer = session.InLobby("Clothbuyer");
			var seller = session.LoginNewCharacter("Clothseller", "Female", null);
			// Trading is for level 5 and up: the level and cloth the server holds are the ones the next login brings.
			Character ch = session.Server.Accounts.FindByNickName("Clothseller").Character;
			lock (session.Server.Sync)
			{
				ch.Level = 5;
				session.Server.Shop.Give(ch, TABLE_TYPE.MATERIAL, 604, DAY.UNLIMITED, 3);
			}
			seller = session.LogInAgain(seller);
			Assert.Contains("ATTENDANCE_REWORD/CloseButton", seller.WaitForScreen("ATTENDANCE_REWORD/CloseButton", 60));
			seller.Send("click ATTENDANCE_REWORD/CloseButton");
			buyer.CreateRoom();
			seller.JoinByNumber(1);
			Assert.Contains("m_NameLabel: Clothbuyer", seller.WaitForScreen("m_NameLabel: Clothbuyer", 60));
			seller.Send("click SLOT_SIDE/Slot0/InfoButton");
			seller.WaitForScreen("POPUP_USERTOOLTIP/NameLabel", 10);
			seller.Send("click POPUP_USERTOOLTIP/TradeButton");
			string screen = seller.WaitForScreen("TRADE_SELL_WINDOW/m_WrapContent/Slot0/m_ItemCount", 10);
			Assert.Contains("m_TradeUserNameLabel: Trade with Clothbuyer", screen);
			Assert.Contains("Slot0/m_ItemCount: 3 pieces", screen);
			seller.Send("click TRADE_SELL_WINDOW/PriceInputArea");
			Assert.Contains("Choose an item to trade.", seller.WaitForScreen("Choose an item to trade.", 10));
			seller.Send("click TRADE_SELL_WINDOW/m_WrapContent/Slot0/m_Button");
			seller.Send("type TRADE_SELL_WINDOW/m_ItemCountInput 2");
			seller.Send("type TRADE_SELL_WINDOW/m_TradePriceInput 500");
			seller.Send("click TRADE_SELL_WINDOW/TradeButton");
			seller.Send("wait 2");
			Assert.Contains("MAIL_ALERT/1/ButtonLabel: Clothseller", buyer.WaitForScreen("MAIL_ALERT/1", 20));
			buyer.Send("click MAIL_ALERT/1");
			Assert.Contains("m_ItemCountLabel: 2 pieces", buyer.WaitForScreen("TRADE_BUY_WINDOW/AcceptButton", 10));
			uint sellerMoney = ch.GameMoney, buyerMoney = session.Server.Accounts.FindByNickName("Clothbuyer").Character.GameMoney;
			buyer.Send("click TRADE_BUY_WINDOW/AcceptButton");
			Assert.Contains("The trade is done.", buyer.WaitForScreen("The trade is done.", 20));
			Assert.Contains("The trade is done.", seller.WaitForScreen("The trade is done.", 20));
			Character bought = session.Server.Accounts.FindByNickName("Clothbuyer").Character;
			Assert.Equal(sellerMoney + 500, ch.GameMoney);
			Assert.Equal(buyerMoney - 500, bought.GameMoney);
			Assert.Equal(1u, ch.Items.Single(i => i.Id == 604).Count);
			Assert.Equal(2u, bought.Items.Single(i => i.Id == 604).Count);
		}
	}

	// Issue 60's fam shop: the shop bar's fam button lists the fam table's items at their prices; a member buys one, and
	// one above her fam's level is refused by the buying window.
	public class FamShop
	{
		[Fact]
		public void AFamMemberBuysAFamItemAndOneAboveHerFamsLevelIsRefused()
		{
			using (var session = new PlayerSession())
			{
				PlayerSession.Player player = session.InLobby("Famshopper");
				player.Send("click FamButton\nuntil FAM_WINDOW/m_NameInput 30\ntype FAM_WINDOW/m_NameInput Shoppers\nclick FAM_WINDOW/m_CreateButton");
				player.WaitForScreen("m_MemberLabel: Famshopper", 15);
				Character ch = session.Server.Accounts.FindByNickName("Famshopper").Character;
				lock (session.Server.Sync)
					ch.GameMoney = Character.StartGameMoney;
				player.Send("click FAM_WINDOW/m_CloseButton\nclick ShopButton");
				player.WaitForScreen("m_StateLabel: Shop", 90);
				player.Send("click MENUBAR_SHOP/m_FamButton/m_FamBSprite");
				string list = player.WaitForScreen("Slot1/m_ItemName: Angel wings", 15);
				Assert.Contains("m_StateLabel: Fam shop", list);
				Assert.Contains("Slot0/m_ItemName: Star earrings", list);
				Assert.DoesNotContain("Gold crown", list);
				// The earrings for 7 days: the confirm names the price the buying window shows, and that price is taken.
				player.Send("click " + ItemSlot(player, "SHOP", "Star earrings") + "/m_BuyingButton\nclick UI Root/BUYINGOPTION/m_7Days");
				string price = Regex.Match(player.WaitForScreen("BUYINGOPTION/m_PriceLabel", 10), @"BUYINGOPTION/m_PriceLabel: (\d+)").Groups[1].Value;
				player.Send("click UI Root/BUYINGOPTION/m_Button/m_BuyButton");
				Assert.Contains("m_Substance: Buy Star earrings (7 days) for " + price + " Beat?", player.WaitForScreen("POPUP_YESORNO/m_Substance", 10));
				player.Tap("UI Root/POPUP_YESORNO/m_YesButton");
				Until(player, () => ch.Items.Any(i => i.Id == 301));
				Assert.Equal(Character.StartGameMoney - uint.Parse(price), ch.GameMoney);
				// The wings need fam level 1; a new fam is at 0, and the buying window's buy is out of reach.
				player.Send("click " + ItemSlot(player, "SHOP", "Angel wings") + "/m_BuyingButton");
				player.WaitForScreen("BUYINGOPTION/m_PriceLabel: 50", 10);
				player.Send("click UI Root/BUYINGOPTION/m_Button/m_BuyButton\nwait 1");
				Assert.Contains("m_BuyButton is out of a tap's reach", player.Output);
				Assert.DoesNotContain(ch.Items, i => i.Id == 302);
				player.Quit();
			}
		}
	}

	// Issue 60's brooch abilities and issue 61's brooch boast, a class of their own so that they run beside the other shop tests.
	public class Brooch
	{
		[Fact]
		public void AWornBroochsBeatAndExpRaiseTheGamesPayAndLightItsBadges()
		{
			using (var session = new PlayerSession())
			{
				// A crystal brooch bought, given Beat +20% and Exp +30% as the brooch lab's fusions make it, and worn from the inventory.
				var player = OpenShop(session, "Broocher");
				player.Send("click UI Root/SHOP/AccessoryButton");
				player.Send("click " + ItemSlot(player, "SHOP", "Crystal brooch") + "/m_BuyingButton\nclick UI Root/BUYINGOPTION/m_Button/m_BuyButton");
				player.Tap("UI Root/POPUP_YESORNO/m_YesButton");
				Assert.Contains("Purchase complete.", player.WaitForScreen("Purchase complete.", 20));
				Character ch = session.Server.Accounts.FindByNickName("Broocher").Character;
				Item brooch = ch.Items.Single(i => i.Id == 303);
				lock (session.Server.Sync)
				{
					brooch.Abilities[(int)STATE_TYPE.BEAT - 1] = 20;
					brooch.Abilities[(int)STATE_TYPE.EXP - 1] = 30;
				}
				player.Send("click MENUBAR_SHOP/m_InvenBSprite");
				player.Send("click " + InvenSlot(player, "Crystal brooch") + "\nclick UI Root/INVENTORY/ConfirmButton");
				Until(player, () => brooch.Worn);
				Assert.True(brooch.Worn);
				player.Send("click MENUBAR_SHOP/ExitButton");
				player.WaitForScreen("RoomCreateButton", 90);
				uint exp = ch.Exp, beat = ch.GameMoney;
				player.CreateRoom();
				player.Send("click START_BUTTON/StartButton");
				DanceTests.Play(player, "CLASSIC_KEYNOTEBAR");
				uint score = DanceTests.ResultScore(player);
				Assert.True(score > 0);
				// Alone in the room: a tenth of the score in experience and a hundredth in beat, each raised by its percent.
				Assert.Equal(exp + score / 10 + score / 10 * 30 / 100, ch.Exp);
				Assert.Equal(beat + score / 100 + score / 100 * 20 / 100, ch.GameMoney);
				Assert.Equal("result_stag_01exp_on", player.Sprite("GAMERESULT/m_Player/m_ExpBonus"));
				Assert.Equal("result_stag_02beat_on", player.Sprite("GAMERESULT/m_Player/m_BeatBonus"));
				player.Quit();
			}
		}

		[Fact]
		public void ABroochBoastedWithTheBoosterIsAnnouncedToThePlayersInTheLobbyAndToTheBoaster()
		{
			using (var session = new PlayerSession())
			{
				var onlooker = session.InLobby("Onlooker");
				var boaster = session.LoginNewCharacter("Boaster", "Female", null);
				// A brooch, three beat jewels and the booster, which the next login brings.
				Character ch = session.Server.Accounts.FindByNickName("Boaster").Character;
				lock (session.Server.Sync)
				{
					session.Server.Shop.Give(ch, TABLE_TYPE.ACCESSORY, 303, DAY.UNLIMITED, 1);
					session.Server.Shop.Give(ch, TABLE_TYPE.MATERIAL, 601, DAY.UNLIMITED, 3);
					session.Server.Shop.Give(ch, TABLE_TYPE.GENERAL, 225, DAY.UNLIMITED, 1);
				}
				boaster = session.LogInAgain(boaster);
				Assert.Contains("ATTENDANCE_REWORD/CloseButton", boaster.WaitForScreen("ATTENDANCE_REWORD/CloseButton", 60));
				boaster.Send("click ATTENDANCE_REWORD/CloseButton");
				boaster.Send("click ShopButton");
				Assert.Contains("m_StateLabel: Shop", boaster.WaitForScreen("m_StateLabel: Shop", 90));
				boaster.Send("click MENUBAR_SHOP/m_InvenBSprite");
				boaster.Send("click MENUBAR_SHOP/m_BroochLabOpenButton/BroochLabButton");
				boaster.Send("click " + InvenSlot(boaster, "Crystal brooch"));
				string jewel = InvenSlot(boaster, "Beat jewel");
				boaster.Send("click " + jewel + "\nclick " + jewel + "\nclick " + jewel);
				boaster.Send("click UI Root/INVENTORY/m_BroochLab/FusionButton");
				boaster.WaitForScreen("PopupPanel/BoastLabel: 1", 20);
				uint beat = ch.Items.Single(i => i.Id == 303).Abilities[(int)STATE_TYPE.BEAT - 1];
				boaster.Send("click UI Root/INVENTORY/m_BroochLab/PopupPanel/BoastButton");
				string text = "Text: Beat +" + beat + ", EXP +0, Fam +0, Couple +0, Lucky coin +0";
				string notice = "Boaster's Crystal brooch: Beat +" + beat + "%, Exp +0%, Fam +0P, Couple +0P, Coins +0%";
				string screen = onlooker.WaitForScreen("BOAST_POPUP/" + text, 20);
				Assert.Contains("BOAST_POPUP/UserName: Boaster", screen);
				Assert.Contains("BOAST_POPUP/" + text, screen);
				Assert.Contains("CHAT_WINDOW/m_TextList: " + notice, screen);
				screen = boaster.WaitForScreen("BOAST_POPUP/" + text, 20);
				Assert.Contains("BOAST_POPUP/UserName: Boaster", screen);
				Assert.Contains("CHATTING_SHOP: " + notice, screen);
				Assert.DoesNotContain(ch.Items, i => i.Id == 225);
				boaster.Quit();
				onlooker.Quit();
			}
		}
	}
}
