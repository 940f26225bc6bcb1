/*
 * Wraps UIVertex.simpleVert, the preset vertex with settings for UI use, as a read-write property.
 */
using UnityEngine;

public interface IUIVertex
{
	UIVertex simpleVert { get; set; }
}
