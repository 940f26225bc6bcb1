/*
 * Changes the screen resolution with a main-thread coroutine that reapplies Screen.SetResolution
 * at each end of frame until the screen reports the requested size or 100 frames pass. Each
 * coroutine registers a Guid in _guids. A new request clears the set first, so an earlier
 * coroutine finds its Guid gone at its next check and stops. Methods marked Conditional compile
 * their calls only when their symbol is defined.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using System;
using System.Diagnostics;
using UniRx;

public class ScreenManager : IScreenManager
{
    /// <summary>
    /// Static, so it is shared by all instances and set at most once per run.
    /// </summary>
    private static bool InitialScreenResized { get; set; }

    private HashSet<Guid> _guids = new HashSet<Guid>();

    public void SetResolution(Vector2 size)
    {
        // Fractional sizes are truncated, so 1280.9 becomes 1280.
        SetResolution ((int)size.x, (int)size.y);
    }

    public void SetResolution(int width, int height)
    {
        MainThreadDispatcher.StartCoroutine (SetResolution_Coroutine (width, height));
    }

    [Inject]
    private void OnInject()
    {
        InitialScreenResize ();
    }

    private System.Collections.IEnumerator SetResolution_Coroutine(int width, int height)
    {
        StopAllResolutionCoroutines();

        Guid guid = AddCoroutine ();

        int newWidth = width;
        int newHeight = height;

        // Caps the retries at 100 frames in case the screen never reports the requested size.
        int endFrameCount = Time.frameCount + 100;

        DebugLog ("Starting Resolution: (" + Screen.width + ", " + Screen.height + ") trying to set to (" + width + ", " + height + ")");

        while (Time.frameCount < endFrameCount && (Screen.width != newWidth || Screen.height != newHeight)) 
        {
            // Checked before every attempt so a superseded coroutine exits without overriding the
            // newer request.
            if (ContinueCoroutine (guid)) 
            {
                Screen.SetResolution (newWidth, newHeight, Screen.fullScreen);
                yield return new WaitForEndOfFrame ();
            } 
            else 
            {
                DebugLog ("Stopped Coroutine: (" + width + ", " + height + ")");
                yield break;
            }
        }

        DebugLog ("Ending Resolution: (" + Screen.width + ", " + Screen.height + ")");
    }

    private Guid AddCoroutine()
    {
        Guid guid = Guid.NewGuid ();
        _guids.Add (guid);
        return guid;
    }

    private bool ContinueCoroutine(Guid guid)
    {
        return _guids.Contains (guid);
    }

    private void StopAllResolutionCoroutines()
    {
        _guids.Clear ();
    }

    [Conditional("NOT_UNITY_EDITOR")]
    private void InitialScreenResize()
    {
        if (!InitialScreenResized)
        {
            InitialScreenResized = true;
        }
    }

    [Conditional("UNITY_IOS")]
    private void InitialScreenRotation()
    {
        // Allows only the two portrait orientations while AutoRotation stays on.
        Screen.autorotateToPortrait = true;
        Screen.autorotateToPortraitUpsideDown = true;
        Screen.autorotateToLandscapeLeft = false;
        Screen.autorotateToLandscapeRight = false;
        Screen.orientation = ScreenOrientation.AutoRotation;
    }

    [Conditional("DEBUG_LOG")]
    void DebugLog(object msg)
    {
        DebugEx.Log (msg);
    }
}
