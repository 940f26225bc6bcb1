/*
 * Makes a unit invisible while the condition is active. It disables the health bar and the mesh,
 * skinned mesh, trail and sprite renderers, stops particle systems whose names contain "buff", and
 * clears CanBeTargeted. While the unit is invisible, a per-frame subscription keeps re-hiding
 * particles, trails and sprites that appear later. Removal cancels that subscription, re-enables
 * those components, restarts the buff particles and shows an uncloak effect. The effect prefab is
 * loaded at injection and instantiated as a child when Target is set, so injection must come
 * before Target.
 */
using System;
using UnityEngine;
using UniRx;
using UnityEngine.SceneManagement;
using Zenject;

// ReSharper disable once CheckNamespace
public class StatusCondition_Invisible : IStatusConditionHandler
{
	private IGameUnit GameUnit;
	private Transform GameUnitTransform;
	private GameObject _uncloakPrefab;
	/// <summary>
	/// Child effect created in the Target setter. It stays inactive except after a removal on a
	/// living unit.
	/// </summary>
	private GameObject _uncloakObject;
	private bool _isInvisible;
	private IDisposable _updateDisposable;

	[Inject]
	private IDataTableManager DataTableManager;

	[Inject]
	private IUnityObjectManager UnityObjectManager;

	[Inject]
	private IResourceManager ResourceManager;

	[Inject]
	private IDesignDataManager DesignDataManager;

	[Inject]
	private IUpdateManager UpdateManager;

	#region IStatusConditionHandler implementation

	public StatusConditionType StatusConditionType
	{
		get
		{
			return StatusConditionType.Invisible;
		}
	}

	public GameObject Target
	{
		set
		{
			GameUnit = value.GetComponent<IGameUnit>();
			GameUnitTransform = value.transform;

			_uncloakObject = UnityObjectManager.Instantiate(_uncloakPrefab, GameUnitTransform);
			_uncloakObject.SetActive(false);
			_uncloakObject.transform.ClearLocalPositionAndRotation();
		}
	}

	public void AddCondition(StatusConditionParameters parameters)
	{
		StatusConditionTypeData statusConditionTypeData = StatusConditionUtils.GetStatusConditionTypeData(DataTableManager, parameters.StatusConditionId, StatusConditionType);
		if(!statusConditionTypeData.applyTo[GameUnit.UnitType])
		{
			return;
		}

		// Set before the liveness check, so a dead unit is flagged invisible but nothing is hidden
		// and no per-frame update starts.
		_isInvisible = true;

		if (GameUnit.IsAlive())
		{
			var healthBar = GameUnitTransform.GetComponentInChildren<HealthBar>();
			healthBar.enabled = false;

			var meshRenderers = GameUnitTransform.GetComponentsInChildren<MeshRenderer>();
			foreach(var meshRenderer in meshRenderers)
			{
				meshRenderer.enabled = false;
			}

			var skinnedMeshRenderers = GameUnitTransform.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach(var skinnedMeshRenderer in skinnedMeshRenderers)
			{
				skinnedMeshRenderer.enabled = false;
			}

			var particleSystems = GameUnitTransform.GetComponentsInChildren<ParticleSystem>();
			foreach(var particles in particleSystems)
			{
				// Only playing particle systems whose GameObject name contains "buff" are cleared
				// and stopped; other effects keep running.
				if (particles.isPlaying == true && particles.gameObject.name.Contains("buff"))
				{
					particles.Clear();
					particles.Stop();
				}
			}

			var trailRenderers = GameUnitTransform.GetComponentsInChildren<TrailRenderer>();
			foreach(var trail in trailRenderers)
			{
				if (trail.enabled)
				{
					trail.enabled = false;
				}
			}

			var spriteRenderers = GameUnitTransform.GetComponentsInChildren<SpriteRenderer>();
			foreach(var spriteRenderer in spriteRenderers)
			{
				if (spriteRenderer.enabled)
				{
					spriteRenderer.enabled = false;
				}
			}

			_uncloakObject.SetActive(false);

			(GameUnit as Actor).CanBeTargeted = false;

			// Dropping any earlier subscription first keeps a repeated AddCondition from running
			// OnUpdate twice per frame.
			Dispose();
			_updateDisposable = UpdateManager.UpdateAsObservable().Subscribe(_ => OnUpdate());
		}
	}

	public void RemoveCondition(StatusConditionParameters parameters)
	{
		_isInvisible = false;

		Dispose();

		if (GameUnit.IsAlive())
		{
			var healthBar = GameUnitTransform.GetComponentInChildren<HealthBar>();
			healthBar.enabled = true;

			// Every mesh and skinned mesh renderer found is enabled here, whatever its state was
			// before the unit was hidden.
			var meshRenderers = GameUnitTransform.GetComponentsInChildren<MeshRenderer>();
			foreach(var meshRenderer in meshRenderers)
			{
				meshRenderer.enabled = true;
			}

			var skinnedMeshRenderers = GameUnitTransform.GetComponentsInChildren<SkinnedMeshRenderer>();
			foreach(var skinnedMeshRenderer in skinnedMeshRenderers)
			{
				skinnedMeshRenderer.enabled = true;
			}

			var particleSystems = GameUnitTransform.GetComponentsInChildren<ParticleSystem>();
			foreach(var particles in particleSystems)
			{
				if (particles.isPlaying == false && particles.gameObject.name.Contains("buff"))
				{
					particles.Play();
				}
			}
			
			var trailRenderers = GameUnitTransform.GetComponentsInChildren<TrailRenderer>();
			foreach(var trail in trailRenderers)
			{
				if (!trail.enabled)
				{
					trail.enabled = true;
				}
			}

			var spriteRenderers = GameUnitTransform.GetComponentsInChildren<SpriteRenderer>();
			foreach(var spriteRenderer in spriteRenderers)
			{
				if (!spriteRenderer.enabled)
				{
					spriteRenderer.enabled = true;
				}
			}

			// The uncloak effect is left active, and this handler only turns it off again in the
			// next AddCondition on a living unit.
			_uncloakObject.SetActive(true);

			(GameUnit as Actor).CanBeTargeted = true;
		}
	}

	/// <summary>
	/// Ends only the per-frame subscription. It shares the name of IDisposable.Dispose, but this
	/// class does not implement that interface.
	/// </summary>
	private void Dispose()
	{
		if (_updateDisposable != null)
		{
			_updateDisposable.Dispose();
			_updateDisposable = null;
		}
	}

	void OnUpdate()
	{
		// Re-hides buff particles, trails and sprites every frame, so ones started or enabled
		// after AddCondition stay hidden. Mesh renderers and the health bar are not rechecked.
		if (_isInvisible == true)
		{
			var particleSystems = GameUnitTransform.GetComponentsInChildren<ParticleSystem>();
			foreach(var particles in particleSystems)
			{
				if (particles.isPlaying && particles.gameObject.name.Contains("buff"))
				{
					particles.Clear();
					particles.Stop();
				}
			}
			
			var trailRenderers = GameUnitTransform.GetComponentsInChildren<TrailRenderer>();
			foreach(var trail in trailRenderers)
			{
				if (trail.enabled)
				{
					trail.enabled = false;
				}
			}
			
			var spriteRenderers = GameUnitTransform.GetComponentsInChildren<SpriteRenderer>();
			foreach(var spriteRenderer in spriteRenderers)
			{
				if (spriteRenderer.enabled)
				{
					spriteRenderer.enabled = false;
				}
			}
		}
	}

	#endregion

	#region DI

	[Inject]
	private void OnInject()
	{
		// Runs during injection, before Target is set, so the prefab is loaded by the time the
		// setter instantiates it. With an empty path, no prefab is loaded.
		var uncloakPrefabPath = DesignDataManager.GetCachedValue<string>("Uncloak.EffectPrefabPath");
		if (!string.IsNullOrEmpty (uncloakPrefabPath)) {
			_uncloakPrefab = ResourceManager.LoadAsset<GameObject> (uncloakPrefabPath);
		}
		_isInvisible = false;
	}

	#endregion

	void OnDestroy()
	{
		Dispose();
	}
}
