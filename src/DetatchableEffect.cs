using UnityEngine;

/// <summary>
/// An effect that outlives its spawner: Outro detaches it, stops its particles and destroys it
/// once they have faded.
/// </summary>
public class DetatchableEffect : MonoBehaviour
{
	[SerializeField]
	float _outroTime = 2f;

	public void Outro()
	{
		transform.parent = null;
		foreach (var particle in GetComponentsInChildren<ParticleSystem>())
		{
			particle.Stop();
		}
		Destroy(gameObject, _outroTime);
	}
}
