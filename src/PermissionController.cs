// Stand-in for the game's PermissionController, which the first commit lacks: BootGameState serializes it and calls Initialize().
using UnityEngine;

/// <summary>
/// Asks for the device permissions the game needs before the boot goes on.
/// </summary>
public class PermissionController : MonoBehaviour
{
	/// <summary>
	/// No platform symbol is defined in this build, so there is no runtime permission to ask for.
	/// </summary>
	public void Initialize()
	{
	}
}
