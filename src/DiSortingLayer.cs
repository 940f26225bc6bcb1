/*
 * Implements ISortingLayer by forwarding to Unity's static SortingLayer queries; no state is kept
 * here.
 */
using UnityEngine;

public class DiSortingLayer : ISortingLayer
{
	/// <summary>
	/// Converts a layer's identifying ID into its render-order value, which is what comparisons
	/// between two layers should use.
	/// </summary>
	public int GetLayerValueFromID (int id)
	{
	return SortingLayer.GetLayerValueFromID(id);
	}
	public int GetLayerValueFromName (string name)
	{
	return SortingLayer.GetLayerValueFromName(name);
	}
	public int NameToID (string name)
	{
	return SortingLayer.NameToID(name);
	}
	public string IDToName (int id)
	{
	return SortingLayer.IDToName(id);
	}
	public bool IsValid (int id)
	{
	return SortingLayer.IsValid(id);
	}

	public SortingLayer[] layers {get {return SortingLayer.layers;}}
}
