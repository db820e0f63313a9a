// Stand-in for the game's leaderboard server: players, friends and best scores per arena, in memory, on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace LeaderboardServer
{
    public static class LeaderboardServerHost
    {
        private class PlayerRecord
        {
            public string Name = string.Empty;
            public List<string> Friends = new List<string>();
            public Dictionary<string, int> Best = new Dictionary<string, int>();
        }

        // A 1x1 blank PNG, served for every /picture/{id}.
        private static readonly byte[] kPicture = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGP4DwQACfsD/fteaysAAAAASUVORK5CYII=");

        private static readonly object m_lock = new object();
        private static HttpListener m_listener;
        private static Thread m_thread;
        private static Dictionary<string, PlayerRecord> m_players;

        #region Start and stop
        /// <summary>Starts the server (port 0 picks a free one) and returns its base URL, e.g. http://127.0.0.1:5123</summary>
        public static string Start(int port)
        {
            Stop();
            if (port == 0)
            {
                TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            string baseUrl = "http://127.0.0.1:" + port;
            m_players = new Dictionary<string, PlayerRecord>();
            Seed(Path.Combine(AppContext.BaseDirectory, "LeaderboardServer", "leaderboard.json"));
            m_listener = new HttpListener();
            m_listener.Prefixes.Add(baseUrl + "/");
            m_listener.Start();
            HttpListener listener = m_listener;
            m_thread = new Thread(() => Serve(listener));
            m_thread.IsBackground = true;
            m_thread.Start();
            return baseUrl;
        }

        public static void Stop()
        {
            if (m_listener == null)
            {
                return;
            }
            m_listener.Close();
            m_thread.Join(2000);
            m_listener = null;
            m_thread = null;
        }

        /// <summary>Players already on the server (other devices' scores): {fbid: {Name, Best: {arena: score}}}.</summary>
        private static void Seed(string path)
        {
            if (File.Exists(path))
            {
                m_players = JsonConvert.DeserializeObject<Dictionary<string, PlayerRecord>>(File.ReadAllText(path));
            }
        }

        private static void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context);
                }
                catch (Exception e)
                {
                    try
                    {
                        Reply(context, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        #endregion

        #region Requests
        private static void Answer(HttpListenerContext context)
        {
            string method = context.Request.HttpMethod;
            string[] parts = context.Request.Url.AbsolutePath.Trim('/').Split('/');
            string route = parts[0] + (parts.Length > 1 ? "/" + parts[1] : string.Empty);

            if (method == "GET" && parts.Length == 2 && parts[0] == "picture")
            {
                Reply(context, 200, "image/png", kPicture);
                return;
            }
            if (method == "GET" && parts.Length == 3 && parts[0] == "arena")
            {
                ReplyJson(context, 200, Board(parts[1], Uri.UnescapeDataString(parts[2])));
                return;
            }
            if (method == "POST")
            {
                Dictionary<string, string> form = ReadForm(context.Request);
                string fbid = Field(form, "fbid");
                lock (m_lock)
                {
                    if (route == "player/new" && fbid.Length > 0)
                    {
                        Player(fbid).Name = Field(form, "name");
                        ReplyJson(context, 200, new { status = "ok", fbid = fbid });
                        return;
                    }
                    if (route == "player/setfriends" && fbid.Length > 0)
                    {
                        Player(fbid).Friends = new List<string>(Field(form, "fbfriendsids").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                        ReplyJson(context, 200, new { status = "ok", friends = Player(fbid).Friends.Count });
                        return;
                    }
                    int score;
                    if (route == "arena/send" && fbid.Length > 0 && int.TryParse(Field(form, "score"), out score))
                    {
                        Dictionary<string, int> best = Player(fbid).Best;
                        string arena = Field(form, "arenaid");
                        int old;
                        if (!best.TryGetValue(arena, out old) || score > old)
                        {
                            best[arena] = score;
                        }
                        ReplyJson(context, 200, new { status = "ok", highscore = best[arena] });
                        return;
                    }
                }
            }
            ReplyJson(context, 404, new { status = "error", message = "unknown request" });
        }

        private static List<object> Board(string arena, string fbid)
        {
            List<object> rows = new List<object>();
            lock (m_lock)
            {
                List<string> ids = new List<string>() { fbid };
                PlayerRecord me;
                if (m_players.TryGetValue(fbid, out me))
                {
                    ids.AddRange(me.Friends);
                }
                foreach (string id in ids)
                {
                    PlayerRecord player;
                    int best;
                    if (m_players.TryGetValue(id, out player) && player.Best.TryGetValue(arena, out best))
                    {
                        rows.Add(new { name = player.Name, highscore = best, facebookid = id });
                    }
                }
            }
            return rows;
        }

        private static PlayerRecord Player(string fbid)
        {
            PlayerRecord player;
            if (!m_players.TryGetValue(fbid, out player))
            {
                player = new PlayerRecord();
                m_players[fbid] = player;
            }
            return player;
        }
        #endregion

        #region Forms and replies
        private static string Field(Dictionary<string, string> form, string key)
        {
            string value;
            return form.TryGetValue(key, out value) ? value : string.Empty;
        }

        private static Dictionary<string, string> ReadForm(HttpListenerRequest request)
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            string body;
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }
            string type = request.ContentType ?? string.Empty;
            int boundaryAt = type.IndexOf("boundary=", StringComparison.Ordinal);
            if (type.StartsWith("multipart/form-data", StringComparison.Ordinal) && boundaryAt >= 0)
            {
                string boundary = "--" + type.Substring(boundaryAt + 9).Trim('"');
                foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.RemoveEmptyEntries))
                {
                    int nameAt = part.IndexOf("name=", StringComparison.Ordinal);
                    int valueAt = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    if (nameAt >= 0 && valueAt > nameAt)
                    {
                        nameAt += 5;
                        string name = part.Substring(nameAt, part.IndexOfAny(new[] { ';', '\r' }, nameAt) - nameAt).Trim('"');
                        string value = part.Substring(valueAt + 4);
                        form[name] = value.EndsWith("\r\n", StringComparison.Ordinal) ? value.Substring(0, value.Length - 2) : value;
                    }
                }
                return form;
            }
            foreach (string pair in body.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string key = eq < 0 ? pair : pair.Substring(0, eq);
                string value = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                form[WebUtility.UrlDecode(key)] = WebUtility.UrlDecode(value);
            }
            return form;
        }

        private static void ReplyJson(HttpListenerContext context, int status, object value)
        {
            Reply(context, status, "application/json", Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)));
        }

        private static void Reply(HttpListenerContext context, int status, string contentType, byte[] body)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
        #endregion
    }
}
