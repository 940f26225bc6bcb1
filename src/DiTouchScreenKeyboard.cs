/*
 * Implements ITouchScreenKeyboard by forwarding to Unity's static TouchScreenKeyboard. The Open
 * overloads drop trailing options one at a time from the six-option form and leave each omitted
 * option to Unity's default, while the seven-argument form adds placeholder text. Callers poll the
 * returned keyboard object for typed text and completion.
 */
using UnityEngine;

public class DiTouchScreenKeyboard : ITouchScreenKeyboard
{
	public TouchScreenKeyboard Open (string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
	{
	return TouchScreenKeyboard.Open(text, keyboardType, autocorrection, multiline, secure, alert);
	}
	public TouchScreenKeyboard Open (string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure)
	{
	return TouchScreenKeyboard.Open(text, keyboardType, autocorrection, multiline, secure);
	}
	public TouchScreenKeyboard Open (string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline)
	{
	return TouchScreenKeyboard.Open(text, keyboardType, autocorrection, multiline);
	}
	public TouchScreenKeyboard Open (string text, TouchScreenKeyboardType keyboardType, bool autocorrection)
	{
	return TouchScreenKeyboard.Open(text, keyboardType, autocorrection);
	}
	public TouchScreenKeyboard Open (string text, TouchScreenKeyboardType keyboardType)
	{
	return TouchScreenKeyboard.Open(text, keyboardType);
	}
	public TouchScreenKeyboard Open (string text)
	{
	return TouchScreenKeyboard.Open(text);
	}
	public TouchScreenKeyboard Open (string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert, string textPlaceholder)
	{
	return TouchScreenKeyboard.Open(text, keyboardType, autocorrection, multiline, secure, alert, textPlaceholder);
	}

	/// <summary>
	/// Check this before Open on platforms that may lack an on-screen keyboard.
	/// </summary>
	public bool isSupported {get {return TouchScreenKeyboard.isSupported;}}

	public bool hideInput {get {return TouchScreenKeyboard.hideInput;} set {TouchScreenKeyboard.hideInput = value;}}

	/// <summary>
	/// The screen rectangle covered by the keyboard, useful for moving UI out from under it.
	/// </summary>
	public Rect area {get {return TouchScreenKeyboard.area;}}

	public bool visible {get {return TouchScreenKeyboard.visible;}}
}
