// Stand-in for the Unity engine's web access (UnityEngine.WWW, WWWForm): real HTTP on a background task, file:// read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly StringBuilder m_fields = new StringBuilder();

        public void AddField(string fieldName, string value)
        {
            if (m_fields.Length > 0)
            {
                m_fields.Append('&');
            }
            m_fields.Append(Uri.EscapeDataString(fieldName)).Append('=').Append(Uri.EscapeDataString(value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        /// <summary>The fields, URL-encoded as application/x-www-form-urlencoded.</summary>
        public byte[] data
        {
            get { return Encoding.UTF8.GetBytes(m_fields.ToString()); }
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient s_client = new HttpClient(new HttpClientHandler { UseProxy = false });

        private volatile bool m_isDone;
        private byte[] m_bytes = new byte[0];
        private string m_error;
        private Task m_request;

        public WWW(string url) : this(url, (WWWForm)null)
        {
        }

        /// <summary>GET, or POST of the form when one is given; EngineHost.UrlMap prefixes are replaced first.</summary>
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            string target = MapUrl(url);
            if (target.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                try
                {
                    m_bytes = File.ReadAllBytes(new Uri(target).LocalPath);
                }
                catch (Exception e)
                {
                    m_error = e.Message;
                }
                m_isDone = true;
                return;
            }
            byte[] body = form != null ? form.data : null;
            m_request = Task.Run(() => Request(target, body));
        }

        private static string MapUrl(string url)
        {
            if (EngineHost.UrlMap != null)
            {
                foreach (KeyValuePair<string, string> pair in EngineHost.UrlMap)
                {
                    if (url.StartsWith(pair.Key, StringComparison.Ordinal))
                    {
                        return pair.Value + url.Substring(pair.Key.Length);
                    }
                }
            }
            return url;
        }

        private async Task Request(string target, byte[] body)
        {
            try
            {
                HttpResponseMessage response;
                if (body == null)
                {
                    response = await s_client.GetAsync(target);
                }
                else
                {
                    ByteArrayContent content = new ByteArrayContent(body);
                    content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    response = await s_client.PostAsync(target, content);
                }
                m_bytes = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode)
                {
                    m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                m_error = e.Message;
            }
            m_isDone = true;
        }

        #region Results
        public string url { get; private set; }
        public bool isDone { get { return m_isDone; } }
        public string error { get { return m_isDone ? m_error : null; } }
        public byte[] bytes { get { return m_isDone ? m_bytes : new byte[0]; } }
        public string text { get { return m_isDone ? Encoding.UTF8.GetString(m_bytes) : ""; } }

        /// <summary>A new texture from the downloaded PNG (a blank 2x2 one when it is not readable).</summary>
        public Texture2D texture
        {
            get
            {
                Texture2D tex = new Texture2D(2, 2);
                tex.LoadImage(bytes);
                return tex;
            }
        }

        /// <summary>A coroutine waiting on the request resumes in the frame after it ends, as frames here run faster than the network.</summary>
        public override bool keepWaiting
        {
            get
            {
                if (m_request != null)
                {
                    // Unlike Unity, which never blocks here, reading keepWaiting blocks the
                    // calling thread for up to ten seconds while the request runs.
                    m_request.Wait(10000);
                }
                return !m_isDone;
            }
        }

        /// <summary>
        /// Empty in this stub: unlike Unity's Dispose, which aborts the download, a running request
        /// goes on to its end.
        /// </summary>
        public void Dispose()
        {
        }
        #endregion
    }
}
