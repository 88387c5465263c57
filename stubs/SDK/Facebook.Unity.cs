// Stand-in for the Facebook SDK (Facebook.Unity): a sign-in that is never signed in; login and Graph calls answer with an error.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public enum HttpMethod
    {
        GET,
    }

    public interface ILoginResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }

    public interface IGraphResult
    {
        IDictionary<string, object> ResultDictionary { get; }
    }

    internal class FacebookResult : ILoginResult, IGraphResult
    {
        public FacebookResult(string error)
        {
            Error = error;
            RawResult = string.Empty;
            ResultDictionary = new Dictionary<string, object>();
        }

        public string Error { get; private set; }
        public bool Cancelled { get; private set; }
        public string RawResult { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }

        public static FacebookResult NotSignedIn(bool cancelled)
        {
            FacebookResult result = new FacebookResult(FB.IsInitialized ? "Not signed in to Facebook" : "FB.Init has not been called");
            result.Cancelled = cancelled;
            return result;
        }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        // No Facebook account exists here, so no session is ever live.
        public static bool IsLoggedIn
        {
            get { return false; }
        }

        // There is no SDK to start: Init completes at once. The hide-Unity callback is only for overlays, which never show.
        public static void Init(Action onInitComplete, Action<bool> onHideUnity)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        // The login dialog cannot show, so it ends as a cancelled login with an error.
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<ILoginResult> callback)
        {
            if (callback != null)
                callback(FacebookResult.NotSignedIn(true));
        }

        // Graph calls need a session: they answer with an error and an empty result dictionary.
        public static void API(string query, HttpMethod method, Action<IGraphResult> callback, IDictionary<string, string> formData)
        {
            if (callback != null)
                callback(FacebookResult.NotSignedIn(false));
        }
    }
}
