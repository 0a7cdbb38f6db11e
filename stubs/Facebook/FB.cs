// Stand-in for the Facebook SDK for Unity (namespace Facebook.Unity), not the real SDK.
// There is no Facebook and no dialog here: the user starts logged out, an app request
// (invite) picks no friends, a share answers failure, and app events are printed to the console.
// Only a test may log a user in or pick friends, through the Test* hooks below.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Facebook.Unity
{
    /// <summary>
    /// Answer of an app request dialog: the ids of the friends picked (empty when none).
    /// </summary>
    public class AppRequestResult
    {
        public string[] To = new string[0];
        public string Error;
    }

    /// <summary>
    /// Answer of a share dialog.
    /// </summary>
    public class ShareResult
    {
        public bool Succeeded;
        public string Error;
    }

    public static class FB
    {
        private static bool initialized;
        private static string userName;
        private static Texture2D userPicture;

        /// <summary>
        /// Test hook: the friends ids the app request dialog picks for a logged-in user.
        /// Null or empty (the default): no friends are picked.
        /// </summary>
        public static string[] TestFriendsToPick;

        public static bool IsInitialized
        {
            get { return initialized; }
        }

        public static bool IsLoggedIn
        {
            get { return userName != null; }
        }

        /// <summary>
        /// Name of the logged-in user, null when logged out.
        /// </summary>
        public static string UserName
        {
            get { return userName; }
        }

        public static void Init()
        {
            initialized = true;
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            CheckInit();
            StringBuilder line = new StringBuilder("[Facebook] app event ");
            line.Append(logEvent);
            if (valueToSum.HasValue)
            {
                line.Append(' ').Append(valueToSum.Value.ToString(CultureInfo.InvariantCulture));
            }
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> parameter in parameters)
                {
                    line.Append(' ').Append(parameter.Key).Append('=').Append(Convert.ToString(parameter.Value, CultureInfo.InvariantCulture));
                }
            }
            UnityEngine.Engine.Report(line.ToString());
        }

        /// <summary>
        /// Asks the user to pick friends to invite. With no dialog, no friends are picked
        /// unless a test set TestFriendsToPick; a logged-out user cannot send requests.
        /// </summary>
        public static void AppRequest(string message, string title, Action<AppRequestResult> callback)
        {
            CheckInit();
            AppRequestResult result = new AppRequestResult();
            if (!IsLoggedIn)
            {
                result.Error = "not logged in";
                UnityEngine.Engine.Report("[Facebook] app request \"" + title + "\" failed: not logged in");
            }
            else if (TestFriendsToPick != null && TestFriendsToPick.Length > 0)
            {
                result.To = (string[])TestFriendsToPick.Clone();
                UnityEngine.Engine.Report("[Facebook] app request \"" + title + "\" sent to " + result.To.Length + " friends");
            }
            else
            {
                UnityEngine.Engine.Report("[Facebook] app request \"" + title + "\": no friends picked");
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        /// <summary>
        /// Shares a photo. With no share dialog, the answer is always failure.
        /// </summary>
        public static void SharePhoto(Texture2D photo, string title, string message, Action<ShareResult> callback)
        {
            CheckInit();
            ShareResult result = new ShareResult();
            result.Succeeded = false;
            result.Error = "no share dialog";
            UnityEngine.Engine.Report("[Facebook] share \"" + title + "\" failed: " + result.Error);
            if (callback != null)
            {
                callback(result);
            }
        }

        /// <summary>
        /// Posts the user's score; false when logged out.
        /// </summary>
        public static bool PostScore(int score)
        {
            CheckInit();
            if (!IsLoggedIn)
            {
                return false;
            }
            UnityEngine.Engine.Report("[Facebook] score " + score + " posted for " + userName);
            return true;
        }

        /// <summary>
        /// Answers the logged-in user's picture, null when logged out or when the user has none.
        /// </summary>
        public static void GetProfilePicture(Action<Texture2D> callback)
        {
            CheckInit();
            if (callback != null)
            {
                callback(IsLoggedIn ? userPicture : null);
            }
        }

        /// <summary>
        /// Test hook: logs a user in, with an optional profile picture.
        /// </summary>
        public static void TestLogIn(string userName, Texture2D picture = null)
        {
            if (userName == null)
            {
                throw new ArgumentNullException("userName");
            }
            FB.userName = userName;
            userPicture = picture;
        }

        /// <summary>
        /// Test hook: logs the user out.
        /// </summary>
        public static void TestLogOut()
        {
            userName = null;
            userPicture = null;
        }

        /// <summary>
        /// Test hook: back to the start state (not initialized, logged out, no friends to pick).
        /// </summary>
        public static void TestReset()
        {
            initialized = false;
            TestLogOut();
            TestFriendsToPick = null;
        }

        private static void CheckInit()
        {
            if (!initialized)
            {
                throw new InvalidOperationException("Facebook object is not yet loaded. Did you call FB.Init()?");
            }
        }
    }
}
