using UnityEngine;

/// <summary>
/// A stack of menus, the top one shown. Pushes and pops within a short margin of another are
/// ignored unless forced; animate, waitForInit and containerCloseRequest force a pop as
/// ignoreStateChange does.
/// </summary>
public interface IMenuStack
{
	void PushMenu(GameObject menuObject, object menuParams = null, bool ignoreStateChange = false);
	void PushMenu(string menuPrefab, object menuParams = null, bool ignoreStateChange = false, bool animate = false);
	void PushBackMenu(string menuPrefab, object menuParams = null);
	void ReplaceMenu(string menuPrefab, object menuParams = null);
	void PopMenu(bool ignoreStateChange = false, bool animate = false, bool waitForInit = false, bool containerCloseRequest = false);
	void Clear();

	GameObject MenuStackParent { get; }
	GameObject CurrentMenu { get; }
	int Count { get; }
	bool Pushing { get; }
	bool Popping { get; }
}
