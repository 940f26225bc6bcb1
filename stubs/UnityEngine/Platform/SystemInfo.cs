// Stand-in for Unity's UnityEngine.SystemInfo, DeviceType and NPOTSupport (Unity is not on these machines): a desktop
// with no graphics device (as a player run without graphics reports), the machine's processor count and a device id
// that stays the same on this machine.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public static class SystemInfo
    {
        static string s_DeviceId;

        public static bool SupportsRenderTextureFormat(RenderTextureFormat format) { return false; }
        public static bool SupportsTextureFormat(TextureFormat format) { return false; }

        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        /// <summary>
        /// Empty, where Unity names the processor model.
        /// </summary>
        public static string processorType { get { return ""; } }
        public static int processorFrequency { get { return 0; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        /// <summary>
        /// A fixed 4096 MB whatever the machine has, where Unity reports its actual memory.
        /// </summary>
        public static int systemMemorySize { get { return 4096; } }
        public static int graphicsMemorySize { get { return 0; } }
        public static string graphicsDeviceName { get { return "Null Device"; } }
        public static string graphicsDeviceVendor { get { return ""; } }
        public static int graphicsDeviceID { get { return 0; } }
        public static int graphicsDeviceVendorID { get { return 0; } }
        public static GraphicsDeviceType graphicsDeviceType { get { return GraphicsDeviceType.Null; } }
        public static string graphicsDeviceVersion { get { return "NULL 1.0"; } }
        public static int graphicsShaderLevel { get { return 0; } }
        public static bool graphicsMultiThreaded { get { return false; } }
        public static bool supportsShadows { get { return false; } }
        public static bool supportsRawShadowDepthSampling { get { return false; } }
        public static bool supportsRenderToCubemap { get { return false; } }
        public static bool supportsImageEffects { get { return false; } }
        public static bool supports3DTextures { get { return false; } }
        public static bool supportsComputeShaders { get { return false; } }
        public static bool supportsInstancing { get { return false; } }
        public static bool supportsSparseTextures { get { return false; } }
        public static int supportedRenderTargetCount { get { return 1; } }
        public static NPOTSupport npotSupport { get { return NPOTSupport.None; } }
        public static string deviceName { get { return Environment.MachineName; } }
        /// <summary>
        /// Empty, where Unity reports the device or machine model.
        /// </summary>
        public static string deviceModel { get { return ""; } }
        public static bool supportsAccelerometer { get { return false; } }
        public static bool supportsGyroscope { get { return false; } }
        public static bool supportsLocationService { get { return false; } }
        public static bool supportsVibration { get { return false; } }
        public static DeviceType deviceType { get { return DeviceType.Desktop; } }
        public static int maxTextureSize { get { return 0; } }

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (s_DeviceId == null)
                {
                    var hash = SHA1.Create().ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                    s_DeviceId = BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                }
                return s_DeviceId;
            }
        }
    }

    public enum DeviceType { Desktop = 3 }
    public enum NPOTSupport { None = 0 }
}
