/*
 * Sets the game's resolution from either a Vector2 size or separate integer width and height.
 */
using UnityEngine;

public interface IScreenManager
{
	void SetResolution(Vector2 size);
	
	void SetResolution(int width, int height);
}
