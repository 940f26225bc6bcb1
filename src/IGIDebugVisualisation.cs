/*
 * Instance form of the GI debug visualisation: reset runtime input textures, play, pause or stop
 * cycle mode, skip instances or systems by a count, and read the cycle flags or set the texture
 * type.
 */
using UnityEngine;
using UnityEngineInternal;

public interface IGIDebugVisualisation
{
	void ResetRuntimeInputTextures ();
	void PlayCycleMode ();
	void PauseCycleMode ();
	void StopCycleMode ();
	void CycleSkipInstances (int skip);
	void CycleSkipSystems (int skip);

	bool cycleMode { get; }
	bool pauseCycleMode { get; }
	GITextureType texType { get; set; }
}
