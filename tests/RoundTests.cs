/*
 * Plays single-player rounds in scenes 1 and 3 through typed commands. The tests follow a round
 * from start panel and pause, through scoring and the continue offer, to results, the timed reward
 * count-up, restart and return to the menu. The last test seeds two leaderboard entries under
 * different player ids and checks the table rows, sign-in prompt and filters. Row turns a shared
 * leaderboard row into one string so each row can be checked with a single assert.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RoundTests : GameTest
{
    [Fact]
    public void RoundAimsScoresOffersContinueThenShowsResults()
    {
        Play(1);
        Assert.NotNull(Find("StartPanel"));
        // Escape on the start panel leaves the game in StartUp.
        Run("key escape");
        Assert.Equal(GameController.State.StartUp, GameController.data.gameState);
        // SkipStartPanel is set here, and the restart below depends on it.
        Run("toggle SkipStartPanel", "click Service StartPanel_Start", "key escape");
        // In play, escape opens settings and stops time. A second escape brings time back at 1.5
        // and the state back to InGame.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(Service.instance.settings.SettingsWindow.activeSelf);
        Run("key escape");
        Assert.Equal(1.5f, Time.timeScale);
        Assert.Equal(GameController.State.InGame, GameController.data.gameState);

        string output = Run(Throw);
        Assert.Contains("Throw, aimed with 14 dots", output);
        Assert.Contains("ACHIEVEMENT_ID_NEWBIE_NEAR_BASKET incremented", output);
        // A rim touch before the goal scores 5 and a clean goal scores 10, giving 15.
        output = Run("hit Rim", "hit Goal", Throw, "hit Goal");
        Assert.Contains("Goal +5, score 5", output);
        Assert.Contains("Goal +10, score 15", output);
        Assert.Contains("ACHIEVEMENT_ID_EXACTLY unlocked", output);

        Run(Throw, "hit Floor", "hit Floor");
        // The first miss offers a continue instead of ending the round.
        Assert.NotNull(Find("ContinueDialog"));
        Assert.Null(Find("CompletePanel"));
        output = Run("click Service ContinueDialogAnswer yes");
        Assert.Contains("[Ads] showing rewardedVideo", output);
        Assert.Null(Find("ContinueDialog"));
        Assert.True(GameController.data.isPlaying);

        // After the continue has been used, the next miss goes straight to the results with a
        // reward of 2 for 15 points, and sets a new best.
        output = Run(Throw, "hit Floor", "hit Floor");
        Assert.Equal("15", Text("ResultScoreValue"));
        Assert.Equal("2", Text("ResultRewardValue"));
        Assert.NotNull(Find("NewBestScore"));
        Assert.Equal(15, Data.bs_arcade);
        Assert.Contains("score 15 submitted to LEADERBOARD_ID_ARCADE", output);
        Run("key escape");
        Assert.Equal(GameController.State.Complete, GameController.data.gameState);

        // Attempt counts up on restart, and the start panel is skipped because of the earlier
        // toggle.
        Run("click GameController Restart", "wait 0.5");
        Assert.Equal(2, Data.attempt);
        Assert.Null(Find("StartPanel"));
        Assert.True(GameController.data.isPlaying);
        Run("click GameController LoadMenu", "wait 0.5");
        Assert.NotNull(Find("MenuController"));
        // Going back to the menu does not create a second Service or SharedCanvas root.
        Assert.Single(Engine.roots, r => r.name == "Service");
        Assert.Single(Engine.roots, r => r.name == "SharedCanvas");
    }

    [Fact]
    public void RewardCountsUpAndIsSavedOnlyAtTheEnd()
    {
        Play(3);
        // One goal and a declined continue end the round with a reward of 1 and a best distance of
        // 10.
        Run("click Service StartPanel_Start", Throw, "hit Goal", Throw, "hit Floor", "hit Floor", "click Service ContinueDialogAnswer no");
        Assert.Equal("1", Text("ResultRewardValue"));
        Assert.Equal(10, Data.bs_distance);
        // One second after the claim, the button is disabled but no coin has been added in memory
        // or in storage.
        Run("click Service CompletePanel_GetReward", "wait 1");
        Assert.False(Find("GetRewardButton").GetComponent<Button>().interactable);
        Assert.Equal(0, Data.basketcoins);
        Assert.Equal(0, JsonUtility.FromJson<DataFile>(PlayerPrefs.GetString("data")).basketcoins);
        // The coin arrives only when the count-up ends, at which point memory, storage and the
        // label all show 1.
        Run("wait 3");
        Assert.Equal(1, Data.basketcoins);
        Assert.Equal(1, JsonUtility.FromJson<DataFile>(PlayerPrefs.GetString("data")).basketcoins);
        Assert.Equal("1", Text("CurrentCoinsValue"));
        Assert.NotNull(Find("leaders"));
        Assert.Null(Find("info"));
        Run("click Service OpenTab info");
        Assert.NotNull(Find("info"));
    }

    /// <summary>
    /// Joins rank, name and score with spaces, then adds markers for the yellow own-row name and a
    /// visible avatar. An empty row comes out as two spaces.
    /// </summary>
    static string Row(int i)
    {
        LBRow row = Service.instance.sharedUI.LBRows[i];
        return row.rank.text + " " + row.name.text + " " + row.score.text + (row.name.color == Color.yellow ? " yellow" : "") + (row.avatar.gameObject.activeSelf ? " avatar" : "");
    }

    [Fact]
    public void LeaderboardAsksForSignInThenShowsRanksOwnRowAndFilters()
    {
        // Two sign-ins seed the board. The first uses another player id and scores 50. The second
        // uses the default id with an avatar file and scores 20. The player is signed out again
        // before the round.
        Environment.SetEnvironmentVariable("PLAYER_ID", "rival");
        Run("click MenuController ToggleSign", "click MenuController ToggleSign");
        Service.instance.playCenter.SubmitScore("LEADERBOARD_ID_ARCADE", 50);
        Environment.SetEnvironmentVariable("PLAYER_ID", null);
        string avatar = Path.Combine(Application.persistentDataPath, "me.png");
        File.WriteAllText(avatar, "");
        Environment.SetEnvironmentVariable("PLAYER_AVATAR", avatar);
        Run("click MenuController ToggleSign", "click MenuController ToggleSign");
        Service.instance.playCenter.SubmitScore("LEADERBOARD_ID_ARCADE", 20);
        Run("click MenuController ToggleSign");
        Environment.SetEnvironmentVariable("PLAYER_AVATAR", null);

        Play(1);
        Run("click Service ReloadLbTable");
        // While signed out, the table shows the sign-in view and no rows.
        Assert.NotNull(Find("SignInView"));
        Assert.Null(Find("LBRows"));
        Run("click Service SignInFromLBTable");
        Assert.Equal(0, PlayerPrefs.GetInt("signed_out"));
        Assert.Null(Find("SignInView"));
        Assert.Equal("1 Player 50", Row(0));
        // The own row is second and is marked yellow with its avatar. The rows after it, up to
        // index 9, are blank.
        Assert.Equal("2 Player 20 yellow avatar", Row(1));
        Assert.Equal("  ", Row(2));
        Assert.Equal("  ", Row(9));

        // The friends filter leaves only the own row.
        Run("toggle Friends");
        Assert.Equal("1 Player 20 yellow avatar", Row(0));
        Assert.Equal("  ", Row(1));
        Run("toggle World", "toggle Day");
        Assert.Equal("1 Player 50", Row(0));
        // After the platform switches to iPhone and the table reloads, the own row is still found
        // in second place.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Run("click Service ReloadLbTable");
        Assert.Equal("2 Player 20 yellow avatar", Row(1));
        Assert.Contains("leaderboard UI: LEADERBOARD_ID_ARCADE", Run("click Service OpenFullTable"));
    }
}
