/*
 * Draws a ground circle sized to an ability's reach and keeps it placed on each late update. Show
 * reads targeting flags from the ability data and computes a radius from projectile data or from
 * the IShape components on effect prefabs. If that radius is small it falls back to the hero's
 * reach or 5, then sets CircleMeshGenerator.Radius. OnLateUpdate then follows either the local
 * hero or the cursor's point on the ground, pulled out of blocked areas by AbilityUtility. Show
 * subscribes the late-update callback once, and OnDestroy disposes it.
 */
using UnityEngine;
using System;
using System.Linq;
using UniRx;
using Zenject;

[RequireComponent(typeof(CircleMeshGenerator))]
public class EffectRangeIndicator : MonoBehaviour, IEffectRangeIndicator
{
    [Inject(Id = "FromComponent")] ICircleMeshGenerator CircleMeshGenerator;
    [Inject] IBattleState BattleState;
    [Inject] IBattleGameState BattleGameState;
    [Inject] ICamera Camera;
    [Inject] IDataTableManager DataTableManager;
    [Inject] IAbilityUtility AbilityUtility;
    [Inject(Id = "LateUpdate")] IUpdateManager LateUpdateManager;
    
    /// <summary>
    /// Horizontal plane through the origin; ScreenToWorldPosition intersects camera rays with it to
    /// get the cursor's ground point.
    /// </summary>
    readonly Plane _groundPlane = new Plane(Vector3.up, Vector3.zero);
    /// <summary>
    /// Created on the first Show and kept while hidden; OnLateUpdate returns early whenever the
    /// object is inactive.
    /// </summary>
    IDisposable _updateDisposable;
    GameObject _cursor;

    bool _raycast;
    bool _isWeapon;
    bool _isCasterCentered;
    bool _isSpawnEffect;
    bool _isParatrooper;

    public void Show(AbilityData abilityData, GameObject cursor)
    {
        // Both early returns leave the indicator's current active state and radius unchanged.
        if (LocalHero == null)
        {
            return;
        }

        if (!cursor.IsAlive())
        {
            Debug.LogError("Cursor for effect range indicator is missing");
            return;
        }

        _cursor = cursor;

        _raycast = abilityData.raycast;
        _isWeapon = abilityData.abilityType == AbilityType.Weapon;
        // Any targeting type other than castable or spawnable space centres the circle on the
        // hero; those two follow the cursor instead.
        _isCasterCentered = abilityData.targetingType != TargetingType.CastableSpace &&
                            abilityData.targetingType != TargetingType.SpawnableSpace;
        _isSpawnEffect = abilityData.targetingType == TargetingType.SpawnableSpace;
        _isParatrooper = false;
        // A "paratrooper" id only changes the first flag passed to
        // PullOutOfNoSpellArea_ForCastable in OnLateUpdate.
        if (abilityData.abilityId.Contains("paratrooper"))
        {
            _isParatrooper = true;
        }

        if (_updateDisposable == null)
        {
            _updateDisposable = LateUpdateManager.UpdateAsObservable().Subscribe(_ => OnLateUpdate());
        }

        var range = 0f;

        // A projectile effect assigns range outright, while prefab shapes only raise it, so the
        // final value depends on the order of abilityEffects.
        foreach (var data in abilityData.abilityEffects)
        {
            if (!string.IsNullOrEmpty(data.projectileId))
            {
                var projectileId = data.projectileId;

                // For a comma-separated list only the first id counts, e.g. "a,b" uses "a".
                if (projectileId.Contains(","))
                {
                    projectileId = data.projectileId.Split(',')[0];
                }

                range = CalculateProgectileAbilityRange(projectileId);

                // For hero-centred abilities the hero's own reach is added to the projectile's
                // reach.
                if (_isCasterCentered)
                {
                    range += LocalHeroRange();
                }

            }
            else
            {
                var effectPrefab = Resources.Load(data.prefab, typeof (GameObject)) as GameObject;

                if (effectPrefab != null)
                {
                    var shapes = effectPrefab.GetComponents<IShape>();

                    if (shapes == null ||
                        shapes.Length <= 0)
                    {
                        continue;
                    }

                    foreach (var shape in shapes)
                    {
                        var shapeRange = GetAttackRange(shape);
                        
                        if (shapeRange > range)
                        {
                            range = shapeRange;
                        }
                    }
                }
                else
                {
                    Debug.LogError("Effect prefab is missing");
                }
            }
        }

        // Fallback when no usable range was found, e.g. no shapes on the prefabs gives 0: spawn
        // effects get 5, others the hero's reach.
        if (range < 1)
        {
            if (_isSpawnEffect)
            {
                range = 5;
            }
            else
            {
                range = LocalHeroRange();
            }
        }

        // Only reachable when the hero's reach is itself under 1; the indicator is then hidden
        // rather than drawn tiny.
        if (range < 1)
        {
            gameObject.SetActive(false);
        }
        else
        {
            // Keeps the circle at a height of at least 0.1.
            if (transform.position.y < 0.1f)
            {
                transform.position = new Vector3(transform.position.x, 0.1f, transform.position.z);
            }

            CircleMeshGenerator.Radius = range;
            gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Returns 0 for an unknown projectile id; otherwise it starts from the projectile prefab's
    /// largest shape and raises that by the largest shape on the projectile ability's effect
    /// prefabs.
    /// </summary>
    float CalculateProgectileAbilityRange(string projectileId)
    {
        if (!ProjectileDataTable.ContainsKey(projectileId))
        {
            return 0;
        }

        var projectileData = ProjectileDataTable.GetValue(projectileId);
        var abilityId = projectileData.abilityId;
        var abilityData = AbilityDataTable.GetValue(abilityId);
        var maxRange = GetProjectileRange(projectileData);

        foreach (var data in abilityData.abilityEffects)
        {
            var effectPrefab = Resources.Load(data.prefab, typeof (GameObject)) as GameObject;

            if (effectPrefab != null)
            {
                var shapes = effectPrefab.GetComponents<IShape>();

                if (shapes == null ||
                    shapes.Length <= 0)
                {
                    continue;
                }

                for (int i = 0; i < shapes.Length; i++)
                {
                    var shape = shapes[i];
                    var shapeRange = GetAttackRange(shape);

                    if (shapeRange > maxRange)
                    {
                        maxRange = shapeRange;
                    }   
                }
            }
            else
            {
                Debug.LogError("Effect prefab is missing");
            }
        }

        return maxRange;
    }

    AbilityDataTable AbilityDataTable
    {
        get { return DataTableManager.GetCachedTable<AbilityDataTable>("DataFiles/abilityData.json"); }
    }

    ProjectileDataTable ProjectileDataTable
    {
        get { return DataTableManager.GetCachedTable<ProjectileDataTable>("DataFiles/projectileData.json"); }
    }

    /// <summary>
    /// Attack range plus four RVO radii, e.g. 3 + 0.5 × 4 = 5.
    /// </summary>
    float LocalHeroRange()
    {
        return LocalHero.AttackRange + LocalHero.GetMover().RVOController.radius * 4f;
    }

    /// <summary>
    /// Largest shape reach on the projectile prefab, or 0 when it has no IShape components.
    /// </summary>
    float GetProjectileRange(ProjectileData projectile)
    {
        var prefab = Resources
            .Load(projectile.prefab, typeof (GameObject)) as GameObject;
        
        
        var shapes = prefab.GetComponents<IShape>();
        
        if (shapes.Length == 0)
        {
            return 0;
        }
        
        float projectileRange = 0;
        
        foreach (var shape in shapes)
        {
                var shapeRange = GetAttackRange(shape);
                
                if (projectileRange < shapeRange)
                {
                    projectileRange = shapeRange;
                }
        }

        return projectileRange;
    }

    /// <summary>
    /// Tries Circle, Quadrilateral and Triangle in that order; any other shape contributes 0 and so
    /// never raises a maximum.
    /// </summary>
    float GetAttackRange(IShape attackShape)
    {
        var circle = attackShape as Circle;

        if (circle != null)
        {
            return GetCircleRange(circle);
        }

        var quadrilateral = attackShape as Quadrilateral;

        if (quadrilateral != null)
        {
            return GetQuadrilateralRange(quadrilateral);
        }

        var triangle = attackShape as Triangle;

        if (triangle != null)
        {
            return GetTriangleRange(triangle);
        }

        return 0;
    }

    float GetQuadrilateralRange(Quadrilateral quadrilateral)
    {
        // Takes the smaller of the two offset-plus-length sums, e.g. offset (0, 2) and length 4
        // give min(4, 6) = 4.
        return Mathf.Min(Mathf.Abs(quadrilateral.Offset.x + quadrilateral.Length), Mathf.Abs(quadrilateral.Offset.y + quadrilateral.Length));
    }

    float GetCircleRange(Circle circle)
    {
        // Radius plus the offset's MagApprox_XZ length, so an off-centre circle counts as reaching
        // further, e.g. radius 2 with offset length 3 gives about 5.
        return circle.Radius + circle.Offset.MagApprox_XZ();
    }
		
    float GetTriangleRange(Triangle triangle)
    {
	    return triangle.Length;
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hidden at start so nothing shows until Show activates it.
    /// </summary>
    void Start()
    {
        Hide();
    }

    void OnDestroy()
    {
        if (_updateDisposable != null)
        {
            _updateDisposable.Dispose();
        }
    }

    void OnLateUpdate()
    {
        if (!gameObject.activeSelf || LocalHero == null)
        {
            return;
        }

        // A hero-centred circle is re-snapped to the hero every frame, so the height set in Show
        // does not persist here.
        if (_isCasterCentered)
        {
            transform.position = LocalHero.GetPosition();
        }
        else
        {
            if (!_cursor.IsAlive())
            {
                return;
            }

            // The cursor's transform position is treated as a screen position and projected onto
            // the ground plane.
            var worldPosition = ScreenToWorldPosition(_cursor.transform.position);

            if (worldPosition.HasValue)
            {
                Vector3? validPosition = worldPosition;
                if (!_isCasterCentered)
                {
                    // Weapons and castables use separate adjustments; raycast abilities are pulled
                    // out of colliding areas, others out of no-spell areas.
                    if (_isWeapon)
                    {
                        if (_raycast)
                        {
                            validPosition = AbilityUtility.PullOutOfCollidingArea_ForWeapon(worldPosition);
                        }
                        else
                        {
                            validPosition = AbilityUtility.PullOutOfNoSpellArea_ForWeapon(worldPosition);
                        }
                    }
                    else
                    {
                        if (_raycast)
                        {
                            validPosition = AbilityUtility.PullOutOfCollidingArea_ForCastable(worldPosition);
                        }
                        else
                        {
                            if(_isParatrooper)
                            {
                                validPosition = AbilityUtility.PullOutOfNoSpellArea_ForCastable(worldPosition, true, false);
                            }
                            else
                            {
                                validPosition = AbilityUtility.PullOutOfNoSpellArea_ForCastable(worldPosition, false, false);
                            }
                        }
                    }
                }

                // When no valid position comes back, the circle stays where it was last frame.
                if (validPosition.HasValue)
                {
                    transform.position = validPosition.Value;
                }
            }
        }
    }

    /// <summary>
    /// Returns null for null input or when the ray misses the ground plane, for example when it
    /// runs parallel to it or points away from it.
    /// </summary>
    Vector3? ScreenToWorldPosition(Vector3? screenPosition)
    {
        if (!screenPosition.HasValue)
        {
            return null;
        }

        var ray = Camera.main.ScreenPointToRay(screenPosition.Value);
        
        float rayDistance;
        if (!_groundPlane.Raycast(ray, out rayDistance))
        {
            Debug.LogWarning("No raycast hit");
            return null;
        }
        return ray.GetPoint(rayDistance);
    }

    /// <summary>
    /// Looked up on every access, so it can become null mid-battle; Show and OnLateUpdate both
    /// check for that.
    /// </summary>
    IHero LocalHero
    {
        get { return BattleState.HeroForTeam(BattleGameState.LocalTeam); }
    }
}
