using System.IO;
using System.Linq;
using GameServer;
using Xunit;

// Issue 16's jobs, run as a player runs them against the server stand-in.
public class RewardTests
{
    [Fact]
    public void TheRankingWindowShowsThePlayerFirst()
    {
        using (var session = new PlayerSession())
        {
            var player = session.LoginNewCharacter("Ranker");
            player.Send("click RankingButton");
            Assert.Contains("RANKING_UI/Row1: 1. Ranker Lv.1", player.WaitForScreen("Row1: 1. Ranker", 20));
            player.Quit();
        }
    }

    [Fact]
    public void ANewCharacterTakesTheTutorialOfferedPlaysItsStepsAndSeesItsRewardAndItDone()
    {
        using (var session = new PlayerSession())
        {
            // Every other test's new character declines the offer (PlayerSession); this one takes it.
            var player = session.LoginNewCharacter("Learner", playTutorial: true);
            Character ch = session.Server.Accounts.FindByNickName("Learner").Character;
            Assert.Contains("TUTORIAL_UI/m_CommentRoot/m_NextButton", player.WaitForScreen("m_NextButton", 20));
            // The day's attendance, checked in as the lobby loads, may be paid a moment later on a busy machine.
            session.WaitForCheckIn(player, "Learner");
            uint money;
            lock (session.Server.Sync)
                money = ch.GameMoney; // with the day's attendance paid
            player.Send("click m_NextButton");
            Assert.Contains("m_Comment: Tap a bubble as its ring closes on it.", player.WaitForScreen("Tap a bubble", 10));
            player.Send("click m_NextButton");
            Assert.Contains("m_Comment: Here comes one: tap it!", player.WaitForScreen("Here comes one", 10));
            // The bubble shows 0.7 s before its time; a tap half a second later is judged, not missed.
            player.Send("until Bubble/Head 20");
            player.Send("wait 0.5");
            player.Send("click Bubble/Head");
            player.Send("sprite Bubble/Judge");
            Assert.True(player.WaitFor("sprite Bubble/Judge: Key_Judge_", 30), player.Output);
            Assert.DoesNotContain("Key_Judge_MISS", player.Output);
            // The next play step hides the comment's root, and with it the helper's comment and the next button.
            string play = player.Screen();
            for (int i = 0; i < 40 && play.Contains("Here comes one"); i++)
            {
                player.Send("wait 0.5");
                play = player.Screen();
            }
            Assert.DoesNotContain("TUTORIAL_UI/m_CommentRoot", play);
            Assert.Contains("m_Comment: Well done!", player.WaitForScreen("Well done!", 20));
            player.Send("click m_NextButton");
            // The bubble mode done, the lobby's money shows its reward, and the classic mode is offered next.
            string paid = "LOBBY_TAG/Cash/GameMoneyLabel: " + string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:N0}", money + 500);
            string screen = player.WaitForScreen(paid, 20);
            Assert.Contains(paid, screen);
            Assert.Contains("POPUP_YESORNO/m_Substance: Go on with the classic mode tutorial?", screen);
            Assert.True(ch.Quests.Single(q => q.Id == eEventQuest.QUEST_Tutorial_Bubblemode).Complete);
            Assert.Equal(money + 500, ch.GameMoney);
            player.Send("click UI Root/POPUP_YESORNO/m_NoButton");
            player.Send("click EventButton");
            screen = player.WaitForScreen("BubbleTutorial/m_State: Done", 20);
            Assert.Contains("BubbleTutorial/m_State: Done", screen);
            Assert.Contains("ClassicTutorial/m_Title: Classic tutorial", screen);
            Assert.DoesNotContain("TUTORIAL_UI", screen);
            Assert.False(ch.Quests.Single(q => q.Id == eEventQuest.QUEST_Tutorial_Classicmode).Complete);
            player.Quit();
        }
    }

    [Fact]
    public void TheEffectsAndTheMusicVolumeAreKeptAcrossARestartAndAGuestCannotLeaveTheGameForGood()
    {
        using (var session = new PlayerSession())
        {
            var player = session.LoginNewCharacter("Tuner");
            player.Send("click OptionButton");
            player.Send("click SecedeButton");
            Assert.Contains("POPUP_MESSAGE/m_Label: A guest account cannot leave the game.", player.WaitForScreen("cannot leave the game", 10));
            Assert.NotNull(session.Server.Accounts.FindByNickName("Tuner").Character);
            // Each tab shows its own toggles: the game tab no graphic toggle nor credit button, the graphic tab no game toggle.
            string game = player.Screen();
            Assert.DoesNotContain("EffectOffButton", game);
            Assert.DoesNotContain("CreditField", game);
            player.Send("click DSPBufferOnButton");
            player.Send("click BGMVolumeDownButton");
            player.Send("click GraphicTab");
            Assert.DoesNotContain("DSPBufferOnButton", player.WaitForScreen("GraphicField/EffectOffButton", 10));
            Assert.Equal("option_tab_02graphic_on", player.Sprite("GraphicTab"));
            Assert.Equal("option_tab_01game_off", player.Sprite("GameTab"));
            // A toggle's help shows its text from the option table, and closes.
            player.Send("click ShaderHelpButton");
            Assert.Contains("HelpPopup/HelpTextLabel: Use simpler graphics on slower devices.", player.Screen());
            player.Send("click HelpPopup/CloseButton");
            Assert.DoesNotContain("HelpPopup", player.Screen());
            player.Send("click EffectOffButton");
            // The anytime tab's cafe button calls the community's home on the device.
            player.Send("click AnitimeTab\nclick AnitimeField/CafeButton");
            Assert.True(player.WaitFor(".startHome", 5), player.Output);
            Assert.Matches(@"AndroidJavaObject.CallStatic \S+\.startHome", player.Output);
            // The credit tab's Genius staff roll plays its images and closes by itself.
            player.Send("click CreditTab\nclick CreditField/GeniusButton");
            string screen = player.WaitForScreen("STAFF_ROLL2/StaffRoll", 10);
            for (int i = 0; i < 30 && screen.Contains("STAFF_ROLL2"); i++) { player.Send("wait 1"); screen = player.Screen(); }
            Assert.DoesNotContain("STAFF_ROLL2", screen);
            // The Anytime staff roll still shows past its first image, until a tap closes it.
            int start = player.Output.Length;
            player.Send("click CreditField/AnytimeButton\nuntil STAFF_ROLL 10\nwait 4\nclick STAFF_ROLL");
            Assert.DoesNotContain("player: no active object STAFF_ROLL", player.Output.Substring(start));
            player.Send("click STAFF_ROLL");
            Assert.True(player.WaitFor("player: no active object STAFF_ROLL", 5), player.Output);
            player.Send("click OkButton");
            Assert.Contains("The options are saved.", player.WaitForScreen("The options are saved.", 10));
            // Closed by its short name: the tap takes the close button that is seen, not the closed attendance window's.
            player.Send("wait 2\nclick ATTENDANCE_REWORD/CloseButton\nwait 1\nclick OptionButton\nwait 1\nclick CloseButton\nwait 1");
            Assert.DoesNotContain("OPTION_SLECET_POPUP", player.Screen());
            player.Quit();
            string prefs = Path.Combine(player.DataFolder, "PlayerPrefs.txt");
            Assert.Contains("ON_PARTICLE\t0", File.ReadAllText(prefs));

            var again = session.StartPlayer(player.DataFolder);
            Assert.Contains("m_GuestButton", again.WaitForScreen("m_GuestButton", 60));
            again.Quit();
            Assert.Contains("ON_PARTICLE\t0", File.ReadAllText(prefs));
            Assert.Contains("SoundBGMVolume\t90", File.ReadAllText(prefs));
            Assert.Contains("DSPBufferSize\t1024", File.ReadAllText(prefs));
        }
    }

    [Fact]
    public void TodaysAttendanceIsTakenWithItsRewardAMissedDayBoughtAndAnOperatorsNoticeIsShown()
    {
        using (var session = new PlayerSession())
        {
            var player = session.LoginNewCharacter("Visitor");
            Assert.Contains("ATTENDANCE_REWORD/CloseButton", player.WaitForScreen("ATTENDANCE_REWORD/CloseButton", 30));
            Character ch = session.Server.Accounts.FindByNickName("Visitor").Character;
            for (int i = 0; i < 20 && ch.Attended.Count == 0; i++) { player.Send("wait 1"); System.Threading.Thread.Sleep(1000); }
            Assert.Contains(System.DateTime.Now.Date, ch.Attended);
            string money = (Character.StartGameMoney + 100 * (1 + (int)System.DateTime.Now.DayOfWeek)).ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
            Assert.Contains("GameMoneyLabel: " + money, player.WaitForScreen("GameMoneyLabel: " + money, 10));
            // Yesterday's slot buys that missed day for its price (100 Beat); on a Sunday it is Saturday, still to come.
            int today = (int)System.DateTime.Now.DayOfWeek, day = (today + 6) % 7;
            player.Send("click " + (System.DayOfWeek)day);
            Assert.Contains("Check in on this missed day for 100 Beat?", player.WaitForScreen("missed day", 10));
            player.Send("click UI Root/POPUP_YESORNO/m_YesButton");
            if (today == 0)
                Assert.Contains("You cannot check in on this day.", player.WaitForScreen("You cannot check in", 10));
            else
            {
                for (int i = 0; i < 20 && ch.Attended.Count == 1; i++) { player.Send("wait 1"); System.Threading.Thread.Sleep(1000); }
                Assert.Contains(System.DateTime.Now.Date.AddDays(-1), ch.Attended);
                Assert.Equal(Character.StartGameMoney + 100u * (uint)(today + day + 1), ch.GameMoney);
            }
            session.Server.Rewards.Notice("GM", "The server rests at six.");
            session.Server.Rewards.Notice("GM", "Back at seven.");
            Assert.Contains("NOTICE/m_Label: The server rests at six.", player.WaitForScreen("The server rests at six.", 20));
            // The next plays once the first has crossed the screen.
            Assert.Contains("NOTICE/m_Label: Back at seven.", player.WaitForScreen("Back at seven.", 30));
            player.Quit();
        }
    }

    [Fact]
    public void AChatMacroEditedInTheWaitingRoomIsKeptInTheSettings()
    {
        using (var session = new PlayerSession())
        {
            var player = session.LoginNewCharacter("Macroer");
            // Cash for one macro tab (10), which the next login brings.
            Character ch = session.Server.Accounts.FindByNickName("Macroer").Character;
            lock (session.Server.Sync)
                ch.Cash = 15;
            player = session.LogInAgain(player);
            Assert.Contains("CashLabel: 15", player.WaitForScreen("CashLabel: 15", 60));
            player.CreateRoom();
            player.Send("click m_HideButton");
            player.Send("click m_MacroButton");
            Assert.Contains("MACRO_WINDOW/Macro1/Label: Nice to meet you.", player.WaitForScreen("Nice to meet you.", 10));
            player.Send("click Macro0/EditButton");
            player.Send("type keyboard Shall we dance?");
            Assert.Contains("MACRO_WINDOW/Macro0/Label: Shall we dance?", player.WaitForScreen("Shall we dance?", 10));
            // The "+" buys a second tab for its cash; the rest is too little for a third.
            player.Send("click MACRO_WINDOW/AddMacroButton");
            Assert.Contains("Add a macro tab for 10 cash?", player.WaitForScreen("Add a macro tab", 10));
            player.Send("click POPUP_YESORNO/m_YesButton");
            for (int i = 0; i < 10 && ch.MacroLevel == 0; i++) { player.Send("wait 1"); player.Screen(); }
            Assert.Equal(1u, ch.MacroLevel);
            Assert.Equal(5u, ch.Cash);
            // The game opens the new tab once it has the cash left.
            Assert.Contains("button UI Root/MACRO_WINDOW/2", player.WaitForScreen("MACRO_WINDOW/2", 20));
            player.Send("click MACRO_WINDOW/AddMacroButton");
            player.Send("click POPUP_YESORNO/m_YesButton");
            Assert.Contains("You don't have enough money.", player.WaitForScreen("enough money", 10));
            player.Quit();
            Assert.Contains("Macro0\tU2hhbGwgd2UgZGFuY2U", File.ReadAllText(Path.Combine(player.DataFolder, "PlayerPrefs.txt")));
        }
    }

    [Fact]
    public void AnInspectionIsAnnouncedAtTheStart()
    {
        using (var session = new PlayerSession())
        {
            session.Server.Assets.Inspection("The servers are being inspected until noon.");
            var player = session.StartPlayer();
            Assert.Contains("m_Label: The servers are being inspected until noon.", player.WaitForScreen("being inspected", 60));
            // Logging in all the same, the notice closed, is refused: the notice shows again and no account is made.
            player.Send("click LoginWarningWindow(Clone)/m_OkButton");
            player.WaitForScreen("GameCheckButton", 60);
            player.Send("click GameCheckButton");
            player.Send("click CollectCheckButton");
            player.Send("click m_GuestButton");
            player.Send("wait 5");
            Assert.Contains("LoginWarningWindow(Clone)/m_Label: The servers are being inspected", player.WaitForScreen("m_GuestButton", 20));
            Assert.Empty(session.Server.Accounts.All());
            player.Quit();
        }
    }

    [Fact]
    public void TheEventTabListsTheEventQuestsWithTheirCountAndReward()
    {
        using (var session = new PlayerSession())
        {
            var player = session.LoginNewCharacter("Eventer");
            player.Send("click EventButton");
            player.Send("click m_EventTap_Button");
            string screen = player.WaitForScreen("Wrap/0/TItle: First song", 20);
            Assert.Contains("Wrap/0/CountLabel: 0 / 1", screen);
            Assert.Contains("Wrap/0/State: In progress", screen);
            Assert.Contains("Wrap/0/ItemCountLabel: 100", screen);
            Assert.DoesNotContain("NullReferenceException", player.Output);
            // First song handed in (set on the server, brought by a second login): the tab's button hides it, then shows it again.
            lock (session.Server.Sync)
                session.Server.Accounts.FindByNickName("Eventer").Character.Quests.Add(new Quest { Slot = 2, Id = 3, Count = 1, Complete = true });
            player = session.LogInAgain(player);
            player.Send("until EventButton 60\nclick EventButton\nclick m_EventTap_Button");
            player.WaitForScreen("Wrap/0/State: Done", 20);
            player.Send("click EventTap_Obj/m_Button");
            Assert.Equal("event_btn_showall", player.Sprite("EventTap_Obj/m_Button"));
            Assert.DoesNotContain("Wrap/0/TItle", player.Screen());
            player.Send("click EventTap_Obj/m_Button");
            Assert.Contains("Wrap/0/TItle: First song", player.WaitForScreen("Wrap/0/TItle: First song", 10));
            // The daily challenge from the lobby's menu bar: a stage for each DJ.
            player.Send("click DailyChallengeButton");
            Assert.Contains("DailyChallengeUI(Clone)/Stage4/Button", player.WaitForScreen("Stage4/Button", 20));
            player.Send("sprite DailyChallengeUI(Clone)/Stage1/DJChar");
            Assert.True(player.WaitFor("Stage1/DJChar: chlg_dj_01", 10), player.Output);
            // A new character's first stage is open to play.
            Assert.Equal("chlg_btn_versus", player.Sprite("DailyChallengeUI(Clone)/Stage1/Button"));
            player.Quit();
        }
    }

    [Fact]
    public void StageOneOfTheDailyChallengeIsPlayedToItsResultAndBackInTheLobbyStageTwoIsOpen()
    {
        using (var session = new PlayerSession())
        {
            var player = session.InLobby("Challenger");
            player.Send("click DailyChallengeButton");
            player.WaitForScreen("Stage4/Button", 20);
            player.Send("click DailyChallengeUI(Clone)/Stage1/Button");
            // The stage's bubble song against its DJ, its bubbles tapped as they come, to the result: the stage won.
            player.Send("until Head 120");
            string result = null;
            for (int i = 0; i < 90 && result != "rank_result_win"; i++)
            {
                player.Send(string.Join("\n", Enumerable.Repeat("click Head\nwait 0.1", 10)));
                result = player.Sprite("DAILY_CHALLENGE_RESULT/ResultSprite");
            }
            Assert.Equal("rank_result_win", result);
            Assert.Contains("POPUP_OK/Substance: The daily challenge is over for today.", player.WaitForScreen("over for today", 30));
            player.Send("click POPUP_OK/Close");
            player.WaitForScreen("MENU_BAR_LOBBY/DailyChallengeButton", 60);
            player.Send("click DailyChallengeButton");
            player.WaitForScreen("Stage4/Button", 20);
            Assert.Equal("chlg_btn_passed", player.Sprite("DailyChallengeUI(Clone)/Stage1/Button"));
            Assert.Equal("chlg_btn_versus", player.Sprite("DailyChallengeUI(Clone)/Stage2/Button"));
            Assert.DoesNotContain("NullReferenceException", player.Output);
            player.Quit();
        }
    }

    [Fact]
    public void TheNameTagOpensTheCharactersProfileAndItsCollections()
    {
        using (var session = new PlayerSession())
        {
            var player = session.InLobby("Collector");
            player.Send("click LOBBY_TAG/NameTag");
            // Its tabs are tapped once it is open (its name shown), as its opening turns to the profile tab.
            string screen = player.WaitForScreen("CHARACTERINFO/m_NameLabel: Collector", 20);
            Assert.Contains("m_ProfileScript/Name: Collector", screen);
            Assert.Contains("m_ProfileScript/Level: Lv.1", screen);
            Assert.Contains("m_ProfileScript/CreationDate: " + System.DateTime.Now.ToString("MM.dd"), screen);
            Assert.DoesNotContain("m_CollectionUI", screen);
            // Its decoration shop is out until its button slides it in; its tabs and next button browse the profile items.
            Assert.DoesNotContain("decorationShop", screen);
            player.Send("click CHARACTERINFO/m_DecorationButton");
            Assert.Contains("Slot1/m_NameLabel: Standing", player.WaitForScreen("decorationShop/Slot1/m_NameLabel", 10));
            player.Send("click CHARACTERINFO/decorationShop/SkinButton");
            player.WaitForScreen("Slot1/m_NameLabel: Plain frame", 10);
            player.Send("click CHARACTERINFO/decorationShop/NextItemButton");
            Assert.Contains("Slot2/m_PriceLabel: 1500", player.WaitForScreen("Slot2/m_NameLabel: Star frame", 10));
            player.Send("click m_CollectionButton");
            screen = player.WaitForScreen("m_Grid/m_RowPrefab/m_Title: Street dancer (0/3)", 10);
            Assert.DoesNotContain("m_ProfileScript", screen);
            // The row the list copies is not listed itself.
            Assert.DoesNotContain("m_CollectionUI/m_RowPrefab", screen);
            Assert.Contains("m_Grid/m_RowPrefab/m_Effect: Complete bonus: Beat +5", screen);
            Assert.Contains("m_Grid/m_RowPrefab/Item1/m_Name: Blue dress top", screen);
            // Closed, it is no longer over the lobby's wallet, whose extended one shows the lucky coins.
            player.Send("click CHARACTERINFO/CloseButton\nwait 2\nclick LOBBY_TAG/Cash/ExtendButton");
            screen = player.WaitForScreen("ExtendCash/ExtendLuckyCoinLabel: 0", 10);
            Assert.DoesNotContain("CHARACTERINFO", screen);
            Assert.DoesNotContain("m_Grid/m_RowPrefab", screen);
            // Opened again, its guest book takes a post.
            player.Send("click LOBBY_TAG/NameTag");
            player.WaitForScreen("CHARACTERINFO/m_NameLabel: Collector", 20);
            player.Send("click CHARACTERINFO/m_GuestButton");
            player.Send("click CHARACTERINFO/GuestBookPanel/CommentInput");
            player.Send("type CHARACTERINFO/GuestBookPanel/CommentInput welcome\nkey Return");
            Assert.Contains("m_Obj(Clone)/m_TalkLabel: welcome", player.WaitForScreen("m_TalkLabel: welcome", 15));
            player.Quit();
        }
    }

    // Issue 59: another's worn clothes on his profile, copied by its outfit button, a class of its own.
    public class Outfit
    {
        [Fact]
        public void TheOutfitButtonPutsAnothersWornTopAndEarringsInTheCartCheckedCountedAndBoughtLeavingOutTheHairOwned()
        {
            using (var session = new PlayerSession())
            {
                var alice = session.InLobby("Outfitter");
                // Bob buys Long curls for a day (100 Beat) first, so the copy leaves it out.
                var bob = ShopTests.OpenShop(session, "Copier");
                RoomTests.Figures.Dress(session, "Outfitter");
                lock (session.Server.Sync)
                    session.Server.Shop.Give(session.Server.Accounts.FindByNickName("Outfitter").Character, TABLE_TYPE.ACCESSORY, 301, DAY.UNLIMITED, 1).Worn = true;
                Character ch = session.Server.Accounts.FindByNickName("Copier").Character;
                bob.Send("click UI Root/SHOP/HairButton");
                ShopTests.Buy(bob, "Long curls", "9,900");
                bob.Send("click MENUBAR_SHOP/ExitButton\nuntil CommunityButton 90");
                alice.Send("click CommunityButton\nclick COMMUNITY_BOARD/WriteButton");
                alice.Send("type COMMUNITY_BOARD/WritePopup/TitleInput Copy me\ntype COMMUNITY_BOARD/WritePopup/ContextInput My look");
                alice.Send("click COMMUNITY_BOARD/WritePopup/CommitButton");
                Assert.Contains("m_TitleLabel: Copy me", alice.WaitForScreen("m_TitleLabel: Copy me", 15));
                bob.Send("click CommunityButton");
                bob.WaitForScreen("m_TitleLabel: Copy me", 15);
                bob.Send("click COMMUNITY_BOARD/TextGrid/TextItem(Clone)\nuntil COMMUNITY_BOARD/SubMenu/ProfileButton 15");
                bob.Tap("COMMUNITY_BOARD/SubMenu/ProfileButton");
                bob.WaitForScreen("POPUP_USERTOOLTIP/NameLabel: Outfitter", 15);
                bob.Tap("POPUP_USERTOOLTIP/InfoButton");
                Assert.Contains("CHARACTERINFO/m_NameLabel: Outfitter", bob.WaitForScreen("CHARACTERINFO/m_NameLabel: Outfitter", 30));
                // Her outfit button takes Bob to the shop's cart with her top and earrings only, checked, their day's prices
                // (150 and 50 Beat) the total: he owns her hair, and the rest she wears is every new girl's own, not sold.
                bob.Tap("CHARACTERINFO/m_CordiButton");
                string cart = bob.WaitForScreen("CART/GameMoneyCostLabel: 200\n", 90);
                Assert.Contains("m_ItemName: Blue dress top", cart);
                Assert.Contains("m_ItemName: Star earrings", cart);
                Assert.DoesNotContain("m_ItemName: Long curls", cart);
                Assert.DoesNotContain("m_ItemName: Ponytail", cart);
                bob.Send("click CART/PurchaseButton");
                string paid = "GameMoneyLabel: " + (Character.StartGameMoney - 300).ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
                Assert.Contains(paid, bob.WaitForScreen(paid, 20));
                lock (session.Server.Sync)
                {
                    Assert.Equal(Character.StartGameMoney - 300, ch.GameMoney);
                    Assert.Equal(3, ch.Items.Count(i => i.Id == 211 || i.Id == 212 || i.Id == 301));
                }
                alice.Quit();
                bob.Quit();
            }
        }
    }
}
