/*
 * Switches a hero between its living, ghost and respawning looks. OnInject pre-caches the effect
 * prefabs and hooks spawn and despawn. Each Initialize subscribes to death, resurrection and match
 * end, then creates three inactive child effect objects. On death the unit is ghosted and the
 * camera blends to the death grading. Near the respawn time the unit is hidden and the camera
 * moves to the team's core. After resurrection, once health is above zero, the original materials
 * and camera return. After Disable, the unit is hidden instead of ghosted and the camera is left
 * alone.
 */
using Zenject;
using UniRx;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

[RequireComponent(typeof(Entity))]
[RequireComponent(typeof(UnitAvoidance))]
[RequireComponent(typeof(EntityHeroHealth))]
public class UnitGhostEffects : MonoBehaviour {

    /// <summary>
    /// False from StartEffects until StopEffects. It also decides whether StartGhostEffect records
    /// original materials, so a repeated StartEffects while ghosted does not store ghost materials
    /// as the originals.
    /// </summary>
    public bool Visible = true;

    [Header("Respawning")]
    [SerializeField] private float _respawnStartDelay = 10;
    [SerializeField] private float _respawnEndDelay = 10;
    [SerializeField] private float _respawnTimeCap = 240f;
    [SerializeField] private float _respawnDeathCameraBlendTime = 1f;
    [SerializeField] private float _respawnReviveCameraBlendTime = 0.2f;
    [SerializeField] private Easing.Function _respawnCameraBlendEasing = Easing.Function.QuadraticEaseOut;
    [SerializeField] private Easing.Function _respawnEaseFunction = Easing.Function.Linear;
    
    [HideInInspector][SerializeField] private GameObject _deathEffectPrefab;
    [HideInInspector][SerializeField] private GameObject _deathIntroPrefab;
    [HideInInspector][SerializeField] private GameObject _deathSpawnPrefab;
    [HideInInspector][SerializeField] private Material _ghostMaterial;
    private ParticleSystem _ghostParticleEffect;
    private ParticleSystem _deathParticleEffect;
    private ParticleSystem _respawnParticleEffect;
    /// <summary>
    /// Particle systems stopped by HideUnit, kept so that RevealUnit restarts exactly those.
    /// </summary>
    private readonly List<ParticleSystem> _hiddenParticleSystems = new List<ParticleSystem>();
    /// <summary>
    /// Original shared material arrays per renderer, captured while the unit was visible and put
    /// back by StopGhostEffect.
    /// </summary>
    private readonly Dictionary<Renderer, Material[]> _nonGhostMaterials = new Dictionary<Renderer, Material[]>();

    [Inject(Id = "FromChildren")]
    IHealthBar HealthBar;

    [Inject(Id = "FromComponent")]
    IEntity Entity;

    [Inject(Id = "FromComponent")]
    IEntityHeroHealth EntityHealth;

    [Inject(Id = "FromComponent")]
    IHeroReviveComponent HeroReviveComponent;

    [Inject(Id = "FromComponent")]
    IUnitAvoidance UnitAvoidance;

    [Inject]
    IFollowCameraController FollowCameraController;

    [Inject]
    IBattleGameState BattleGameState;

    [Inject]
    IBattleState BattleState;

    [Inject]
    IUnityObjectManager UnityObjectManager;

    [Inject]
    IUpdateManager UpdateManager;

    const string kdeathAudioID = "battle_PlayerDeath";
    const string kspawnAudioID = "battle_PlayerSpawn";
    const string kdeathLoopAudioID = "battle_DeathLoop";

    CompositeDisposable _disposables;
    IDisposable _cacheDisposable;
    /// <summary>
    /// Seconds before respawn at which GetReadyToRespawn runs.
    /// </summary>
    private const float CLOSE_TO_RESPAWN_TIME = 2.0f;

    /// <summary>
    /// Set by Initialize and cleared by Disable when the match ends. When false, ghosting and all
    /// camera changes are skipped.
    /// </summary>
    private bool _enabled;

    public void Disable() {
        _enabled = false;
    }

    private void StartDeathEffects()
    {
        // Other agents stop steering around the dead hero, while it still avoids them.
        UnitAvoidance.OthersAvoidThis = false;
        StartEffects();

        StartCameraEffects(1f, _respawnDeathCameraBlendTime);

        // Ties GetReadyToRespawn to the IsCloseToRespawnTime predicate through UpdateManager. The
        // subscription sits in _disposables, so Despawn cancels it.
        UpdateManager.WhenAsObservable(IsCloseToRespawnTime).Subscribe(_ => GetReadyToRespawn()).AddTo(_disposables);
    }


    private bool IsCloseToRespawnTime() {
        float? respawnTime = HeroReviveComponent.TimeUntilRespawn();
        // A null time, meaning no respawn is pending, gives false. Example: 1.5 or 2.0 seconds
        // gives true, and 2.5 gives false.
        return respawnTime.HasValue && respawnTime.Value <= CLOSE_TO_RESPAWN_TIME;
    }

    private void StopDeathEffects()
    {
        UnitAvoidance.OthersAvoidThis = true;
        StopEffects();

        StartCameraEffects(0, _respawnReviveCameraBlendTime);
    }

    /// <summary>
    /// A blend of 1 means the death grading and 0 means normal. The call does nothing when
    /// disabled, when there is no main camera, or when that camera lacks a LutifyBlender.
    /// </summary>
    void StartCameraEffects(float blend, float time)
    {
        if (!_enabled) {
            return;
        }

        if (Camera.main == null) {
            return;
        }

        var camera = Camera.main.GetComponent<LutifyBlender>();
        if (camera == null) {
            return;
        }

        camera.BlendEasing   = _respawnCameraBlendEasing;
        camera.BlendOverTime(blend, time);
    }

    private void OnRevive()
    {
        // Health must reach at least 0.0001 before the death effects stop, so a value at zero does
        // not count as alive.
        const float epsilon = .0001f;
        UpdateManager.WhenAsObservable(() => EntityHealth.CurrentHealth >= epsilon).Subscribe(_ => StopDeathEffects()).AddTo(_disposables);
    }

    [Inject]
    void OnInject()
    {
        // Pre-caches the three prefabs so that Initialize can instantiate them; the handle is
        // disposed in OnDestroy.
        _cacheDisposable = UnityObjectManager.Cache(new GameObject[]
                                {
                                    _deathEffectPrefab,
                                    _deathIntroPrefab,
                                    _deathSpawnPrefab,
                                }).Subscribe();

        Entity.OnInitialized += Initialize;
        Entity.OnDespawn += Despawn;

    }

    private void Initialize(System.Object parameters)
    {
        // A fresh composite each spawn is needed because Despawn disposes the previous one, and a
        // disposed CompositeDisposable immediately disposes anything added to it.
        _disposables = new CompositeDisposable();
        EntityHealth.GetDiedAsObservable().Subscribe(_ => StartDeathEffects()).AddTo(_disposables);
        EntityHealth.GetResurectedAsObservable().Subscribe(_ => OnRevive()).AddTo(_disposables);
        BattleGameState.ObserveMatchEnded().Subscribe(_ => Disable()).AddTo(_disposables);

        var deathEffect = UnityObjectManager.Instantiate(_deathEffectPrefab);
        var deathIntroEffect = UnityObjectManager.Instantiate(_deathIntroPrefab);
        var spawnEffect = UnityObjectManager.Instantiate(_deathSpawnPrefab);

        // With worldPositionStays false, each effect keeps its prefab-local offset under the unit.
        deathEffect.transform.SetParent(transform, false);
        deathIntroEffect.transform.SetParent(transform, false);
        spawnEffect.transform.SetParent(transform, false);

        deathEffect.SetActive(false);
        deathIntroEffect.SetActive(false);
        spawnEffect.SetActive(false);

        _ghostParticleEffect = deathEffect.GetComponent<ParticleSystem>();
        _deathParticleEffect = deathIntroEffect.GetComponent<ParticleSystem>();
        _respawnParticleEffect = spawnEffect.GetComponent<ParticleSystem>();

        _enabled = true;
    }

    private void Despawn()
    {
        if (_disposables != null) {
			_disposables.Dispose();
		}
    }

    private void OnDestroy()
    {
        //Clean up in editiornmod when dispose does not get called
        _cacheDisposable.Dispose();
    }

    /// <summary>
    /// All three effect objects are activated, but the respawn effect is stopped at once; it only
    /// plays from StopEffects.
    /// </summary>
    public void StartEffects()
    {
        _ghostParticleEffect.gameObject.SetActive(true);
        _deathParticleEffect.gameObject.SetActive(true);
        _respawnParticleEffect.gameObject.SetActive(true);

        HealthBar.Disable();

        _respawnParticleEffect.Stop();

        IEnumerable<Renderer> meshesToApply = FindMeshesToApplyEffects();

        // After the match has ended, the unit is simply hidden rather than given ghost materials.
        if (_enabled) {
            StartGhostEffect(meshesToApply);
        }
        else {
            HideUnit(meshesToApply);
        }

        _deathParticleEffect.Play();

        Visible = false;
    }

    IEnumerable<Renderer> FindMeshesToApplyEffects()
    {
        return GetComponentsInChildren<Renderer>().Where(r => r is MeshRenderer || r is SkinnedMeshRenderer);
    }

    public void StopEffects()
    {
        HealthBar.Enable();

        RevealUnit();
        // Only when enabled is the camera pointed back at the local team's hero; a hero on any
        // team triggers this.
        if (_enabled) {
            StopGhostEffect();
            FollowCameraController.ResetTargetTransitionTime();
            FollowCameraController.FollowTarget = BattleState.HeroForTeam(BattleGameState.LocalTeam);
        }
        _deathParticleEffect.Stop();
        _respawnParticleEffect.Play();

        Visible = true;
    }

    /// <summary>
    /// Re-enables every mesh and skinned mesh renderer, not only those hidden earlier. The null
    /// check skips particle systems destroyed since they were hidden.
    /// </summary>
    private void RevealUnit()
    {
        IEnumerable<Renderer> meshesToApply = GetComponentsInChildren<Renderer>().Where(r => r is MeshRenderer || r is SkinnedMeshRenderer);

        foreach (var mesh in meshesToApply) {
            mesh.enabled = true;
        }

        foreach (var particleSystem in _hiddenParticleSystems) {
            if (particleSystem != null) particleSystem.Play();
        }

        _hiddenParticleSystems.Clear();
    }

    private void HideUnit( IEnumerable<Renderer> meshesToApply)
    {
        foreach (var mesh in meshesToApply) {
            mesh.enabled = false;
        }

        // The list is rebuilt on each call. Only systems that are alive and playing are recorded,
        // so systems already stopped stay stopped after RevealUnit.
        _hiddenParticleSystems.Clear();
        foreach (var particleSystem in GetComponentsInChildren<ParticleSystem>().Where(p => p.IsAlive() && p.isPlaying)) {
            _hiddenParticleSystems.Add(particleSystem);
            particleSystem.Stop();
        }
    }

    private void StartGhostEffect(IEnumerable<Renderer> meshesToApply)
    {
        // Originals are captured only while visible; a second ghosting call keeps the first
        // capture.
        if (Visible) {
            _nonGhostMaterials.Clear();
        }

        foreach (var mesh in meshesToApply) {
            if (mesh.gameObject.name == "gen_shadowblob_01_mdl") {
                mesh.enabled = false;
            }

            if (Visible) {
                _nonGhostMaterials[mesh] = mesh.sharedMaterials;
            }

            // Every material slot receives the ghost material, so the slot count matches the
            // original array.
            Material[] newMaterials = new Material[mesh.sharedMaterials.Length];
            for (int i = 0; i < mesh.sharedMaterials.Length; i++) {
                newMaterials[i] = _ghostMaterial;
            }

            mesh.sharedMaterials = newMaterials;
        }

        _ghostParticleEffect.Play();
    }

    private void StopGhostEffect()
    {
        // Restores the captured arrays and re-enables the shadow blob. The dictionary is kept
        // until the next capture clears it.
        foreach (KeyValuePair<Renderer, Material[]> kvp in _nonGhostMaterials) {
            Renderer mesh = kvp.Key;
            if (mesh.gameObject.name == "gen_shadowblob_01_mdl") {
                mesh.enabled = true;
            }

            mesh.sharedMaterials = kvp.Value;
        }
        _ghostParticleEffect.Stop();
    }

    private void GetReadyToRespawn()
    {
        // The original materials are restored before hiding, so the later RevealUnit shows the
        // real look. The camera pans to the team core over the remaining respawn time, for example
        // 1.6 seconds, or 0.7 seconds when no time is reported.
        if (_enabled) {
            StopGhostEffect();
            HideUnit(FindMeshesToApplyEffects());
            _deathParticleEffect.Play();

            float? respawnTime = HeroReviveComponent.TimeUntilRespawn();
            FollowCameraController.TargetTransitionTime = respawnTime.HasValue ? respawnTime.Value : 0.7f;
            FollowCameraController.FollowTarget = BattleState.CoreFocusForTeam(BattleGameState.LocalTeam);
        }
    }
}
