// Stand-in for the Facebook SDK for Unity (sign-in). Init calls back at once; login succeeds as a stand-in player
// whose id, token and friends come from settings; app requests, invites, shares and profile pictures answer as the
// service would for that player and reach nothing outside the machine.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string RawResult { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IAppRequestResult : IResult { IEnumerable<string> To { get; } }
    public interface IAppInviteResult : IResult { }
    public interface IShareResult : IResult { }

    class Result : ILoginResult, IAppRequestResult, IAppInviteResult, IShareResult
    {
        public string RawResult { get; set; } = "";
        public IEnumerable<string> To { get; set; }
    }

    public class AccessToken
    {
        public AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }
        public string TokenString { get; }
        public string UserId { get; }
    }

    public static class FB
    {
        /// <summary>Environment settings of the stand-in player: id, token, and friends' ids (comma-separated).</summary>
        public const string UserIdSetting = "FACEBOOK_STANDIN_USER_ID";
        public const string TokenSetting = "FACEBOOK_STANDIN_TOKEN";
        public const string FriendsSetting = "FACEBOOK_STANDIN_FRIENDS";
        /// <summary>The friends who play the game (comma-separated ids): what the "app_users" filter keeps.</summary>
        public const string AppUsersSetting = "FACEBOOK_STANDIN_APP_USERS";

        /// <summary>A blank 1x1 PNG: every profile picture the stand-in knows.</summary>
        static readonly byte[] BlankPicture = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

        /// <summary>What the stand-in was asked to show, for the host to read.</summary>
        public static readonly List<string> Requests = new List<string>();

        static string Setting(string name, string fallback)
        {
            var value = Environment.GetEnvironmentVariable(name);
            return string.IsNullOrEmpty(value) ? fallback : value;
        }

        internal static string StandInUserId { get { return Setting(UserIdSetting, "100001"); } }
        internal static string StandInToken { get { return Setting(TokenSetting, "fb-standin-token"); } }
        internal static string[] StandInFriends { get { return Ids(Setting(FriendsSetting, "100002,100003,100004")); } }
        internal static string[] StandInAppUsers { get { return Ids(Setting(AppUsersSetting, "100002,100004")); } }

        static string[] Ids(string list) { return list.Split(',').Select(s => s.Trim()).Where(s => s.Length > 0).ToArray(); }

        /// <summary>The Graph API's profile pictures (graph.facebook.com/{id}/picture), answered here for the web
        /// transfer: a blank picture for the player and their friends, 404 for anyone else. False for other addresses.</summary>
        internal static bool AnswerGraph(string url, out long status, out byte[] body)
        {
            status = 0;
            body = new byte[0];
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri) || uri.Host != "graph.facebook.com") return false;
            var id = uri.AbsolutePath.Trim('/').Split('/')[0];
            var known = id == StandInUserId || StandInFriends.Contains(id);
            status = known ? 200 : 404;
            if (known) body = BlankPicture;
            return true;
        }

        static string SessionFile { get { return Path.Combine(Application.persistentDataPath, "FacebookSession.txt"); } }

        public static bool IsInitialized { get; private set; }

        /// <summary>A new start of the program: the SDK is not initialised yet.</summary>
        internal static void Reset()
        {
            IsInitialized = false;
            AccessToken.CurrentAccessToken = null;
            Requests.Clear();
        }
        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            // The SDK restores the session of an earlier start.
            AccessToken.CurrentAccessToken = File.Exists(SessionFile) ? NewToken() : null;
            onInitComplete?.Invoke();
        }

        static AccessToken NewToken()
        {
            return new AccessToken(StandInToken, StandInUserId);
        }

        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            AccessToken.CurrentAccessToken = NewToken();
            File.WriteAllText(SessionFile, StandInUserId);
            Debug.Log("Facebook: logged in as " + StandInUserId);
            callback?.Invoke(new Result { RawResult = "{\"user_id\":\"" + StandInUserId + "\"}" });
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
            if (File.Exists(SessionFile)) File.Delete(SessionFile);
        }

        /// <summary>The friend picker of the stand-in chooses every friend that the filters and exclusions allow.</summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            var friends = filters != null && filters.Contains("app_users") ? StandInFriends.Intersect(StandInAppUsers) : StandInFriends;
            var recipients = (to ?? friends).Except(excludeIds ?? new string[0]).ToList();
            if (maxRecipients.HasValue) recipients = recipients.Take(maxRecipients.Value).ToList();
            Requests.Add("AppRequest: " + message + " to " + string.Join(",", recipients) + " data " + data);
            Debug.Log(Requests.Last());
            var id = "request-" + Requests.Count;
            callback?.Invoke(new Result
            {
                To = recipients.Count == 0 ? null : recipients, // a picker with no one to choose is cancelled: no "to"
                RawResult = "{\"request\":\"" + id + "\",\"to\":\"" + string.Join(",", recipients) + "\"}"
            });
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Requests.Add("ShareLink: " + contentTitle + " - " + contentDescription);
            Debug.Log(Requests.Last());
            var id = StandInUserId + "_" + Requests.Count;
            callback?.Invoke(new Result { RawResult = "{\"postId\":\"" + id + "\"}" });
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                Requests.Add("AppInvite: " + appLinkUrl);
                Debug.Log(Requests.Last());
                callback?.Invoke(new Result { RawResult = "{\"didComplete\":true}" });
            }
        }
    }
}
