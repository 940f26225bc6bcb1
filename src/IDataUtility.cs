/*
 * Instance forms of sprite inner and outer UV, padding and minimum-size queries, each taking a
 * Sprite.
 */
using UnityEngine;

public interface IDataUtility
{
	Vector4 GetInnerUV (Sprite sprite);
	
	Vector4 GetOuterUV (Sprite sprite);
	
	Vector4 GetPadding (Sprite sprite);
	
	Vector2 GetMinSize (Sprite sprite);
}
