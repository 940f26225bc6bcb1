/*
 * Exposes read-only device facts: OS, CPU, memory, GPU identity and capabilities, sensors and
 * texture limits, plus checks for format support.
 */
using UnityEngine;
using UnityEngine.Rendering;

//Wrapper interface around Unity.Engine.SystemInfo to support dependency
//injection and unit testing.
public interface ISystemInfo
{
	bool SupportsRenderTextureFormat(RenderTextureFormat format);

	bool SupportsTextureFormat(TextureFormat format);

	string operatingSystem { get; }

	string processorType { get; }

	int processorFrequency { get; }

	int processorCount { get; }

	/// <summary>
	/// Memory sizes here are in megabytes, as in Unity's SystemInfo, and processorFrequency is in
	/// MHz.
	/// </summary>
	int systemMemorySize { get; }

	int graphicsMemorySize { get; }

	string graphicsDeviceName { get; }

	string graphicsDeviceVendor { get; }

	int graphicsDeviceID { get; }

	int graphicsDeviceVendorID { get; }

	GraphicsDeviceType graphicsDeviceType { get; }

	string graphicsDeviceVersion { get; }

	/// <summary>
	/// The shader level is an integer scaled by ten; for example, 50 means Shader Model 5.0.
	/// </summary>
	int graphicsShaderLevel { get; }

	bool graphicsMultiThreaded { get; }

	bool supportsShadows { get; }

	bool supportsRawShadowDepthSampling { get; }

	bool supportsRenderToCubemap { get; }

	bool supportsImageEffects { get; }

	bool supports3DTextures { get; }

	bool supportsComputeShaders { get; }

	bool supportsInstancing { get; }

	bool supportsSparseTextures { get; }

	int supportedRenderTargetCount { get; }

	/// <summary>
	/// Tells how far texture sizes that are not powers of two are supported.
	/// </summary>
	NPOTSupport npotSupport { get; }

	string deviceUniqueIdentifier { get; }

	string deviceName { get; }

	string deviceModel { get; }

	bool supportsAccelerometer { get; }

	bool supportsGyroscope { get; }

	bool supportsLocationService { get; }

	bool supportsVibration { get; }

	DeviceType deviceType { get; }

	/// <summary>
	/// The largest texture width or height the GPU accepts, in pixels.
	/// </summary>
	int maxTextureSize { get; }
}
