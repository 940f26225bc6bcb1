/*
 * Refreshes the pathfinding graph over this entity's shape footprint when the entity is
 * initialized and again when it despawns, so navigation sees the obstacle appear and disappear.
 * Each refresh waits until an active pathfinder exists and is not scanning.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

public class ShapeGridObstacle : MonoBehaviour
{
	[Inject(Id = "FromComponent")]
	private IEntity Entity;

	[Inject]
	private IUpdateManager UpdateManager;

	private CompositeDisposable _disposables = new CompositeDisposable();

	[Inject]
	private void OnInject()
	{
		Debug.LogError("Cannot Subscribe in Despawn");
		// Without an IShape, no entity events are hooked, so the graph is never updated for this
		// object.
		if (GetComponent<IShape>() == null)
		{
			Debug.LogError("ShapeGridObstacle missing IShape component");
			return;
		}
		Entity.OnInitialized += Initialize;
		Entity.OnDespawn += Despawn;
	}

	private void Initialize(object parameters)
	{
		UpdateManager.WhenAsObservable(IsReadyToUpdate).Subscribe(delegate()
		{
			UpdateGraph();
		})
			.AddTo(_disposables);
	}

	private void Despawn()
	{
		UpdateManager.WhenAsObservable(IsReadyToUpdate).Subscribe(delegate()
		{
			UpdateGraph();
		})
			.AddTo(_disposables);
	}

	private bool IsReadyToUpdate()
	{
		return AstarPath.active != null && !AstarPath.active.isScanning;
	}

	private void UpdateGraph()
	{
		IShape shape = GetComponent<IShape>();
		Rect bounds_2D = Overlap.ShapesToAABB(new List<IShape> { shape });
		// The shape's 2D box maps to X and Z with zero height, centered on the transform; a 2 by 3
		// box covers 2 units on X and 3 on Z.
		Bounds bounds = new Bounds(base.transform.position, new Vector3(bounds_2D.width, 0f, bounds_2D.height));
		// Draws the box in magenta for 60 seconds.
		bounds.DrawBounds(Color.magenta, 60f);
		AstarPath.active.UpdateGraphs(bounds);
	}
}
