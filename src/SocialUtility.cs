/*
 * Static wrappers over Social.localUser that skip the sign-in call when the user is already
 * authenticated and report the outcome through a callback.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class SocialUtility
{
    public static bool Authenticated { get { return Social.localUser.authenticated; } }
    public static void Authenticate(Action<bool> callback = null)
    {
        if (Social.localUser.authenticated)
        {
            if (callback != null)
                callback(true);
        }
        else
            Social.localUser.Authenticate(callback);
    }

    public static void AuthenticateAndRun(Action<bool> callback)
    {
        // A null callback makes this a no-op, so sign-in is not even started.
        if (callback == null)
            return;
        if (Social.localUser.authenticated)
            callback(true);
        else
            Social.localUser.Authenticate((success) => { callback(success); });
    }
}
