using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

/// <summary>
/// The game's access to Facebook: app events, scores, invites, shares and the user's name and picture.
/// </summary>
public static class FBManager
{
    private const string INVITE_TITLE = "Invite friends";
    private const string INVITE_MESSAGE = "Come and play Heroes Gunner with me!";

    public static bool IsLoged
    {
        get
        {
            return FB.IsLoggedIn;
        }
    }

    public static string fbUserName
    {
        get
        {
            return FB.IsLoggedIn ? FB.UserName : string.Empty;
        }
    }

    public static void Init()
    {
        if (!FB.IsInitialized)
        {
            FB.Init();
        }
    }

    public static void SubmitScore(int score)
    {
        Init();
        if (FB.IsLoggedIn)
        {
            FB.PostScore(score);
        }
    }

    public static void LogAppEvent(string eventName, float value, Dictionary<string, object> parameters = null)
    {
        Init();
        FB.LogAppEvent(eventName, value, parameters);
    }

    /// <summary>
    /// Puts the user's picture in the image, if the user has one.
    /// </summary>
    public static IEnumerator GetMyImage(Image image)
    {
        Init();
        bool answered = false;
        Texture2D picture = null;
        FB.GetProfilePicture(delegate (Texture2D texture)
        {
            picture = texture;
            answered = true;
        });
        while (!answered)
        {
            yield return null;
        }
        if (picture != null && image != null)
        {
            image.sprite = Sprite.Create(picture, new Rect(0.0f, 0.0f, picture.width, picture.height), new Vector2(0.5f, 0.5f));
        }
    }

    /// <summary>
    /// Asks the user to invite friends; the callback gets the number of friends invited (int).
    /// </summary>
    public static void InviteFriends(Action<object> callback)
    {
        Init();
        FB.AppRequest(INVITE_MESSAGE, INVITE_TITLE, delegate (AppRequestResult result)
        {
            int invited = 0;
            if (string.IsNullOrEmpty(result.Error) && result.To != null)
            {
                invited = result.To.Length;
            }
            if (callback != null)
            {
                callback(invited);
            }
        });
    }

    /// <summary>
    /// Shares the screen shot with a message; the callback gets whether it was shared (bool).
    /// </summary>
    public static IEnumerator SharedScreen(string message, string title, Texture2D screen, Action<object> callback)
    {
        // Let the frame finish before the share dialog opens.
        yield return null;
        Init();
        FB.SharePhoto(screen, title, message, delegate (ShareResult result)
        {
            if (callback != null)
            {
                callback(result.Succeeded);
            }
        });
    }
}
