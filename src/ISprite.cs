/*
 * Offers the Sprite.Create overloads from fullest to shortest. Each shorter overload drops one
 * trailing parameter, so callers can omit border, meshType, extrude and pixelsPerUnit in turn.
 */
using UnityEngine;


//Proxy for creating a new Sprite object
public interface ISprite
{		
	Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType, Vector4 border);
	
	Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude, SpriteMeshType meshType);
	
	Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit, uint extrude);
	
	Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit);
	
	Sprite Create(Texture2D texture, Rect rect, Vector2 pivot);
}
