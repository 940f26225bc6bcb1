/*
 * Moves a UI element each frame toward a target that slides from a midpoint to the destination,
 * then replaces the element with a timed effect on arrival. Initialize must run first, since it
 * sets the RectTransform and the squared threshold that Update reads.
 */
using UnityEngine;
using Zenject;

public class SwarmObject : MonoBehaviour
{
	private float Speed;

	private Vector3 Destination;

	private Vector3 MidDestination;
	
	private float BlendTime;
	
	private float DestroyDistance;

	private float time;

	public GameObject DestroyEffect;

	public float EffectDuration = 1f;

	private RectTransform rt;

	private float _destroyDistSquared;
	
	// Update is called once per frame
	void Update()
	{
		// Mathf.Lerp clamps t, so with BlendTime 1 the target sits at the midpoint at time 0,
		// halfway at 0.5 s, and on the destination from 1 s on.
		var pos = new Vector3(Mathf.Lerp(MidDestination.x, Destination.x, time / BlendTime), Mathf.Lerp(MidDestination.y, Destination.y, time / BlendTime), Mathf.Lerp(MidDestination.z, Destination.z, time / BlendTime));

		var direction = new Vector3(pos.x - rt.anchoredPosition3D.x, pos.y - rt.anchoredPosition3D.y, pos.z - rt.anchoredPosition3D.z);
		float deltaX = Destination.x - rt.anchoredPosition3D.x;
		float deltaY = Destination.y - rt.anchoredPosition3D.y;
		float deltaZ = Destination.z - rt.anchoredPosition3D.z;
		
		// Arrival is measured against the destination itself, not the sliding target, and
		// comparing squared distances avoids a square root.
		if ((deltaX * deltaX + deltaY * deltaY + deltaZ * deltaZ < _destroyDistSquared) || deltaY < 0)
		{
			var effect = Instantiate(DestroyEffect, transform.parent);
			effect.transform.localScale = Vector3.one;
			
			effect.transform.position = transform.position;
			
			Destroy(effect, EffectDuration);
			Destroy(this.gameObject);
			
			return;
		}

		direction = direction.normalized * (Speed * Time.deltaTime);

		rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x + direction.x, rt.anchoredPosition3D.y + direction.y, rt.anchoredPosition3D.z + direction.z);

		time += Time.deltaTime;
	}
	
	public void Initialize(Vector3 destination, Vector3 midDestination, float speed, float destroyDistance, float blendTime)
	{
		rt = transform as RectTransform;
		Destination = destination;
		DestroyDistance = destroyDistance;
		Speed = speed;
		BlendTime = blendTime;
		MidDestination = midDestination;
		_destroyDistSquared = DestroyDistance * DestroyDistance;

	}
}
