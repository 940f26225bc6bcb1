using UnityEngine;

//Proxy class for UnityEngine.SortingLayer to make it easy to subsitute during unit testing.
public interface ISortingLayer
{
	/// <summary>
	/// Returns the layer's draw order value, which is separate from its ID.
	/// </summary>
	int GetLayerValueFromID(int id);

	int GetLayerValueFromName(string name);

	int NameToID(string name);

	string IDToName(int id);

	bool IsValid(int id);

	SortingLayer[] layers { get; }
}
