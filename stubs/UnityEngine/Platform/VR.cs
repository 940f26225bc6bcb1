// Stand-in for Unity's UnityEngine.VR namespace (Unity is not on these machines): no VR device is present; the
// settings keep what is set.
using System;

namespace UnityEngine.VR
{
    public static class VRSettings
    {
        public static bool enabled { get; set; }
        public static bool showDeviceView { get; set; } = true;
        public static float renderScale { get; set; } = 1f;
    }

    public static class VRDevice
    {
        public static bool isPresent { get { return false; } }
        public static string model { get { return ""; } }
        public static IntPtr GetNativePtr() { return IntPtr.Zero; }
    }

    public static class InputTracking
    {
        public static Vector3 GetLocalPosition(VRNode node) { return Vector3.zero; }
        public static Quaternion GetLocalRotation(VRNode node) { return Quaternion.identity; }
        public static void Recenter() { }
    }

    public enum VRNode { }
}
