using Xunit;

// Issue 14's jobs, run as a player runs them against the server stand-in.
public class ShopTests
{
	const string Slot = "UI Root/SHOP/ScrollView/m_Wrap/0/Slot1";

	static PlayerSession.Player OpenShop(PlayerSession session, string nickname)
	{
		PlayerSession.Player player = session.LoginNewCharacter(nickname);
		player.Send("click ShopButton");
		Assert.Contains("SHOP/AllButton", player.WaitForScreen("SHOP/AllButton", 60));
		return player;
	}

	[Fact]
	public void BuyingForAPeriodTakesTheBeatAndShortCashIsRefused()
	{
		using (var session = new PlayerSession())
		{
			var player = OpenShop(session, "Buyer");
			player.Send("click UI Root/SHOP/TunicButton");
			Assert.Contains("Slot1/m_ItemName: Blue dress top", player.WaitForScreen("Blue dress top", 10));
			player.Send("click " + Slot + "/m_BuyingButton");
			player.Send("click UI Root/BUYINGOPTION/m_7Days");
			Assert.Contains("BUYINGOPTION/m_PriceLabel: 700", player.WaitForScreen("m_PriceLabel: 700", 10));
			player.Send("click UI Root/BUYINGOPTION/m_BuyButton");
			Assert.Contains("Buy Blue dress top (7 days) for 700 Beat?", player.WaitForScreen("for 700 Beat?", 10));
			player.Send("click UI Root/POPUP_YESORNO/m_YesButton");
			string screen = player.WaitForScreen("GameMoneyLabel: 9,300", 20);
			Assert.Contains("Purchase complete.", screen);
			Assert.Contains("GameMoneyLabel: 9,300", screen);

			// Boots cost 30 cash; a new character has none.
			player.Send("click UI Root/SHOP/ShoesButton");
			Assert.Contains("Slot1/m_ItemName: Boots", player.WaitForScreen("Boots", 10));
			player.Send("click " + Slot + "/m_BuyingButton");
			player.Send("click UI Root/BUYINGOPTION/m_BuyButton");
			screen = player.WaitForScreen("You don't have enough money.", 10);
			Assert.Contains("You don't have enough money.", screen);
			Assert.Contains("CashLabel: 0", screen);
			player.Quit();
		}
	}
}
