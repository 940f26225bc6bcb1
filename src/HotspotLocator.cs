/*
 * Resolves world positions and rotations of named attachment points on units. When a source has no
 * specific hotspot, it falls back to the source's own position raised by a per-hotspot vertical
 * offset, which is read from design data at injection. Requests for the Core hotspot are
 * redirected from a living unit to its team's core through the battle state. The random variants
 * find a child transform of the source whose name is contained in the requested parent name. They
 * then return its children's positions or rotations: all of them, a shuffled subset of up to
 * count, or a single one picked at random.
 */
using UnityEngine;
using System.Collections;
using Zenject;
using System.Collections.Generic;
using System.Linq;
using System;

public class HotspotLocator : IHotspotLocator
{
	[Inject] private IBattleState BattleState;

	/// <summary>
	/// Filled once in OnInject with one entry per Hotspot value; an entry is 0 when design data has
	/// no value for it.
	/// </summary>
	private readonly Dictionary<Hotspot, float> _defaultYOffsets = new Dictionary<Hotspot, float>();

	public Vector3 GetHotspotLocation(IHotspotSource hotspotSource, Hotspot hotspot, Vector3 defaultOrigin)
	{
		if (hotspot == Hotspot.Core)
		{
			IGameUnit gameUnit = hotspotSource as IGameUnit;
			if (gameUnit.IsAlive())
			{
				Team team = gameUnit.GetComponent<Actor>().Team;
				// The team's core replaces the live unit as the source; if it comes back null, the
				// default origin is used below.
				hotspotSource = BattleState.CoreForTeam(team);
			}
		}
		if (hotspotSource != null)
		{
			// A hotspot defined by the source wins; otherwise the source's position is raised by
			// the design-data offset for that hotspot.
			return hotspotSource.GetHotspot(hotspot) ?? hotspotSource.GetPosition().ShiftY(_defaultYOffsets.GetValue(hotspot));
		}
		return defaultOrigin.ShiftY(_defaultYOffsets.GetValue(hotspot));
	}

	public Quaternion GetHotspotRotation(IHotspotSource hotspotSource, Hotspot hotspot, Quaternion defaultRotation)
	{
		if (hotspot == Hotspot.Core)
		{
			IGameUnit gameUnit = hotspotSource as IGameUnit;
			if (gameUnit.IsAlive())
			{
				Team team = gameUnit.GetComponent<Actor>().Team;
				hotspotSource = BattleState.CoreForTeam(team);
			}
		}
		if (hotspotSource != null)
		{
			// Unlike locations, the rotation fallback adds no offset and uses the source's own
			// rotation.
			return hotspotSource.GetHotspotRotation(hotspot) ?? hotspotSource.GetRotation();
		}
		return defaultRotation;
	}

	public IEnumerable<Vector3> GetAllRandomHotspotLocations(IHotspotSource hotspotSource, string parentName)
	{
		Transform hotspotParent = GetHotspotParent(hotspotSource, parentName);
		if (hotspotParent.IsNull())
		{
			return Enumerable.Empty<Vector3>();
		}
		return hotspotParent.Children().Select(
			t => t.position
		);
	}

	public IEnumerable<Quaternion> GetAllRandomHotspotRotations(IHotspotSource hotspotSource, string parentName)
	{
		Transform hotspotParent = GetHotspotParent(hotspotSource, parentName);
		if (hotspotParent.IsNull())
		{
			return Enumerable.Empty<Quaternion>();
		}
		return hotspotParent.Children().Select(
			t => t.rotation
		);
	}

	public IEnumerable<Vector3> GetRandomHotspotLocations(IHotspotSource hotspotSource, string parentName, int count)
	{
		IEnumerable<Vector3> locations = GetAllRandomHotspotLocations(hotspotSource, parentName);
		if (locations.IsNull())
		{
			return Enumerable.Empty<Vector3>();
		}
		var shuffled = locations.ToList().Shuffle();
		var results = new List<Vector3>();
		// Takes the first count entries of the shuffled list, so a count above the number of
		// children returns all of them, and a count of zero or less returns none.
		for (int i = 0; i < count && i < shuffled.Count; i++)
		{
			results.Add(shuffled[i]);
		}
		return results;
	}

	public IEnumerable<Quaternion> GetRandomHotspotRotations(IHotspotSource hotspotSource, string parentName, int count)
	{
		IEnumerable<Quaternion> locations = GetAllRandomHotspotRotations(hotspotSource, parentName);
		if (locations.IsNull())
		{
			return Enumerable.Empty<Quaternion>();
		}
		var shuffled = locations.ToList().Shuffle();
		var results = new List<Quaternion>();
		for (int i = 0; i < count && i < shuffled.Count; i++)
		{
			results.Add(shuffled[i]);
		}
		return results;
	}

	public Vector3? GetRandomHotspotLocation(IHotspotSource hotspotSource, string parentName)
	{
		Transform hotspotParent = GetHotspotParent(hotspotSource, parentName);
		if (hotspotParent.IsNull())
		{
			return null;
		}
		// Integer Random.Range excludes its upper bound, so the index falls between 0 and
		// childCount - 1.
		Transform hotspot = hotspotParent.GetChild(UnityEngine.Random.Range(0, hotspotParent.childCount));
		return hotspot.transform.position;
	}

	public Quaternion? GetRandomHotspotRotation(IHotspotSource hotspotSource, string parentName)
	{
		Transform hotspotParent = GetHotspotParent(hotspotSource, parentName);
		if (hotspotParent.IsNull())
		{
			return null;
		}
		Transform hotspot = hotspotParent.GetChild(UnityEngine.Random.Range(0, hotspotParent.childCount));
		return hotspot.transform.rotation;
	}

	private Transform GetHotspotParent(IHotspotSource hotspotSource, string parentName)
	{
		if (string.IsNullOrEmpty(parentName))
		{
			throw new ArgumentException("parentName cannot be empty or null", "parentName");
		}
		if (hotspotSource.IsNull())
		{
			return null;
		}
		// A source that is not a Component has no transform to search, so it yields null.
		Component hotspotComponent = hotspotSource as Component;
		if (hotspotComponent.IsNull())
		{
			return null;
		}
		// The match runs in reverse: a child matches when its lowercased name is contained in the
		// lowercased parentName, so a child "Hits" matches parentName "RandomHits"; the first
		// matching child wins.
		return hotspotComponent.transform.Children().FirstOrDefault(t => parentName.ToLower().Contains(t.name.ToLower()));
	}

	[Inject]
	private void OnInject(IDesignDataManager DesignDataManager)
	{
		foreach (Hotspot hotspot in Enum.GetValues(typeof(Hotspot)))
		{
			// The key is "Hotspot.Default" + enum name + "OffsetY", for example
			// Hotspot.DefaultCoreOffsetY for Core.
			_defaultYOffsets[hotspot] = DesignDataManager.GetCachedValue<float>("Hotspot.Default" + hotspot.ToString() + "OffsetY", 0f);
		}
	}
}
