/*
 * Implements ISprite with five Create overloads that forward to Sprite.Create. Each shorter
 * overload leaves the omitted trailing arguments to Unity's defaults.
 */
using UnityEngine;

public class DiSprite : ISprite {
	public Sprite Create (Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border)
	{
	return Sprite.Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType, border);
	}
	public Sprite Create (Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType)
	{
	return Sprite.Create(texture, rect, pivot, pixelsPerUnit, extrude, meshType);
	}
	public Sprite Create (Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude)
	{
	return Sprite.Create(texture, rect, pivot, pixelsPerUnit, extrude);
	}
	/// <summary>
	/// Rect is in texture pixels and pixelsPerUnit sets world size: a 200-pixel-wide rect at 100
	/// pixels per unit gives a sprite 2 units wide.
	/// </summary>
	public Sprite Create (Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
	{
	return Sprite.Create(texture, rect, pivot, pixelsPerUnit);
	}
	public Sprite Create (Texture2D texture, Rect rect, Vector2 pivot)
	{
	return Sprite.Create(texture, rect, pivot);
	}
}
