/*
 * Implements ISystemInfo by forwarding two format-support queries and a set of read-only
 * properties to Unity's static SystemInfo. Every property reads SystemInfo on each access and
 * nothing is cached in this class, so callers that poll in hot code may want to keep the values
 * themselves.
 */
using UnityEngine;

public class DiSystemInfo : ISystemInfo
{
	/// <summary>
	/// Render texture formats and texture formats are separate enums with separate support checks.
	/// A format that can be sampled may still not work as a render target.
	/// </summary>
	public bool SupportsRenderTextureFormat (RenderTextureFormat format)
	{
	return SystemInfo.SupportsRenderTextureFormat(format);
	}
	public bool SupportsTextureFormat (TextureFormat format)
	{
	return SystemInfo.SupportsTextureFormat(format);
	}

	public string operatingSystem {get {return SystemInfo.operatingSystem;}}

	public string processorType {get {return SystemInfo.processorType;}}

	/// <summary>
	/// Reported in megahertz.
	/// </summary>
	public int processorFrequency {get {return SystemInfo.processorFrequency;}}

	public int processorCount {get {return SystemInfo.processorCount;}}

	/// <summary>
	/// Reported in megabytes, as is graphicsMemorySize.
	/// </summary>
	public int systemMemorySize {get {return SystemInfo.systemMemorySize;}}

	public int graphicsMemorySize {get {return SystemInfo.graphicsMemorySize;}}

	public string graphicsDeviceName {get {return SystemInfo.graphicsDeviceName;}}

	public string graphicsDeviceVendor {get {return SystemInfo.graphicsDeviceVendor;}}

	public int graphicsDeviceID {get {return SystemInfo.graphicsDeviceID;}}

	public int graphicsDeviceVendorID {get {return SystemInfo.graphicsDeviceVendorID;}}

	public UnityEngine.Rendering.GraphicsDeviceType graphicsDeviceType {get {return SystemInfo.graphicsDeviceType;}}

	public string graphicsDeviceVersion {get {return SystemInfo.graphicsDeviceVersion;}}

	/// <summary>
	/// An integer shader model level, for example 50 for shader model 5.0.
	/// </summary>
	public int graphicsShaderLevel {get {return SystemInfo.graphicsShaderLevel;}}

	public bool graphicsMultiThreaded {get {return SystemInfo.graphicsMultiThreaded;}}

	public bool supportsShadows {get {return SystemInfo.supportsShadows;}}

	public bool supportsRawShadowDepthSampling {get {return SystemInfo.supportsRawShadowDepthSampling;}}

	public bool supportsRenderToCubemap {get {return SystemInfo.supportsRenderToCubemap;}}

	public bool supportsImageEffects {get {return SystemInfo.supportsImageEffects;}}

	public bool supports3DTextures {get {return SystemInfo.supports3DTextures;}}

	public bool supportsComputeShaders {get {return SystemInfo.supportsComputeShaders;}}

	public bool supportsInstancing {get {return SystemInfo.supportsInstancing;}}

	public bool supportsSparseTextures {get {return SystemInfo.supportsSparseTextures;}}

	public int supportedRenderTargetCount {get {return SystemInfo.supportedRenderTargetCount;}}

	public NPOTSupport npotSupport {get {return SystemInfo.npotSupport;}}

	/// <summary>
	/// The value comes straight from Unity, with no formatting, hashing or storage in this class.
	/// </summary>
	public string deviceUniqueIdentifier {get {return SystemInfo.deviceUniqueIdentifier;}}

	public string deviceName {get {return SystemInfo.deviceName;}}

	public string deviceModel {get {return SystemInfo.deviceModel;}}

	public bool supportsAccelerometer {get {return SystemInfo.supportsAccelerometer;}}

	public bool supportsGyroscope {get {return SystemInfo.supportsGyroscope;}}

	public bool supportsLocationService {get {return SystemInfo.supportsLocationService;}}

	public bool supportsVibration {get {return SystemInfo.supportsVibration;}}

	/// <summary>
	/// A DeviceType value such as Handheld, Console or Desktop.
	/// </summary>
	public DeviceType deviceType {get {return SystemInfo.deviceType;}}

	/// <summary>
	/// The largest supported texture dimension in pixels.
	/// </summary>
	public int maxTextureSize {get {return SystemInfo.maxTextureSize;}}
}
