/*
 * Exposes Unity's shared empty GUIStyle.none through the IGUIStyle interface.
 */
using UnityEngine;

public class DiGUIStyle : IGUIStyle
{
	#region Properties

	public GUIStyle none { get { return GUIStyle.none; } }

	#endregion
}
