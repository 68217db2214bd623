/*
 * Drives the menu scene through typed commands and checks what it shows and saves across restarts.
 * The areas covered are the background setting, the display ball, sign-in state, panel toggling
 * and escape, the pre-game store screen, daily rewards, and player data. Several tests change
 * state, call Restart and then check that the same save folder brings the state back. Service
 * calls are checked through the lines they print, which Run captures.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using SA.CrossPlatform.GameServices;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void StartOpensMenuWithBackgroundDisplayBallAndSilentSignIn()
    {
        // Exactly one background setting is active at start.
        Assert.Single(Setting.instance.settings, s => s.activeSelf);
        GameObject ball = Find("ball_1(Clone)");
        // The menu ball only throws itself and is not a playable ball.
        Assert.NotNull(ball.GetComponent<AutoThrow>());
        Assert.Null(ball.GetComponent<Ball>());
        Assert.Equal(UM_PlayerState.SignedIn, UM_GameService.SignInClient.PlayerInfo.State);
        Assert.StartsWith("Sign out", Text("Label"));
    }

    [Fact]
    public void PanelsOpenToggleBackAndEscapeReturnsToMain()
    {
        GameObject settings = Service.instance.settings.SettingsWindow;
        Run("click MenuController OpenPanel settings");
        Assert.True(settings.activeSelf);
        Assert.Null(Find("PanelMain"));
        Run("click MenuController OpenPanel settings");
        Assert.False(settings.activeSelf);
        Assert.NotNull(Find("PanelMain"));
        foreach (string panel in new[] { "ballstore", "shop", "roulette" })
        {
            // Most panel objects are Panel plus the key with its first letter capitalised, such as
            // shop giving PanelShop. The ball store is spelled out because that rule would give
            // PanelBallstore.
            string name = panel == "ballstore" ? "PanelBallStore" : "Panel" + char.ToUpper(panel[0]) + panel.Substring(1);
            Run("click MenuController OpenPanel " + panel);
            Assert.NotNull(Find(name));
            Run("click MenuController OpenPanel " + panel);
            Assert.Null(Find(name));
            Assert.NotNull(Find("PanelMain"));
        }
        Run("click MenuController OpenPanel shop", "key escape");
        Assert.Null(Find("PanelShop"));
        // An unknown panel key still closes the open panel and returns to main.
        Run("click MenuController OpenPanel roulette", "click MenuController OpenPanel nowhere");
        Assert.Null(Find("PanelRoulette"));
        Assert.NotNull(Find("PanelMain"));

        // A menu that starts on another panel shows it alone, and escape leaves it for main.
        var (scene, build) = Engine.scenes[0];
        // The stored builder is wrapped so that StartUpPanel is set right after the scene is
        // built. This way the Restart below opens the menu on the shop.
        Engine.scenes[0] = (scene, () => { build(); Find("MenuController").GetComponent<MenuController>().StartUpPanel = MenuController.Panels.shop; });
        Restart();
        Assert.NotNull(Find("PanelShop"));
        Assert.Null(Find("PanelMain"));
        Run("key escape");
        Assert.Null(Find("PanelShop"));
        Assert.NotNull(Find("PanelMain"));
    }

    [Fact]
    public void ChosenModeTurnsStoreIntoPreGameScreenThatLoadsIt()
    {
        Run("click MenuController SetSceneToLoad 2");
        Assert.NotNull(Find("StartPlayButton"));
        // The sprite name shows that the store body has switched to its play background.
        Assert.Equal("ballStoreBackPlay", Find("BallStoreBody").GetComponent<UnityEngine.UI.Image>().sprite.name);
        Run("click MenuController StartGame", "wait 0.5");
        Assert.Equal(2, Service.instance.sharedUI.loadedSceneIndex);
        Assert.Equal("LEADERBOARD_ID_TIME", GameController.data.LEADERBOARD_CURRENT);
        Assert.NotNull(Find("TimeUI"));
        Assert.Null(Find("ArcadeUI"));
        Assert.NotNull(Find("StartPanel"));
    }

    [Fact]
    public void SignOutAndInFollowTheButtonAndServicesPrint()
    {
        Run("click MenuController ToggleSign");
        Assert.StartsWith("Sign in", Text("Label"));
        // The sign-out choice is saved, so the Restart below starts without the silent sign-in.
        Assert.Equal(1, PlayerPrefs.GetInt("signed_out"));
        Restart();
        Assert.Equal(UM_PlayerState.SignedOut, UM_GameService.SignInClient.PlayerInfo.State);
        Run("click MenuController ToggleSign");
        Assert.StartsWith("Sign out", Text("Label"));
        Assert.Equal(0, PlayerPrefs.GetInt("signed_out"));
        string output = Run("click MenuController OpenAchievements", "click MenuController OpenLeaderboards", "click MenuController OpenUrl https://example.org",
            "click MenuController RateAppOnStore", "click MenuController NativeShare", "click ShareController ShareAppText");
        Assert.Contains("achievements UI", output);
        Assert.Contains("leaderboard UI: all leaderboards", output);
        Assert.Contains("[URL] https://example.org", output);
        // The rate button opens a store link built from Application.identifier.
        Assert.Contains("[URL] market://details?id=" + Application.identifier, output);
        Assert.Contains("[Share] Highly recommend to play this awesome game!", output);
        Assert.Contains("[Share] Be sure to play", output);
    }

    [Fact]
    public void DailyRewardPromptsOncePerDay()
    {
        Assert.NotNull(Find("DailyRewardMessage"));
        Run("click DailyReward GetReward");
        Assert.NotNull(Find("PanelRoulette"));
        // The date is stored as an invariant-culture string, and this test parses it the same way.
        Assert.Equal(DateTime.Today, Convert.ToDateTime(Data.lastPlayedDate, CultureInfo.InvariantCulture).Date);
        Restart();
        Assert.Null(Find("DailyRewardMessage"));
        // The last claim is moved to yesterday, which makes the prompt return on the next start.
        Data.lastPlayedDate = Convert.ToString(DateTime.Now.AddDays(-1), CultureInfo.InvariantCulture);
        Restart();
        Assert.NotNull(Find("DailyRewardMessage"));

        // Claimed in one device language, read in another.
        CultureInfo culture = CultureInfo.CurrentCulture;
        try
        {
            // The reward is claimed while a culture with a different date format is current. The
            // English restart must still read the saved date as today.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Run("click DailyReward GetReward");
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Restart();
            Assert.Null(Find("DailyRewardMessage"));
        }
        finally
        {
            // The culture is restored even when an assert fails, so later tests run with it.
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void BackgroundIsKeptAndAnimated()
    {
        Run("click Setting SetSetting 1");
        Restart();
        Assert.Equal(1, Setting.instance.current_id);
        Assert.NotNull(Find("Moon"));
        // The star texture offset is sampled before a two-second wait. A changed x offset shows
        // that the texture is scrolling.
        Vector2 stars = Find("Stars").GetComponent<Renderer>().material.mainTextureOffset;
        Run("wait 2");
        Assert.NotEqual(stars.x, Find("Stars").GetComponent<Renderer>().material.mainTextureOffset.x);

        Run("click Setting SetSetting 2", "wait 2");
        Assert.NotEqual(-10f, Find("Yacht").transform.localPosition.x);
        // The bird stays inside this span of x positions while it moves.
        Assert.InRange(Find("Bird").transform.position.x, -37.5f, -1f);

        Run("click Setting SetRandomSetting");
        Restart();
        // A random pick followed by a restart is expected to come back as id 10, both from
        // setting_id and in Setting, with only that background active.
        Assert.Equal(10, Setting.instance.current_id);
        Assert.Equal(10, PlayerPrefs.GetInt("setting_id"));
        Assert.Single(Setting.instance.settings, s => s.activeSelf);

        Run("click Setting SetSetting 0");
        Restart();
        Play(1);
        // Background 0 is chosen before the round, and the camera colour changes on a throw.
        Run("click Service StartPanel_Start", "wait 0.1");
        Color before = Camera.main.backgroundColor;
        Run(Throw);
        Assert.NotEqual(before, Camera.main.backgroundColor);
    }

    [Fact]
    public void PlayerDataSurvivesRestart()
    {
        Data.basketcoins = 40;
        Data.bs_time = 12;
        Data.inverseAim = true;
        Restart();
        Assert.Equal(40, Data.basketcoins);
        Assert.Equal(12, Data.bs_time);
        Assert.True(Data.inverseAim);
        // The coin label is filled from the loaded data after the restart.
        Assert.Equal("40", Text("CurrentCoinsValue"));
    }
}
