using UnityEngine;

/// <summary>
/// Asks for the device permissions the game needs before the boot goes on.
/// </summary>
public class PermissionController : MonoBehaviour
{
	public void Initialize()
	{
		#if UNITY_ANDROID && !UNITY_EDITOR
		AndroidJavaClass jClassPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jActivity = jClassPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		jActivity.Call("requestPermissions");
		#endif
	}
}
