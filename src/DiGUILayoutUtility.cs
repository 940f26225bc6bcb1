/*
 * Forwards each IGUILayoutUtility call unchanged to Unity's static GUILayoutUtility, so code
 * written against the interface reserves space in the active GUILayout group without naming the
 * static class. No state is held here, and every result comes from Unity's layout for the current
 * GUI event.
 */
using UnityEngine;

public class DiGUILayoutUtility : IGUILayoutUtility
{
	/// <summary>
	/// Reserves space sized to fit content drawn with style. Like every method here, it must run
	/// inside an OnGUI pass and be called in the same order on Layout and Repaint events.
	/// </summary>
	public Rect GetRect(GUIContent content, GUIStyle style)
	{
		return GUILayoutUtility.GetRect(content, style);
	}

	public Rect GetRect(GUIContent content, GUIStyle style, params GUILayoutOption[] options)
	{
		return GUILayoutUtility.GetRect(content, style, options);
	}

	public Rect GetRect(float width, float height)
	{
		return GUILayoutUtility.GetRect(width, height);
	}

	public Rect GetRect(float width, float height, GUIStyle style)
	{
		return GUILayoutUtility.GetRect(width, height, style);
	}

	public Rect GetRect(float width, float height, params GUILayoutOption[] options)
	{
		return GUILayoutUtility.GetRect(width, height, options);
	}

	public Rect GetRect(float width, float height, GUIStyle style, params GUILayoutOption[] options)
	{
		return GUILayoutUtility.GetRect(width, height, style, options);
	}


    /// <summary>
    /// The min and max bounds let the layout stretch the rect between them when the group has room.
    /// </summary>
    public Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight) 
	{ 
		return GUILayoutUtility.GetRect(minWidth, maxWidth, minHeight, maxHeight); 
	}

    public Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight, GUIStyle style) 
	{ 
		return GUILayoutUtility.GetRect(minWidth, maxWidth, minHeight, maxHeight, style); 
	}

    public Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight, params GUILayoutOption[] options) 
	{ 
		return GUILayoutUtility.GetRect(minWidth, maxWidth, minHeight, maxHeight, options); 
	}

    public Rect GetRect(float minWidth, float maxWidth, float minHeight, float maxHeight, GUIStyle style, params GUILayoutOption[] options) 
	{ 
		return GUILayoutUtility.GetRect(minWidth, maxWidth, minHeight, maxHeight, style, options); 
	}


	/// <summary>
	/// Returns the rect reserved by the most recent layout call, so its result depends on call
	/// order.
	/// </summary>
	public Rect GetLastRect()
	{
		return GUILayoutUtility.GetLastRect();
	}

	/// <summary>
	/// aspect is width divided by height, so an aspect of 2 gives a rect twice as wide as it is
	/// tall.
	/// </summary>
	public Rect GetAspectRect(float aspect)
	{
		return GUILayoutUtility.GetAspectRect(aspect);
	}

	public Rect GetAspectRect(float aspect, GUIStyle style)
	{
		return GUILayoutUtility.GetAspectRect(aspect, style);
	}

	public Rect GetAspectRect(float aspect, params GUILayoutOption[] options)
	{
		return GUILayoutUtility.GetAspectRect(aspect, options);
	}

	public Rect GetAspectRect(float aspect, GUIStyle style, params GUILayoutOption[] options)
	{
		return GUILayoutUtility.GetAspectRect(aspect, style, options);
	}
}
