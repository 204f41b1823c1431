// Stand-in for the Prime31 Twitter plug-in (TwitterCombo, TwitterAndroid, TwitterManager). The
// sign-in and the social service are not rebuilt: the player is not logged in until the login
// dialog is shown; requests are answered, a frame later as the native plug-in answers, from the
// JSON file of tweets that TwitterCombo.TweetsFile (or $GIANTS_TWEETS_FILE) names, filtered by the
// search query, and fail when there is none.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Prime31
{
    public class TwitterManager
    {
        public static event Action<string> loginSucceededEvent;
        public static event Action<object> requestDidFinishEvent;
        public static event Action<string> requestDidFailEvent;
        public static event Action<bool> tweetSheetCompletedEvent;

        internal static void LoginSucceeded(string user)
        {
            if (loginSucceededEvent != null)
            {
                loginSucceededEvent(user);
            }
        }

        internal static void RequestFinished(object data)
        {
            if (requestDidFinishEvent != null)
            {
                requestDidFinishEvent(data);
            }
        }

        internal static void RequestFailed(string reason)
        {
            if (requestDidFailEvent != null)
            {
                requestDidFailEvent(reason);
            }
        }

    }

    public static class TwitterCombo
    {
        public static string TweetsFile = System.Environment.GetEnvironmentVariable("GIANTS_TWEETS_FILE");
        private static bool loggedIn;

        public static void init(string consumerKey, string consumerSecret)
        {
        }

        public static bool isLoggedIn()
        {
            return loggedIn;
        }

        public static void showLoginDialog()
        {
            loggedIn = true;
            Engine.Post(() => TwitterManager.LoginSucceeded("player"));
        }

        public static void logout()
        {
            loggedIn = false;
        }

        /// <summary>
        /// Answers a search with the statuses of the tweets file whose text holds the query.
        /// </summary>
        public static void performRequest(string methodType, string path, Dictionary<string, string> parameters)
        {
            string query;
            parameters.TryGetValue("q", out query);
            if (!loggedIn || string.IsNullOrEmpty(TweetsFile) || !File.Exists(TweetsFile) || query == null)
            {
                Engine.Post(() => TwitterManager.RequestFailed("No answer for " + path));
                return;
            }
            List<object> statuses = new List<object>();
            foreach (object tweet in (List<object>)MiniJSON.Json.Deserialize(File.ReadAllText(TweetsFile)))
            {
                string text = ((Dictionary<string, object>)tweet)["text"] as string;
                if (text != null && text.IndexOf(query, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    statuses.Add(tweet);
                }
            }
            Dictionary<string, object> metadata = new Dictionary<string, object>();
            metadata["query"] = WWW.EscapeURL(query);
            Dictionary<string, object> result = new Dictionary<string, object>();
            result["search_metadata"] = metadata;
            result["statuses"] = statuses;
            Engine.Post(() => TwitterManager.RequestFinished(result));
        }
    }

    public static class TwitterAndroid
    {
        public static void postStatusUpdate(string status)
        {
            if (!TwitterCombo.isLoggedIn())
            {
                Engine.Post(() => TwitterManager.RequestFailed("Not logged in"));
                return;
            }
            Dictionary<string, object> posted = new Dictionary<string, object>();
            posted["text"] = status;
            Engine.Post(() => TwitterManager.RequestFinished(posted));
        }
    }
}
