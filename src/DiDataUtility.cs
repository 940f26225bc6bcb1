/*
 * Queries a Sprite's atlas geometry through Unity's Sprites.DataUtility. The UV results pack a
 * rectangle as x,y for the minimum corner and z,w for the maximum, and the inner rectangle
 * excludes the sprite's borders. GetMinSize returns the smallest size that still fits those
 * borders.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
using UnityEngine.Scripting.APIUpdating;
using UnityEngine.Sprites;

public class DiDataUtility : IDataUtility
{
    public DiDataUtility()
    {
    }
    public Vector4 GetInnerUV(Sprite sprite)
    {
        return UnityEngine.Sprites.DataUtility.GetInnerUV(sprite);
    }
    public Vector4 GetOuterUV(Sprite sprite)
    {
        return UnityEngine.Sprites.DataUtility.GetOuterUV(sprite);
    }
    public Vector4 GetPadding(Sprite sprite)
    {
        return UnityEngine.Sprites.DataUtility.GetPadding(sprite);
    }
    public Vector2 GetMinSize(Sprite sprite)
    {
        return UnityEngine.Sprites.DataUtility.GetMinSize(sprite);
    }
}
