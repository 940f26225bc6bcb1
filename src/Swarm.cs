/*
 * Spawns a burst of prefab instances around a start point and sends each one toward a shared
 * destination through a randomized midpoint, with SwarmObject doing the movement. Each instance
 * gets a destroy trigger. The first destruction raises the destination-reached event, and the last
 * one schedules removal of the swarm itself after 0.2 seconds. Spawned objects and all
 * subscriptions are released when the swarm is destroyed.
 */
using System;
using System.Collections;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Zenject;

public class Swarm : MonoBehaviour
{
	public GameObject Prefab;

	public Vector2 speedRange;
	public float DestroyDistance;

	public Transform start;
	public RectTransform Destination;
	public RectTransform MidDestination;
	public float Radius = 1f;
	public float MidRadius = 1f;
	public float BlendTime = 1f;

	[Inject] private IUnityObjectManager UnityObjectManager;

	private ArrayList Objects = new ArrayList();

	private event Action _onDestinationReached;

	private CompositeDisposable _disposables = new CompositeDisposable();

	public IObservable<Unit> DestinationReachedAsObservable()
	{
		// Each subscriber adds its own handler to the event and removes it when the subscription
		// is disposed.
		return Observable.FromEvent(e => _onDestinationReached += e, e => _onDestinationReached -= e);
	}

	private void Start()
	{
		Burst(15);
	}

	private void Burst(Int32 count)
	{
		// Shared by every destroy subscription in this burst; with count 15 the first destruction
		// sees 15 and raises the event, and the fifteenth takes it from 1 to 0.
		var objectsRemaining = count;

		for (var i = 0; i < count; i++)
		{
			var obj = Instantiate(Prefab, transform);
			obj.transform.localScale = Vector3.one;
			obj.transform.position = new Vector3(start.transform.position.x + UnityEngine.Random.Range(-Radius, Radius), start.transform.position.y + UnityEngine.Random.Range(-Radius,Radius), start.transform.position.z + UnityEngine.Random.Range(-Radius, Radius));

			var swarm = obj.GetComponent<SwarmObject>();
			if (swarm != null)
			{
				swarm.Initialize(Destination.anchoredPosition3D, new Vector3(MidDestination.anchoredPosition3D.x + UnityEngine.Random.Range(-MidRadius, MidRadius), MidDestination.anchoredPosition3D.y + UnityEngine.Random.Range(-MidRadius, MidRadius), MidDestination.anchoredPosition3D.z + UnityEngine.Random.Range(-MidRadius, MidRadius)), UnityEngine.Random.Range(speedRange.x, speedRange.y), DestroyDistance, BlendTime);
			}

			Objects.Add(obj);
			
			obj.AddComponent<ObservableDestroyTrigger>()
				.OnDestroyAsObservable()
				.Subscribe(_ =>
				{
					if (objectsRemaining == count)
					{
						Functional.SafeEvaluate(_onDestinationReached);
					}

					objectsRemaining--;

					if (objectsRemaining == 0)
					{
						Observable.ReturnUnit()
							.Delay(TimeSpan.FromSeconds(0.2f))
							.Subscribe(__ => UnityObjectManager.Destroy(gameObject))
							.AddTo(_disposables);
					}
				})
				.AddTo(_disposables);
		}
	}

	void OnDestroy()
	{
		foreach (GameObject obj in Objects)
		{
			Destroy(obj);
		}

		_disposables.Dispose();
	}
}
