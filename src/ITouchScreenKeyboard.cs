/*
 * Opens the on-screen keyboard with initial text and, overload by overload, adds the keyboard
 * type, autocorrection, multiline, secure and alert flags. The fullest overload also takes
 * placeholder text. The returned TouchScreenKeyboard is the handle for reading what was typed. The
 * properties report support, hiding of the input field, the keyboard's screen area and its
 * visibility.
 */
using UnityEngine;

//Proxy around UnityEngine.TouchScreenKeyboard to make it easy to subsitute during unit testing.
public interface ITouchScreenKeyboard
{
	TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert);

	TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure);

	TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline);

	TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection);

	TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType);

	TouchScreenKeyboard Open(string text);

	TouchScreenKeyboard Open(string text,
	                         TouchScreenKeyboardType keyboardType,
	                         bool autocorrection,
	                         bool multiline,
	                         bool secure,
	                         bool alert,
	                         string textPlaceholder);

	bool isSupported { get; }

	bool hideInput { get; set; }

	Rect area { get; }

	bool visible { get; }
	
}
