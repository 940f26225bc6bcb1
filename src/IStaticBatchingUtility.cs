/*
 * Combines game objects for static batching, either the children of a root or a given array under
 * that root.
 */
using UnityEngine;

public interface IStaticBatchingUtility
{
	void Combine(GameObject staticBatchRoot);

	void Combine(GameObject[] gos, GameObject staticBatchRoot);
}
