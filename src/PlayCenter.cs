/*
 * Wraps the cross-platform game-services plug-in for sign-in, score submission, achievements and
 * leaderboard display, logging only failed results. Start signs in silently unless a PlayerPrefs
 * flag says the player signed out, and the sign-in and sign-out callbacks keep that flag current.
 * LoadLBData reads the time span and collection chosen in SharedUIController and asks for one page
 * of scores sized to its table. It then converts them to Score objects and hands them back to the
 * same controller.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SA.CrossPlatform.GameServices;
using SA.Foundation.Templates;
using SA.iOS.GameKit;

/// <summary>
/// Sign-in, leaderboards and achievements through the game-services plug-in.
/// </summary>
public class PlayCenter : MonoBehaviour
{
    void Start()
    {
        // Silent sign-in, unless the player signed out last time.
        if (PlayerPrefs.GetInt("signed_out", 0) == 0)
        {
            SignIn();
        }
    }

    /// <summary>
    /// Successful results leave no log line.
    /// </summary>
    void Log(string action, SA_Result result)
    {
        if (result.IsFailed)
        {
            Debug.Log("[PlayCenter] " + action + " failed: " + result.Error.FullMessage);
        }
    }

    public void SignIn()
    {
        UM_GameService.SignInClient.SingIn((result) => {
            if (result.IsSucceeded)
            {
                // Only a successful sign-in clears the flag; a failure keeps the previous value.
                PlayerPrefs.SetInt("signed_out", 0);
            }
            Log("SignIn", result);
        });
    }
    public void SignOut()
    {
        UM_GameService.SignInClient.SignOut((result) => {
            // The flag is set even when sign-out fails, so the next start skips silent sign-in.
            PlayerPrefs.SetInt("signed_out", 1);
            Log("SignOut", result);
        });
    }
    public void SubmitScore(string leaderboardId, int score)
    {
        UM_GameService.LeaderboardsClient.SubmitScore(leaderboardId, score, (result) => Log("SubmitScore " + leaderboardId + " " + score, result));
    }
    public void UnlockAchievement(string id)
    {
        UM_GameService.AchievementsClient.Unlock(id, (result) => Log("Unlock " + id, result));
    }
    public void IncrementAchievement(string id)
    {
        UM_GameService.AchievementsClient.Increment(id, 1, (result) => Log("Increment " + id, result));
    }
    public void OpenLeaderboard(string leaderboardId)
    {
        UM_GameService.LeaderboardsClient.ShowUI(leaderboardId, (result) => Log("OpenLeaderboard", result));
    }
    public void OpenLeaderboards()
    {
        UM_GameService.LeaderboardsClient.ShowUI((result) => Log("OpenLeaderboards", result));
    }
    public void OpenAchievements()
    {
        UM_GameService.AchievementsClient.ShowUI((result) => Log("OpenAchievements", result));
    }

    /// <summary>
    /// Fills the results table with as many scores as it has rows, for the chosen time span and
    /// collection.
    /// </summary>
    public void LoadLBData(string leaderboardId)
    {
        SharedUIController ui = Service.instance.sharedUI;
        // When signed out, the method shows the sign-in view and sends no request.
        if (UM_GameService.SignInClient.PlayerInfo.State != UM_PlayerState.SignedIn)
        {
            ui.ShowSignInView();
            return;
        }
        ui.StartLoadLB();

        string span = ui.GetCurrentTimeSpan();
        // "day" maps to daily, "week" to weekly, and anything else to all-time.
        UM_LeaderboardTimeSpan timeSpan = span == "day" ? UM_LeaderboardTimeSpan.Daily : span == "week" ? UM_LeaderboardTimeSpan.Weekly : UM_LeaderboardTimeSpan.AllTime;
        // "friends" picks the social collection; anything else picks the public one.
        UM_LeaderboardCollection collection = ui.GetCurrentCollection() == "friends" ? UM_LeaderboardCollection.Social : UM_LeaderboardCollection.Public;

        // Asks for as many scores as the table has rows.
        UM_GameService.LeaderboardsClient.LoadLeaderboardScores(leaderboardId, collection, timeSpan, ui.LBRows.Count, (result) => {
            Log("LoadLBData " + leaderboardId + " " + span, result);
            // On failure only the log line is written, and the table is not updated.
            if (!result.IsSucceeded)
            {
                return;
            }
            List<Score> scores = result.Scores.Select(s => new Score { rank = s.Rank, nickname = s.Player.Alias, score = s.Value, img_url = s.Player.AvatarUrl, player_id = s.Player.Id }).ToList();
            // On iPhone the table also gets a GameKit player for each score, built from its player
            // id.
            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                ui.UpdateLB_ios(scores, scores.Select(s => new ISN_GKPlayer(s.player_id)).ToList());
            }
            else
            {
                ui.UpdateLB(scores);
            }
        });
    }
}
