/*
 * Drives the game's features end to end on one scene through helpers inherited from SceneTest:
 * Start opens a level, Click calls a named method on a named object (with an optional string
 * argument), Engine.Run advances the simulated clock by seconds, and Text, Count, Gears, Axes,
 * Screen and Log read back what the game shows or printed. Assertions also check static game state
 * such as Wallet, GameData and LevelManager directly. Several tests grant coins with Wallet.Gain
 * or switch UncleBill.ApprovesPurchases before acting, and their expected counts are worked out
 * from those amounts.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using Alpha;
using PriveLio;
using PriveLio.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test for each thing the game offers, through the scene that the example builds.</summary>
public class JobTests : SceneTest
{
    [Fact]
    public void StartOpensThePlayScreenOnTheChosenLevel()
    {
        // Coins are granted before Start, and the counter on the opened screen reads them back as
        // "25".
        Wallet.Gain("coin", 25);
        Start(2, 1);

        Assert.Equal("Factory Lv.1", Text("levelText"));
        Assert.Equal(3, Count("_stars"));
        Assert.Equal(3, Count("Lamp"));
        Assert.Equal(new[] { "classic_40", "classic_32", "classic_24" }, Gears());
        Assert.Equal("25", Text("coinCountText"));
    }

    [Fact]
    public void PlayingALevelFillsTheAxesClearsItAndGoesOnAfterAnInterstitial()
    {
        Start();
        Click("GearUI#3", "OnClick");
        Assert.Equal(new[] { "classic_40", "classic_32", "classic_24" }, Gears());
        Assert.Equal(new[] { "", "" }, Axes());

        // Placing classic_40 on the first axis lights only the left lamp, at x -180; the right
        // lamp at 180 stays unlit.
        Click("GearUI#1", "OnClick");
        Assert.Equal(new[] { "classic_40", "" }, Axes());
        Assert.Contains("Lamp (-180,640) [onSprite]", Screen);
        Assert.DoesNotContain("Lamp (180,640) [onSprite]", Screen);

        // The second click on GearUI#1 completes both axes, so the state machine passes from
        // WAIT_INPUT to CLEAR and the first level of the first package records three stars.
        Click("GearUI#1", "OnClick");
        Assert.Contains("WAIT_INPUT -> CLEAR", Log);
        Assert.Equal(3, LevelManager.Packages[0].Levels[0].StarCount);
        Assert.Contains("confetti", Screen);

        // Skip and then Next: the interstitial is logged on the way to the next level, Workshop
        // Lv.2.
        Click("PlayPage", "OnClickSkip");
        Click("ClearPopup", "OnClickNext");
        Assert.Contains("Ad: interstitial clear", Log);
        Assert.Equal("Workshop Lv.2", Text("levelText"));
    }

    [Fact]
    public void TheEndOfAPackageShowsThePackagePopupThenTheRoom()
    {
        Start(1, 3);
        Solve(1, 3);
        // After the last level of the package is solved, four simulated seconds let the clear
        // sequence reach the package reward.
        Engine.Run(4f);
        Assert.True(LevelManager.Packages[0].HasReceivedReward);

        Click("PackagePopup", "Hide");
        Assert.StartsWith("CarpenterRoomPage", Screen);
    }

    [Fact]
    public void TheRatingQuestionLeadsToTheStorePage()
    {
        Assert.NotNull(Context.BMPlatform);
        // BMPlatform is read before Engine.Reset; Start(2, 2) is the level whose clear asks the
        // HavingFunPopup question.
        Engine.Reset();
        Start(2, 2);
        Solve(2, 2);
        Engine.Run(4f);

        // Love it leads to RatePopup and Sure opens the store link; afterwards the game is marked
        // as rated and ClearPopup is showing again.
        Click("HavingFunPopup", "OnClickLoveIt");
        Click("RatePopup", "OnClickSure");
        Assert.Contains("OpenURL market://", Log);
        Assert.True(GameData.WasRated);
        Assert.Contains("ClearPopup", Screen);
    }

    [Fact]
    public void PauseResumesAndTheBackKeyLeaves()
    {
        Start();
        Click("PlayPage", "OnClickPause");
        Click("PausePopup", "OnClickResume");
        // EndsWith checks that resuming is the last state change logged, after the PAUSE entry.
        Assert.EndsWith("PAUSE -> WAIT_INPUT" + Environment.NewLine, Log);

        // The key press only takes effect once the engine runs, hence Engine.Run(1f) before
        // PausePopup is used.
        Engine.PressKey(KeyCode.Escape);
        Engine.Run(1f);
        Click("PausePopup", "OnClickLeave");
        Assert.StartsWith("LevelPage", Screen);
    }

    [Fact]
    public void ResetStartsTheBoardAndInventoryOver()
    {
        Start();
        // One gear is placed first so the reset has something to undo; the inventory also returns
        // to its open height of 310.
        Click("GearUI#1", "OnClick");
        Click("PlayPage", "OnClickReset");

        Assert.Equal(new[] { "", "" }, Axes());
        Assert.Equal(new[] { "classic_40", "classic_32", "classic_24" }, Gears());
        Assert.Contains("inventory (0,-640) 720x310", Screen);
    }

    [Fact]
    public void HelpCostsAStarAndAddsTheGearThatFits()
    {
        Start();
        // Help takes one of the three stars and puts another classic_40, the gear that fits, at
        // the head of the inventory.
        Help();

        Assert.Equal(2, Count("_stars"));
        Assert.Equal(new[] { "classic_40", "classic_40", "classic_32", "classic_24" }, Gears());
    }

    [Fact]
    public void AHintFor20CoinsPointsAtTheGearThatFits()
    {
        // Exactly 20 coins are granted, so a hint that costs 20 leaves the wallet at 0.
        Wallet.Gain("coin", 20);
        Start();
        Click("PlayPage", "OnClickHint");
        Click("HintPopup", "OnClickUse");

        Assert.Equal(0, Wallet.GetItemCount("coin"));
        Assert.Contains("_hint (-60,-485)", Screen);
    }

    [Fact]
    public void AFlexibleGearFillsTheNextAxis()
    {
        Start(1, 2);
        // This level starts with one flexible gear; using it puts classic_32 on the first of three
        // axes and the count drops to 0.
        Assert.Equal("1", Text("_flexibleCountText"));

        Click("gm", "OnClickFlexible");
        Assert.Equal(new[] { "classic_32", "", "" }, Axes());
        Assert.Equal("0", Text("_flexibleCountText"));
    }

    [Fact]
    public void AGiftAppearsAfterAMinuteAndItsVideoGivesAHint()
    {
        Start();
        // 58 seconds is just under the minute the gift waits for; two more make 60 and the button
        // appears.
        Engine.Run(58f);
        Assert.DoesNotContain("_giftButton", Screen);
        Engine.Run(2f);
        Assert.Contains("_giftButton", Screen);

        Click("gm", "OnClickGift");
        Assert.Contains("Ad: video gift", Log);
        Assert.Contains(" _hint (", Screen);
        Assert.DoesNotContain("_giftButton", Screen);
        Assert.Equal(1, GameData.GiftCountInToday);
    }

    [Fact]
    public void TheInventoryHidesShowsAndItsArrowsFollowScrolling()
    {
        Start(1, 3);
        // At scroll position 0 only the right arrow shows; setting horizontalNormalizedPosition to
        // 1 through Click scrolls to the right end and swaps the arrows.
        Assert.Contains("arrowRight", Screen);
        Assert.DoesNotContain("arrowLeft", Screen);
        Click("inventory", "set_horizontalNormalizedPosition", "1");
        Assert.Contains("arrowLeft", Screen);
        Assert.DoesNotContain("arrowRight", Screen);

        // OnClickHanndle folds the inventory to height 0 and a second call opens it back to 310.
        Click("inventory", "OnClickHanndle");
        Assert.Contains("inventory (0,-640) 720x0", Screen);
        Click("inventory", "OnClickHanndle");
        Assert.Contains("inventory (0,-640) 720x310", Screen);
    }

    [Fact]
    public void ThemesAreUnlockedByCoinsAndSelected()
    {
        // 100 coins is exactly the price of Theme#3, so buying it empties the wallet; closing the
        // popup applies COOKIE and the gear names switch prefix from classic_ to cookie_.
        Wallet.Gain("coin", 100);
        Start();
        Click("gm", "OnClickTheme");
        Click("Theme#3", "OnClickBuy");
        Click("ThemePopup", "OnClose");

        Assert.Equal(ThemeInfo.TYPE.COOKIE, GameData.Theme);
        Assert.Equal(0, Wallet.GetItemCount("coin"));
        Assert.Equal(new[] { "cookie_40", "cookie_32", "cookie_24" }, Gears());
    }

    [Fact]
    public void TheStoreGivesCoinsForAVideoAndSellsOnlyWhenBillingApproves()
    {
        Start();
        Click("gm", "OnClickCoin");
        // The reward item plays a video for 10 coins and starts a timer shown as 09:59 Left.
        Click("StorePopup", "OnClickItem", "reward");
        Assert.Equal("10", Text("_coinCount"));
        Assert.Equal("09:59 Left", Text("_rewardText"));

        // coin56 is refused while UncleBill.ApprovesPurchases is false, leaving 10; once approved
        // it adds 56, giving 66.
        Click("StorePopup", "OnClickItem", "coin56");
        Assert.Equal(10, Wallet.GetItemCount("coin"));
        UncleBill.ApprovesPurchases = true;
        Click("StorePopup", "OnClickItem", "coin56");
        Assert.Equal(66, Wallet.GetItemCount("coin"));
        // The _weekend element is expected exactly on Saturday and Sunday by the local clock.
        Assert.Equal(DateTime.Now.DayOfWeek == DayOfWeek.Saturday || DateTime.Now.DayOfWeek == DayOfWeek.Sunday, Screen.Contains("_weekend"));
    }

    [Fact]
    public void AdFreeAndTheWeekendPackGoThroughBilling()
    {
        Start();
        // Without billing approval the ad-free purchase grants nothing; with it, one adfree item
        // is added and the ad-off button goes.
        Click("PlayPage", "OnClickADFree");
        Assert.Equal(0, Wallet.GetItemCount("adfree"));

        UncleBill.ApprovesPurchases = true;
        Click("PlayPage", "OnClickADFree");
        Assert.Equal(1, Wallet.GetItemCount("adfree"));
        Assert.DoesNotContain("_adOffButton", Screen);

        Click("PlayPage", "OnClickWeekend");
        Click("WeekendPopup", "OnClickPurchase");
        // No coins were granted earlier in this test, so the weekend pack alone accounts for all
        // 500.
        Assert.Equal(500, Wallet.GetItemCount("coin"));
        Assert.DoesNotContain("WeekendPopup", Screen);
    }

    [Fact]
    public void ThreeVideosTurnInterstitialsOffForADay()
    {
        Start();
        // Three videos on TurnOffADPopup switch interstitials off; the timer starts just under 24
        // hours, hence the 23:59 prefix.
        Click("gm", "OnClickAdOff");
        for (int i = 0; i < 3; i++)
            Click("TurnOffADPopup", "OnClickTurnOffAD");

        Assert.True(GameData.IsTurnOffAD);
        Assert.Matches("^23:59:[0-9]{2}$", Text("_adTimer"));
        Assert.DoesNotContain("_adOffButton", Screen);

        // After a restart, and again once the ad network has an interstitial ready: ads stay off
        // by the game's own day.
        for (int run = 0; run < 2; run++)
        {
            Engine.Reset();
            Start();
            Solve(1, 1);
            Engine.Run(4f);
            Click("ClearPopup", "OnClickNext");
            Assert.DoesNotContain("Ad: interstitial", Log);
            Assert.Equal("Workshop Lv.2", Text("levelText"));
            // Setting skipUntil to "0" between passes is what makes the second pass the one with
            // an interstitial ready; the write after the last pass is not checked.
            PlayerPrefs.SetString("AdManager.skipUntil", "0");
        }
    }

    [Fact]
    public void SettingsAreKept()
    {
        Start();
        Scene.Command("open SettingPopup");
        // Each of the four toggles starts on, so one click turns each off, and the screen then
        // shows four "_targetText ... OFF" lines.
        foreach (string toggle in new[] { "_bgmToggle", "_sfxToggle", "_notifyToggle", "_snapToggle" })
            Click(toggle, "OnPointerClick");
        Assert.Equal(4, Regex.Matches(Screen, "_targetText .*OFF").Count);
        Click("SettingPopup", "OnClickSupport");
        Click("SettingPopup", "OnClickPrivacyPolicy");
        Click("SettingPopup", "OnClickTheme");

        Assert.False(APSound.EnableBGM || APSound.EnableSFX || APLNManager.IsEnabled || GameData.SnapEnabled);
        Assert.Contains("OpenURL mailto:", Log);
        Assert.Contains("OpenURL http://www.privelio.com/privacy-policy/", Log);
        Assert.Contains("SettingPopup result: THEME", Log);
    }

    [Fact]
    public void QuitEndsTheProgramAndPlayOnCloses()
    {
        Start();
        // Play on closes the popup; the popup is opened again and Quit then only sets
        // Engine.HasQuit.
        Scene.Command("open QuitPopup");
        Click("QuitPopup", "OnClickPlayOn");
        Assert.DoesNotContain("QuitPopup", Screen);

        Scene.Command("open QuitPopup");
        Click("QuitPopup", "OnClickQuit");
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void WidgetsShowTheirStates()
    {
        Start();
        // Pressing the button moves bindingObjects down by 10 and releasing it puts them back at
        // 0.
        Click("_button", "OnPointerDown");
        Assert.Contains("bindingObjects (0,-10)", Screen);
        Click("_button", "OnPointerUp");
        Assert.Contains("bindingObjects (0,0)", Screen);
        // Two helps cost two stars, after which the button is drawn disabled and a cover is shown.
        Help();
        Help();
        Assert.Matches("_button .*disabled", Screen);
        Assert.Contains("_cover", Screen);

        // A new InventoryArrow starts 10 to the left and is back at 0 after about a second of
        // simulated time.
        InventoryArrow arrow = new GameObject("arrow").AddComponent<InventoryArrow>();
        Assert.Equal(-10f, arrow.RT.anchoredPosition.x);
        Engine.Run(1.1f);
        Assert.Equal(0f, arrow.RT.anchoredPosition.x);

        Text timer = new GameObject("timer").AddComponent<WeekendTimer>().GetComponent<Text>();
        // One step lets the timer write its text. The expected time runs to the next Monday at
        // midnight: on Sunday that is 1 day ahead, otherwise 8 minus the day number, so Wednesday
        // (3) gives 5 days; at Wednesday noon that is 108 hours, printed as "108:" since D2 only
        // pads to two digits.
        Engine.Step();
        DateTime now = DateTime.Now;
        TimeSpan left = now.Date.AddDays(now.DayOfWeek == DayOfWeek.Sunday ? 1 : 8 - (int)now.DayOfWeek) - now;
        Assert.StartsWith(((int)left.TotalHours).ToString("D2") + ":", timer.text);

        SpecialDayReward day = Scene.Fill(new GameObject("day").AddComponent<SpecialDayReward>(), 2);
        // The two background sprites are set by reflection on the private _bgSprites field and
        // named so the screen shows which one is used: received once IsReceived is set, and still
        // received after IsToday is cleared.
        typeof(SpecialDayReward).GetField("_bgSprites", BindingFlags.NonPublic | BindingFlags.Instance)
            .SetValue(day, new[] { Sprite.Create("normal", new Rect()), Sprite.Create("received", new Rect()) });
        day.IsReceived = true;
        Assert.Contains("_bg (0,0) [received]", Screen);
        Assert.Contains("_check", Screen);
        day.IsToday = false;
        Assert.Contains("_bg (0,0) [received]", Screen);
    }
}
