// Stand-in for the Facebook SDK for Unity (Facebook.Unity): result types, delegates and helpers.
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
        string RequestID { get; }
        IEnumerable<string> To { get; }
    }

    public interface IAppInviteResult : IResult
    {
    }

    /// <summary>
    /// Cancelled is never set by this stub, unlike the SDK, where closing a login or dialog reports
    /// it.
    /// </summary>
    internal class FacebookResult : ILoginResult, IGraphResult, IAppRequestResult, IAppInviteResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public AccessToken AccessToken { get; set; }
        public string RequestID { get; set; }
        public IEnumerable<string> To { get; set; }

        public static FacebookResult Of(Dictionary<string, object> dict)
        {
            FacebookResult result = new FacebookResult();
            result.ResultDictionary = dict;
            result.RawResult = Newtonsoft.Json.JsonConvert.SerializeObject(dict);
            return result;
        }

        public static FacebookResult Failed(string error)
        {
            FacebookResult result = Of(new Dictionary<string, object>() { { "error", error } });
            result.Error = error;
            return result;
        }
    }

    /// <summary>
    /// Unlike the SDK's token, this one has no expiry. CurrentAccessToken is read live from FB, so
    /// it turns null at logout and resets when the data folder changes.
    /// </summary>
    public class AccessToken
    {
        public static AccessToken CurrentAccessToken
        {
            get { return FB.Token; }
        }

        public string UserId { get; internal set; }
        public string TokenString { get; internal set; }
        public IEnumerable<string> Permissions { get; internal set; }
    }

    public static class Utilities
    {
        public static bool TryGetValue<T>(IDictionary<string, object> dictionary, string key, out T value)
        {
            object found;
            if (dictionary != null && dictionary.TryGetValue(key, out found) && found is T)
            {
                value = (T)found;
                return true;
            }
            value = default(T);
            return false;
        }
    }
}
