/*
 * Reports scores to, and opens, the platform leaderboard UI through Unity's Social API, making
 * sure the local user is signed in first. The MonoBehaviour starts sign-in in Awake and sends each
 * call through SocialUtility.AuthenticateAndRun. The static Leaderboards class does the same
 * without a scene object, using its own authenticate-then-run helper.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SocialPlatforms;

public class LeaderboardManager : MonoBehaviour
{
    private void Awake()
    {
        SocialUtility.Authenticate();
    }
    public void ReportScore(string leaderboardId, int score, Action<bool> callback = null)
    {
        SocialUtility.AuthenticateAndRun(delegate (bool success)
        {
            if (success)
            {
                Social.ReportScore(score, leaderboardId, callback);
            }
            else
            {
                // A failed sign-in still reports false, so the caller's callback fires on every
                // path.
                if (callback != null)
                    callback(false);
            }
        });
    }
    public void ShowNativeLeaderboards()
    {
        SocialUtility.AuthenticateAndRun(delegate (bool success)
        {
            if (success)
            {
                Social.ShowLeaderboardUI();
            }
        });
    }
}

public class Leaderboards
{
    public static void AuthenticateWithNativeService(Action<bool> callback = null)
    {
        if (Social.localUser.authenticated)
        {
            if (callback != null)
                callback(true);
        }
        else
            Social.localUser.Authenticate(callback);
    }
    public static void ReportScore(string leaderboardId, long score, Action<bool> callback = null)
    {
        // Unlike the MonoBehaviour version, a failed sign-in drops the action, so callback is
        // never called in that case.
        AuthenticateThen(() => Social.ReportScore(score, leaderboardId, callback));
    }
    public static void GotoNativeLeaderboards()
    {
        AuthenticateThen(() => Social.ShowLeaderboardUI());
    }
    static void AuthenticateThen(Action callback)
    {
        // A null action leaves nothing to run, so sign-in is not started at all.
        if (callback == null)
            return;
        if (Social.localUser.authenticated)
        {
            callback();
            return;
        }
        AuthenticateWithNativeService(delegate (bool success)
        {
            if (success)
            {
                callback();
            }
        });
    }
}
