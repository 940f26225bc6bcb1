/*
 * Exposes UIVertex.simpleVert; its setter replaces the shared default vertex for the whole
 * application.
 */
using UnityEngine;

public class DiUIVertex : IUIVertex
{

	public UIVertex simpleVert {get {return UIVertex.simpleVert;} set {UIVertex.simpleVert = value;}}
}
