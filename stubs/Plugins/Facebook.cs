// Stand-in for the Facebook Unity SDK (FB, FBResult, namespace Facebook and Facebook.MiniJSON):
// a sign-in service that is never signed in. Init calls back; Login, API, Feed and AppRequest call
// back with an error result; the user id and token stay empty. As with the SDK, the callbacks come
// later, on the next frame (a hidden "UnityFacebookSDKPlugin" object's Update).
using System;
using System.Collections.Generic;
using System.Text.Json;
using Facebook;
using UnityEngine;

/// <summary>The answer of an SDK call.</summary>
public class FBResult
{
    public string Text { get; private set; }
    public string Error { get; private set; }
    internal FBResult(string text, string error = null) { Text = text; Error = error; }
}

public static class FB
{
    const string NotAvailable = "Facebook is not available";

    public static bool IsLoggedIn { get { return false; } }
    public static string UserId { get { return string.Empty; } }
    public static string AccessToken { get { return string.Empty; } }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        if (onInitComplete != null) Later(() => onInitComplete());
    }

    public static void ActivateApp() { }

    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        Fail(callback);
    }

    public static void Logout() { }

    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        Fail(callback);
    }

    public static void AppRequest(string message, string[] to = null, List<object> filters = null, string[] excludeIds = null,
        int? maxRecipients = null, string data = "", string title = "", FacebookDelegate callback = null)
    {
        Fail(callback);
    }

    public static void Feed(string toId = "", string link = "", string linkName = "", string linkCaption = "", string linkDescription = "",
        string picture = "", string mediaSource = "", string actionName = "", string actionLink = "", string reference = "",
        Dictionary<string, string[]> properties = null, FacebookDelegate callback = null)
    {
        Fail(callback);
    }

    static void Fail(FacebookDelegate callback)
    {
        if (callback != null) Later(() => callback(new FBResult(string.Empty, NotAvailable)));
    }

    static readonly List<Action> pending = new List<Action>();
    static Dispatcher dispatcher;

    static void Later(Action callback)
    {
        if (dispatcher == null)
        {
            pending.Clear(); // the scene (with the dispatcher) was reset
            var go = new GameObject("UnityFacebookSDKPlugin");
            UnityEngine.Object.DontDestroyOnLoad(go);
            dispatcher = go.AddComponent<Dispatcher>();
        }
        pending.Add(callback);
    }

    sealed class Dispatcher : MonoBehaviour
    {
        void Update()
        {
            Action[] now = pending.ToArray();
            pending.Clear();
            foreach (Action a in now)
            {
                try { a(); }
                catch (Exception e) { Debug.LogError(e.ToString()); }
            }
        }
    }
}

namespace Facebook
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isGameShown);
    public delegate void FacebookDelegate(FBResult result);
    public enum HttpMethod { GET, POST, DELETE }
}

namespace Facebook.MiniJSON
{
    /// <summary>JSON text to plain Dictionary&lt;string,object&gt; / List&lt;object&gt; trees
    /// (numbers become long or double, as the SDK's parser gives them).</summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            if (json == null) return null;
            try
            {
                using (JsonDocument doc = JsonDocument.Parse(json)) return ToPlain(doc.RootElement);
            }
            catch (JsonException) { return null; }
        }

        static object ToPlain(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var d = new Dictionary<string, object>();
                    foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = ToPlain(p.Value);
                    return d;
                case JsonValueKind.Array:
                    var l = new List<object>();
                    foreach (JsonElement x in e.EnumerateArray()) l.Add(ToPlain(x));
                    return l;
                case JsonValueKind.String: return e.GetString();
                case JsonValueKind.Number: return e.TryGetInt64(out long n) ? (object)n : e.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                default: return null;
            }
        }
    }
}
