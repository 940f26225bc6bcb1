/*
 * Forwards IGUIUtility calls and properties to Unity's static GUIUtility, exposing control IDs,
 * per-control state, focus, the clipboard and GUI coordinate transforms through an instance. The
 * properties read and write Unity's global GUI state directly, so a value set through one wrapper
 * is seen by every other caller.
 */
using UnityEngine;

public class DiGUIUtility : IGUIUtility
{
	/// <summary>
	/// IDs are handed out in call order, so each event must request them in the same sequence for a
	/// control to keep its ID.
	/// </summary>
	public int GetControlID(FocusType focus)
	{
		return GUIUtility.GetControlID(focus);
	}

	public int GetControlID(GUIContent contents, FocusType focus)
	{
		return GUIUtility.GetControlID(contents, focus);
	}

	public int GetControlID(FocusType focus, Rect position)
	{
		return GUIUtility.GetControlID(focus, position);
	}

	public int GetControlID(int hint, FocusType focus, Rect position)
	{
		return GUIUtility.GetControlID(hint, focus, position);
	}

	public int GetControlID(GUIContent contents, FocusType focus, Rect position)
	{
		return GUIUtility.GetControlID(contents, focus, position);
	}

	/// <summary>
	/// Creates the state object for this control if none exists, whereas QueryStateObject below
	/// only looks it up.
	/// </summary>
	public object GetStateObject(System.Type t, int controlID)
	{
		return GUIUtility.GetStateObject(t, controlID);
	}

	public object QueryStateObject(System.Type t, int controlID)
	{
		return GUIUtility.QueryStateObject(t, controlID);
	}

	/// <summary>
	/// Unity ends the current GUI event by throwing, so code after this call does not run.
	/// </summary>
	public void ExitGUI()
	{
		GUIUtility.ExitGUI();
	}

	public Vector2 GUIToScreenPoint(Vector2 guiPoint)
	{
		return GUIUtility.GUIToScreenPoint(guiPoint);
	}

	public Vector2 ScreenToGUIPoint(Vector2 screenPoint)
	{
		return GUIUtility.ScreenToGUIPoint(screenPoint);
	}

	public Rect ScreenToGUIRect(Rect screenRect)
	{
		return GUIUtility.ScreenToGUIRect(screenRect);
	}

	public void RotateAroundPivot(float angle, Vector2 pivotPoint)
	{
		GUIUtility.RotateAroundPivot(angle, pivotPoint);
	}

	public void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
	{
		GUIUtility.ScaleAroundPivot(scale, pivotPoint);
	}

	public int GetControlID(int hint, FocusType focus)
	{
		return GUIUtility.GetControlID(hint, focus);
	}

	public int hotControl { get { return GUIUtility.hotControl; } set { GUIUtility.hotControl = value; } }
	public int keyboardControl { get { return GUIUtility.keyboardControl; } set { GUIUtility.keyboardControl = value; } }

	public string systemCopyBuffer { get { return GUIUtility.systemCopyBuffer; } set { GUIUtility.systemCopyBuffer = value; } }
	public bool hasModalWindow { get { return GUIUtility.hasModalWindow; } }
}
