/*
 * Implements IStaticBatchingUtility by forwarding to StaticBatchingUtility.Combine; combined
 * objects should not be moved afterwards.
 */
using UnityEngine;

public class DiStaticBatchingUtility : IStaticBatchingUtility
{
	public void Combine (GameObject staticBatchRoot)
	{
	StaticBatchingUtility.Combine(staticBatchRoot);
	}
	public void Combine (GameObject[] gos, GameObject staticBatchRoot)
	{
	StaticBatchingUtility.Combine(gos, staticBatchRoot);
	}
}
