/*
 * These tests check the game's rules by driving a fresh scene through the SceneTest helpers and
 * then reading the screen dump, the wallet, GameData and the console log. The base constructor
 * clears PlayerPrefs and rebuilds the scene before each test, so no stored state carries over
 * between tests.
 */
using System;
using Alpha;
using PriveLio;
using PriveLio.Store;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : SceneTest
{
    [Fact]
    public void HelpIsRefusedAtOneStar()
    {
        // Each Help spends a star. After two of them one star is left, and the third help click
        // must open no popup.
        Start();
        Help();
        Help();
        Click("PlayPage", "OnClickHelp");

        Assert.Null(APPopupManager.CurrentPopup);
        Assert.Equal(1, Count("_stars"));
    }

    [Fact]
    public void AHintWithFewerThan20CoinsOpensTheStoreInstead()
    {
        // 19 coins is one below the price in the test's name. The wallet must still hold 19
        // afterwards, so opening the store charges nothing.
        Wallet.Gain("coin", 19);
        Start();
        Click("PlayPage", "OnClickHint");
        Click("HintPopup", "OnClickUse");

        Assert.Contains("StorePopup", Screen);
        Assert.DoesNotContain(" _hint (", Screen);
        Assert.Equal(19, Wallet.GetItemCount("coin"));
    }

    [Fact]
    public void APageTakesNoClicksWhileItsPopupIsOpen()
    {
        Start();
        Click("PlayPage", "OnClickPause");

        // Engine.Click returns a string starting with "refused" when a click is blocked, and null
        // when it is accepted.
        Assert.StartsWith("refused", Engine.Click("GearUI", "OnClick"));
        Click("PausePopup", "OnClickResume");
        Assert.Null(Engine.Click("GearUI", "OnClick"));
    }

    [Fact]
    public void TheGiftComesAtMostFiveTimesADayAndTheCountStartsOverOnANewDay()
    {
        GameData.GiftCountInToday = 5;
        Start();
        // Even after 61 seconds, a day that has already given five gifts shows no gift button.
        Engine.Run(61f);
        Assert.DoesNotContain("_giftButton", Screen);

        // A stored gift date of yesterday makes the getter report zero, so the daily count starts
        // over.
        PlayerPrefs.SetString("GameData.GiftDate", DateTime.Today.AddDays(-1).Ticks.ToString());
        Assert.Equal(0, GameData.GiftCountInToday);
    }

    [Fact]
    public void AdsStayOffForExactlyOneDay()
    {
        // One day minus five seconds ago still counts as ads off. Exactly one day ago already
        // counts as back on.
        GameData.TurnOffADTime = DateTime.Now.AddDays(-1).AddSeconds(5);
        Assert.True(GameData.IsTurnOffAD);

        GameData.TurnOffADTime = DateTime.Now.AddDays(-1);
        Assert.False(GameData.IsTurnOffAD);
    }

    [Fact]
    public void TheStoreVideoWaitsTenMinutes()
    {
        // This leaves about 30 seconds of the ten-minute wait. Start and Click then let time pass,
        // so only the "00:2" prefix is compared. The regex checks that the reward button's inner
        // _button is disabled.
        GameData.LastRewardTime = DateTime.Now.AddMinutes(-9).AddSeconds(-30);
        Start();
        Click("gm", "OnClickCoin");
        Assert.Equal("00:2", Text("_rewardText").Substring(0, 4));
        Assert.Matches("_rewardButton[^\\n]*\\n\\s+_button [^\\n]*disabled", Screen);

        GameData.LastRewardTime = DateTime.Now.AddMinutes(-10);
        Engine.Run(1f);
        Assert.Equal("Watch AD", Text("_rewardText"));
    }

    [Fact]
    public void AVideoThemeUnlocksAtItsWorthOfVideos()
    {
        Start();
        Click("gm", "OnClickTheme");
        // Each buy click counts one video. After two clicks the theme shows "2/3" and is still
        // classic.
        Click("Theme#2", "OnClickBuy");
        Click("Theme#2", "OnClickBuy");
        Assert.Contains("\"2/3\"", Screen);
        Assert.Equal(ThemeInfo.TYPE.CLASSIC, GameData.Theme);

        Click("Theme#2", "OnClickBuy");
        Assert.Equal(ThemeInfo.TYPE.COLOR, GameData.Theme);
        Assert.Equal(1, Wallet.GetItemCount("color_theme"));
    }

    [Fact]
    public void TooFewCoinsPulseTheCoinIconAndTheCoinButtonLeadsToTheStore()
    {
        Wallet.Gain("coin", 99);
        Start();
        Click("gm", "OnClickTheme");
        // A null result means the click is accepted even without enough coins. Step then lets the
        // coin icon pulse before the screen is read.
        Assert.Null(Engine.Click("Theme#3", "OnClickBuy"));
        Engine.Step();
        Assert.Contains("_coinIcon", Screen);
        Assert.Equal(99, Wallet.GetItemCount("coin"));

        Click("ThemePopup", "OnClickCoins");
        Assert.Contains("StorePopup", Screen);
    }

    [Fact]
    public void RestoreGivesBackOnlyApprovedNonConsumables()
    {
        Start();
        Click("gm", "OnClickCoin");
        // A restore before any purchase brings back nothing.
        Click("StorePopup", "OnClickRestore");
        Assert.Equal(0, Wallet.GetItemCount("adfree"));

        UncleBill.ApprovesPurchases = true;
        Click("StorePopup", "OnClickItem", "adfree");
        Click("StorePopup", "OnClickItem", "coin56");
        // Using up both items stands in for a reinstall. The restore then returns only the
        // non-consumable adfree.
        Wallet.Use("adfree", 1, "reinstall");
        Wallet.Use("coin", 56, "reinstall");
        Click("StorePopup", "OnClickRestore");

        Assert.Equal(1, Wallet.GetItemCount("adfree"));
        Assert.Equal(0, Wallet.GetItemCount("coin"));
    }

    [Fact]
    public void TheRatingQuestionIsAskedOnceAndNotOnTheFirstRun()
    {
        Start(2, 2);
        Solve(2, 2);
        Engine.Run(4f);
        Assert.Contains("ClearPopup", Screen);

        // Engine.Reset does not clear PlayerPrefs, so this second run sees the first run's record
        // and asks the rating question.
        Engine.Reset();
        Start(2, 2);
        Solve(2, 2);
        Engine.Run(4f);
        Click("HavingFunPopup", "OnClickNotReally");
        Click("FeedbackPopup", "OnClickSure");
        Assert.Contains("OpenURL mailto:", Log);
        Click("ClearPopup", "OnClickRetry");

        // Once the question has been answered, clearing the level again goes straight to
        // ClearPopup.
        Solve(2, 2);
        Engine.Run(4f);
        Assert.DoesNotContain("HavingFunPopup", Screen);
        Assert.Contains("ClearPopup", Screen);
    }

    [Fact]
    public void ThePackagePopupComesOnce()
    {
        // With package 0's reward already received, clearing level 1-3 lands on CarpenterRoomPage
        // with no popup.
        LevelManager.Packages[0].HasReceivedReward = true;
        Start(1, 3);
        Solve(1, 3);
        Engine.Run(4f);

        Assert.Null(APPopupManager.CurrentPopup);
        Assert.StartsWith("CarpenterRoomPage", Screen);
    }

    [Theory]
    [InlineData("OnClickRetry", "Workshop Lv.1", 0)]
    [InlineData("OnClickReward", "Workshop Lv.2", 10)]
    public void TheClearPopupRetriesOrGivesCoinsAndGoesOn(string button, string level, int coins)
    {
        Start();
        Solve(1, 1);
        Engine.Run(4f);
        Click("ClearPopup", button);

        Assert.Equal(level, Text("levelText"));
        Assert.Equal(coins, Wallet.GetItemCount("coin"));
        Assert.DoesNotContain("Ad: interstitial", Log);
    }

    [Fact]
    public void TheClearPopupLeavesToTheLevelPage()
    {
        Start();
        Solve(1, 1);
        Engine.Run(4f);
        Click("ClearPopup", "OnClickLeave");

        Assert.StartsWith("LevelPage", Screen);
    }
}
