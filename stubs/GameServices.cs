// Stand-in for the SA.* game-services plug-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using SA.Foundation.Templates;
using SA.CrossPlatform.GameServices;
using static SA.CrossPlatform.GameServices.SignIn;
using Callback = System.Action<SA.Foundation.Templates.SA_Result>;

namespace SA.Foundation.Templates
{
    public class SA_Error
    {
        public SA_Error(int code, string message) => (Code, Message) = (code, message);
        public int Code { get; }
        public string Message { get; }
        public string FullMessage => Code + ": " + Message;
    }
    public class SA_Result
    {
        public SA_Result() => Error = null;
        public SA_Result(SA_Error error) => Error = error;
        public SA_Error Error { get; internal set; }
        public bool IsSucceeded => Error == null;
        public bool IsFailed => Error != null;
    }
    public class SA_Event
    {
        Action m;
        public void AddListener(Action a) => m += a;
        public void RemoveListener(Action a) => m -= a;
        public void Invoke() => m?.Invoke();
    }
}

namespace SA.CrossPlatform.GameServices
{
    public enum UM_PlayerState
    {
        SignedOut, SignedIn, Authenticated = SignedIn
    }
    public enum UM_LeaderboardTimeSpan
    {
        Daily, Weekly, AllTime
    }
    public enum UM_LeaderboardCollection
    {
        Public, Social
    }
    public class UM_Player
    {
        public string Id, Alias, AvatarUrl;
    }
    public class UM_PlayerInfo
    {
        public UM_PlayerState State;
        public UM_Player Player;
    }
    public class UM_Score
    {
        public int Rank;
        public long Value;
        public UM_Player Player;
        public DateTime Date;
    }
    public class UM_ScoresLoadResult : SA_Result
    {
        public List<UM_Score> Scores = new();
    }
    public interface UM_iSignInClient
    {
        SA_Event OnPlayerUpdated { get; }
        UM_PlayerInfo PlayerInfo { get; }
        void SingIn(Callback callback);
        void SignOut(Callback callback);
    }
    public interface UM_iLeaderboardsClient
    {
        void SubmitScore(string leaderboardId, long score, Callback callback);
        void LoadLeaderboardScores(string leaderboardId, UM_LeaderboardCollection collection, UM_LeaderboardTimeSpan span, int maxResults, Action<UM_ScoresLoadResult> callback);
        void ShowUI(string leaderboardId, Callback callback);
        void ShowUI(Callback callback);
    }
    public interface UM_iAchievementsClient
    {
        void Unlock(string achievementId, Callback callback);
        void Increment(string achievementId, int steps, Callback callback);
        void ShowUI(Callback callback);
    }
    public static class UM_GameService
    {
        public static UM_iSignInClient SignInClient { get; } = new SignIn();
        public static UM_iLeaderboardsClient LeaderboardsClient { get; } = new Boards();
        public static UM_iAchievementsClient AchievementsClient { get; } = new Achievements();
    }
    class SignIn : UM_iSignInClient
    {
        // leaderboards.txt lines: board id alias avatar score ticks
        public static UM_Player SignedInPlayer => UM_GameService.SignInClient.PlayerInfo.Player;
        public static string BoardFile => Path.Combine(Application.persistentDataPath, "leaderboards.txt");
        public static List<string[]> Rows => (File.Exists(BoardFile) ? File.ReadAllLines(BoardFile) : new string[0]).Select(l => l.Split('\t')).Where(r => r.Length == 6).ToList();
        public static void Log(string s) => Debug.Log("[GameServices] " + s);
        public static void IfSignedIn(Callback cb, Action act)
        {
            if (SignedInPlayer != null)
            {
                act();
            }
            cb?.Invoke(new SA_Result(SignedInPlayer == null ? new SA_Error(1, "not signed in") : null));
        }
        public static Texture2D LoadTexture(string path, out SA_Error e)
        {
            e = File.Exists(path) ? null : new SA_Error(2, "no image at " + path);
            return e == null ? new Texture2D(1, 1) { name = Path.GetFileName(path) } : null;
        }
        public SA_Event OnPlayerUpdated { get; } = new();
        public UM_PlayerInfo PlayerInfo { get; } = new();
        /// <summary>
        /// Sign-in here succeeds at once every time, with the player's id, name and avatar path
        /// taken from environment variables or the defaults, unlike the platform services, which
        /// can fail or be cancelled.
        /// </summary>
        public void SingIn(Callback cb) => Set(new UM_Player { Id = Env("PLAYER_ID", "player1"), Alias = Env("PLAYER_NAME", "Player"), AvatarUrl = Env("PLAYER_AVATAR", "") }, cb);
        public void SignOut(Callback cb) => Set(null, cb);
        void Set(UM_Player p, Callback cb)
        {
            PlayerInfo.State = p == null ? UM_PlayerState.SignedOut : UM_PlayerState.SignedIn;
            PlayerInfo.Player = p;
            Log(p == null ? "signed out" : $"signed in {p.Id} ({p.Alias})");
            OnPlayerUpdated.Invoke();
            cb?.Invoke(new SA_Result());
        }
        static string Env(string k, string d) => Environment.GetEnvironmentVariable(k) is { Length: > 0 } v ? v : d;
    }
    class Boards : UM_iLeaderboardsClient
    {
        public void SubmitScore(string id, long score, Callback cb) => IfSignedIn(cb, () =>
        {
            File.AppendAllLines(BoardFile, new[] { string.Join("\t", id, SignedInPlayer.Id, SignedInPlayer.Alias, SignedInPlayer.AvatarUrl, score, DateTime.Now.Ticks) });
            Log($"score {score} submitted to {id}");
        });
        public void LoadLeaderboardScores(string id, UM_LeaderboardCollection c, UM_LeaderboardTimeSpan span, int max, Action<UM_ScoresLoadResult> cb)
        {
            var res = new UM_ScoresLoadResult();
            var from = span == UM_LeaderboardTimeSpan.AllTime ? 0 : DateTime.Now.AddDays(span == UM_LeaderboardTimeSpan.Daily ? -1 : -7).Ticks;
            // The Social collection keeps only the signed-in player's own rows, as this stub has
            // no friends list.
            IfSignedIn(x => res.Error = x.Error, () => res.Scores = Rows
                .Where(r => r[0] == id && (c == UM_LeaderboardCollection.Public || r[1] == SignedInPlayer.Id) && long.Parse(r[5]) >= from)
                .OrderByDescending(r => long.Parse(r[4])).DistinctBy(r => r[1]).Take(max)
                .Select((r, i) => new UM_Score { Rank = i + 1, Value = long.Parse(r[4]), Date = new DateTime(long.Parse(r[5])), Player = new UM_Player { Id = r[1], Alias = r[2], AvatarUrl = r[3] } })
                .ToList());
            cb?.Invoke(res);
        }
        /// <summary>
        /// Only logs; no leaderboard screen opens, unlike the platform services.
        /// </summary>
        public void ShowUI(string id, Callback cb) => IfSignedIn(cb, () => Log("leaderboard UI: " + (id ?? "all leaderboards")));
        public void ShowUI(Callback cb) => ShowUI(null, cb);
    }
    class Achievements : UM_iAchievementsClient
    {
        HashSet<string> done = new();
        Dictionary<string, int> steps = new();
        /// <summary>
        /// Unlocks and step counts live only in memory here and are gone on the next run, unlike
        /// the platform services, which keep them for the player.
        /// </summary>
        public void Unlock(string id, Callback cb) => IfSignedIn(cb, () => Log($"achievement {id} unlocked" + (done.Add(id) ? "" : " (already)")));
        public void Increment(string id, int n, Callback cb) => IfSignedIn(cb, () => Log($"achievement {id} incremented to {steps[id] = steps.GetValueOrDefault(id) + n}"));
        public void ShowUI(Callback cb) => IfSignedIn(cb, () => Log($"achievements UI: unlocked {string.Join(", ", done)}; steps {string.Join(", ", steps)}"));
    }
}

namespace SA.CrossPlatform.Social
{
    public class UM_ShareDialogBuilder
    {
        public string Text, Url;
        public List<Texture2D> Images = new();
        public void SetText(string text) => Text = text;
        public void SetUrl(string url) => Url = url;
        public void AddImage(Texture2D image) => Images.Add(image);
    }
    public interface UM_iNativeSharingClient
    {
        void SystemSharingDialog(UM_ShareDialogBuilder builder, Callback callback);
    }
    public static class UM_SocialService
    {
        public static UM_iNativeSharingClient SharingClient { get; } = new Sharing();
    }
    class Sharing : UM_iNativeSharingClient
    {
        public void SystemSharingDialog(UM_ShareDialogBuilder b, Callback cb)
        {
            Debug.Log($"[Share] {b.Text} {b.Url}".TrimEnd() + (b.Images.Any() ? " [image]" : ""));
            cb?.Invoke(new SA_Result());
        }
    }
}

namespace SA.Android.GMS.Common.Images
{
    public class AN_ImageLoadResult : SA_Result
    {
        public Texture2D Image;
    }
    public class AN_ImageManager
    {
        /// <summary>
        /// The url is read as a local file path, and a file that exists gives a blank 1×1 texture,
        /// not the image it holds.
        /// </summary>
        public void LoadImage(string url, Action<AN_ImageLoadResult> callback) =>
            callback?.Invoke(new AN_ImageLoadResult { Image = LoadTexture(url, out var e), Error = e });
    }
}

namespace SA.iOS.GameKit
{
    public enum GKPhotoSize
    {
        Small, Normal
    }
    public class ISN_GKImageLoadResult : SA_Result
    {
        public Texture2D Image;
    }
    public class ISN_GKPlayer
    {
        public ISN_GKPlayer(string playerId) => PlayerID = playerId;
        public string PlayerID;
        public void LoadPhoto(GKPhotoSize size, Action<ISN_GKImageLoadResult> callback) =>
            callback?.Invoke(new ISN_GKImageLoadResult { Image = LoadTexture(Rows.LastOrDefault(r => r[1] == PlayerID)?[3], out var e), Error = e });
    }
}
