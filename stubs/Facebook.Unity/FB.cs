// Stand-in for the Facebook SDK for Unity (Facebook.Unity): a local account from fb-account.json, no network.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    internal class FacebookAccount
    {
        public string id;
        public string name;
        public string picture;
        public List<FacebookAccount> friends = new List<FacebookAccount>();
    }

    public static class FB
    {
        #region State
        private const string kAccountFile = "fb-account.json";
        private const string kSessionFile = "fb-session.json";

        private static string m_folder;
        private static bool m_initialized;
        private static FacebookAccount m_account;
        private static AccessToken m_token;
        private static int m_postedScore;
        private static int m_requestCount;

        // A new data folder is a new device: the state starts over.
        internal static void Sync()
        {
            string folder = EngineHost.DataFolder ?? string.Empty;
            if (folder == m_folder)
            {
                return;
            }
            m_folder = folder;
            m_initialized = false;
            m_account = null;
            m_token = null;
            m_postedScore = 0;
        }

        internal static AccessToken Token
        {
            get { Sync(); return m_token; }
        }

        private static FacebookAccount Account
        {
            get
            {
                if (m_account == null)
                {
                    string path = Path.Combine(m_folder, kAccountFile);
                    if (m_folder.Length == 0 || !File.Exists(path))
                    {
                        path = Path.Combine(AppContext.BaseDirectory, "Facebook.Unity", kAccountFile);
                    }
                    m_account = File.Exists(path) ? JsonConvert.DeserializeObject<FacebookAccount>(File.ReadAllText(path)) : null;
                    if (m_account == null)
                    {
                        m_account = new FacebookAccount() { id = "100001", name = "Local Player", picture = string.Empty };
                    }
                }
                return m_account;
            }
        }

        private static string SessionPath
        {
            get { return m_folder.Length == 0 ? null : Path.Combine(m_folder, kSessionFile); }
        }
        #endregion

        #region Init and login
        public static bool IsInitialized
        {
            get { Sync(); return m_initialized; }
        }

        public static bool IsLoggedIn
        {
            get { return Token != null; }
        }

        /// <summary>
        /// Init finishes within the call here and calls onInitComplete at once, ignoring
        /// onHideUnity, while the SDK initializes asynchronously.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null)
        {
            Sync();
            m_initialized = true;
            string session = SessionPath;
            if (m_token == null && session != null && File.Exists(session))
            {
                SetToken(JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(session)));
            }
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogInWithPublishPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            LogIn(permissions, callback);
        }

        public static void LogOut()
        {
            Sync();
            m_token = null;
            string session = SessionPath;
            if (session != null && File.Exists(session))
            {
                File.Delete(session);
            }
        }

        /// <summary>
        /// There is no login dialog here. Every asked permission is added to those already held,
        /// and the callback runs at once with success, never a cancel or an error. Read and publish
        /// logins behave alike, unlike the SDK.
        /// </summary>
        private static void LogIn(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            Sync();
            List<string> granted = m_token != null ? new List<string>(m_token.Permissions) : new List<string>();
            if (permissions != null)
            {
                foreach (string permission in permissions)
                {
                    if (!granted.Contains(permission))
                    {
                        granted.Add(permission);
                    }
                }
            }
            SetToken(granted);
            if (SessionPath != null)
            {
                File.WriteAllText(SessionPath, JsonConvert.SerializeObject(granted));
            }

            FacebookResult result = FacebookResult.Of(new Dictionary<string, object>()
            {
                { "user_id", m_token.UserId },
                { "access_token", m_token.TokenString },
                { "granted_permissions", new List<object>(granted.ToArray()) }
            });
            result.AccessToken = m_token;
            if (callback != null)
            {
                callback(result);
            }
        }

        private static void SetToken(List<string> permissions)
        {
            m_token = new AccessToken() { UserId = Account.id, TokenString = "local-token-" + Account.id, Permissions = permissions };
        }
        #endregion

        #region Graph and dialogs
        /// <summary>
        /// Only GET me, GET me/friends, and GET and POST me/scores are answered, from the local
        /// account and the last posted score. Every other Graph call fails, whereas the SDK sends
        /// it to the Graph API.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            FacebookResult result = Graph(query, method, formData);
            if (callback != null)
            {
                callback(result);
            }
        }

        private static FacebookResult Graph(string query, HttpMethod method, IDictionary<string, string> formData)
        {
            if (!IsLoggedIn)
            {
                return FacebookResult.Failed("No active session");
            }
            string path = query.Split('?')[0].Trim('/');
            if (path == "me" && method == HttpMethod.GET)
            {
                return FacebookResult.Of(Profile(Account));
            }
            if (path == "me/friends" && method == HttpMethod.GET)
            {
                List<object> friends = new List<object>();
                foreach (FacebookAccount friend in Account.friends)
                {
                    friends.Add(Profile(friend));
                }
                return FacebookResult.Of(new Dictionary<string, object>()
                {
                    { "data", friends },
                    { "summary", new Dictionary<string, object>() { { "total_count", friends.Count } } }
                });
            }
            if (path == "me/scores" && method == HttpMethod.POST)
            {
                string score;
                if (formData == null || !formData.TryGetValue("score", out score) || !int.TryParse(score, out m_postedScore))
                {
                    return FacebookResult.Failed("Missing score");
                }
                return FacebookResult.Of(new Dictionary<string, object>() { { "success", true } });
            }
            if (path == "me/scores" && method == HttpMethod.GET)
            {
                Dictionary<string, object> entry = new Dictionary<string, object>()
                {
                    { "score", m_postedScore },
                    { "user", new Dictionary<string, object>() { { "id", Account.id }, { "name", Account.name } } }
                };
                return FacebookResult.Of(new Dictionary<string, object>() { { "data", new List<object>() { entry } } });
            }
            return FacebookResult.Failed("Unsupported Graph call: " + method + " " + query);
        }

        private static Dictionary<string, object> Profile(FacebookAccount account)
        {
            Dictionary<string, object> data = new Dictionary<string, object>()
            {
                { "url", account.picture ?? string.Empty },
                { "width", 130 },
                { "height", 130 }
            };
            return new Dictionary<string, object>()
            {
                { "id", account.id },
                { "name", account.name },
                { "picture", new Dictionary<string, object>() { { "data", data } } }
            };
        }

        /// <summary>
        /// No request dialog is shown, unlike the SDK. When logged in, the call always succeeds,
        /// addressing the given ids or else all local friends, and it ignores filters, exclusions,
        /// the maximum, data and title.
        /// </summary>
        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            FacebookResult result;
            if (!IsLoggedIn)
            {
                result = FacebookResult.Failed("No active session");
            }
            else
            {
                List<string> ids = to != null ? new List<string>(to) : Account.friends.ConvertAll(f => f.id);
                m_requestCount++;
                result = FacebookResult.Of(new Dictionary<string, object>()
                {
                    { "request", m_requestCount.ToString() },
                    { "to", new List<object>(ids.ToArray()) }
                });
                result.RequestID = m_requestCount.ToString();
                result.To = ids;
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static class Mobile
        {
            /// <summary>
            /// No invite dialog is shown, unlike the SDK. Both URLs are ignored, and when logged in
            /// the result always reports didComplete.
            /// </summary>
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                FacebookResult result = IsLoggedIn
                    ? FacebookResult.Of(new Dictionary<string, object>() { { "didComplete", true } })
                    : FacebookResult.Failed("No active session");
                if (callback != null)
                {
                    callback(result);
                }
            }
        }
        #endregion
    }
}
