/*
 * Drives Unity's GI debug visualisation through the static GIDebugVisualisation members.
 * PlayCycleMode, PauseCycleMode and StopCycleMode change cycle mode, which steps through GI
 * instances and systems. cycleMode and pauseCycleMode only report that state, so every state
 * change goes through the methods. texType picks which GI texture is shown and, like the rest, is
 * shared engine-wide.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Collections;
using UnityEngine.Bindings;
using UnityEngine.Events;
using UnityEngine.Internal;
using UnityEngine.Profiling;
using UnityEngine.Scripting;
using UnityEngine.Scripting.APIUpdating;
using UnityEngineInternal;

public class DiGIDebugVisualisation : IGIDebugVisualisation
{
    public DiGIDebugVisualisation()
    {
    }
    public void ResetRuntimeInputTextures()
    {
        GIDebugVisualisation.ResetRuntimeInputTextures();
    }
    public void PlayCycleMode()
    {
        GIDebugVisualisation.PlayCycleMode();
    }
    public void PauseCycleMode()
    {
        GIDebugVisualisation.PauseCycleMode();
    }
    public void StopCycleMode()
    {
        GIDebugVisualisation.StopCycleMode();
    }
    /// <summary>
    /// skip is the step handed to the engine for cycling instances, and CycleSkipSystems takes the
    /// same kind of step over GI systems.
    /// </summary>
    public void CycleSkipInstances(int skip)
    {
        GIDebugVisualisation.CycleSkipInstances(skip);
    }
    public void CycleSkipSystems(int skip)
    {
        GIDebugVisualisation.CycleSkipSystems(skip);
    }

    public bool cycleMode
    {
        get
        {
            return GIDebugVisualisation.cycleMode;
        }
    }
    public bool pauseCycleMode
    {
        get
        {
            return GIDebugVisualisation.pauseCycleMode;
        }
    }
    public GITextureType texType
    {
        get
        {
            return GIDebugVisualisation.texType;
        }
        set
        {
            GIDebugVisualisation.texType = value;
        }
    }
}
