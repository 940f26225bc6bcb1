/*
 * Looks up status-condition entries in a JSON data table and keeps effect prefabs on a target in
 * step with whichever entries currently dominate. Each container keeps its entries in a dictionary
 * keyed by status condition id. It picks the strongest entries for the target actor's unit type,
 * respawns their prefabs through UpdateStatusConditionTypeDataObject when that choice changes, and
 * publishes the resulting value through a UniRx observable. Target must be set, with an IActor
 * component, before AddValue or RemoveValue, because every refresh reads its unit type. The
 * [Inject] managers must be filled in by Zenject before use.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;
using Zenject;

public static class StatusConditionUtils
{
    public static StatusConditionData GetStatusConditionData(IDataTableManager dataTableManager, string statusConditionId)
    {
        var table = dataTableManager.GetCachedTable<StatusConditionDataTable>("DataFiles/statusConditionData.json");
        return table.GetValue(statusConditionId);
    }

    public static StatusConditionTypeData GetStatusConditionTypeData(IDataTableManager dataTableManager, string statusConditionId, StatusConditionType statType)
    {
        var data = GetStatusConditionData(dataTableManager, statusConditionId);
        // If the condition id has no data, data is null and this line throws.
        return data.statusConditionTypes.GetValue(statType);
    }

    /// <summary>
    /// The ref array is the caller's own field. Its old instances are destroyed first, and it is
    /// reset to null before anything new is built. As a result, passing null data or an empty
    /// prefabPath leaves the caller holding null instead of references to destroyed objects.
    /// </summary>
    public static void UpdateStatusConditionTypeDataObject(
        IResourceManager resourceManager,
        IUnityObjectManager unityObjectManager,
        StatusConditionTypeData data, Transform parent, ref GameObject[] objs)
    {
        // 一旦破棄
        if (objs != null)
        {
            foreach (var obj in objs)
                unityObjectManager.Destroy(obj);
            objs = null;
        }

        if (data != null && !string.IsNullOrEmpty(data.prefabPath))
        {
            // The prefab is loaded once and instantiated once per attach point.
            var prefab = resourceManager.LoadAsset(data.prefabPath);
            var create = Functional.Lambda((Transform p) =>
            {
                var o = unityObjectManager.Instantiate(prefab, p);
                o.transform.ClearLocalPositionAndRotation();
                return o;
            });

            var objlst = new List<GameObject>();
            // With no hotspots listed, a single instance goes directly under parent.
            if (data.hotspots == null || data.hotspots.Count == 0)
            {
                objlst.Add(create(parent));
            }
            else
            {
                foreach (var hotspot in data.hotspots)
                {
                    // The node name is "hotspot_" plus the lowercased hotspot name, e.g. a hotspot
                    // named "Chest" looks for "hotspot_chest". A node that is not found falls back
                    // to parent, and a listed duplicate gives a second instance at the same node.
                    var hostspotNodeName = $"hotspot_{hotspot.ToString().ToLower()}";
                    var hotspotObj = parent.FindInChildren(hostspotNodeName);
                    if (hotspotObj.IsNull())
                        hotspotObj = parent;
                    objlst.Add(create(hotspotObj));
                }
            }
            objs = objlst.ToArray();
        }
    }

    /// <summary>
    /// Tracks the most negative and the most positive amount among active conditions, with a
    /// separate effect object set and a separate event for each. Zero is neutral and is never
    /// chosen.
    /// </summary>
    public class MinMaxContainer
    {
        /// <summary>
        /// Dictionary.Add throws on a repeated id, so each condition must be removed before it is
        /// added again. Removing an absent id does nothing, but still refreshes.
        /// </summary>
        private Dictionary<string, StatusConditionTypeData> _minMaxes = new Dictionary<string, StatusConditionTypeData>();

        private StatusConditionTypeData _minData = null;
        private StatusConditionTypeData _maxData = null;
        private GameObject[] _minDataObjects = null;
        private GameObject[] _maxDataObjects = null;

        [Inject] private IDataTableManager DataTableManager;
        [Inject] private IUnityObjectManager UnityObjectManager;
        [Inject] private IResourceManager ResourceManager;

        public GameObject Target { private get; set; }


        public void AddValue(StatusConditionParameters parameters, StatusConditionType statusConditionType)
        {
            var statusConditionId = parameters.StatusConditionId;
            var data = GetStatusConditionTypeData(
                DataTableManager,
                statusConditionId,
                statusConditionType);
            _minMaxes.Add(statusConditionId, data);
            Refresh();
        }

        public void RemoveValue(StatusConditionParameters parameters)
        {
            var statusConditionId = parameters.StatusConditionId;
            _minMaxes.Remove(statusConditionId);
            Refresh();
        }

        private event System.Action<float?> OnMinChanged;
        /// <summary>
        /// Each subscription attaches a handler to the private event, and disposing it detaches the
        /// handler. The value is null when no negative entry remains.
        /// </summary>
        public IObservable<float?> MinChanged()
        {
            return Observable.FromEvent<float?>(
                e => OnMinChanged += e,
                e => OnMinChanged -= e);
        }
        private event System.Action<float?> OnMaxChanged;
        public IObservable<float?> MaxChanged()
        {
            return Observable.FromEvent<float?>(
                e => OnMaxChanged += e,
                e => OnMaxChanged -= e);
        }

        private void Refresh()
        {
            // Min and max refresh independently, so only the side whose chosen entry changed
            // rebuilds its objects and notifies.
            RefreshMinValue();
            RefreshMaxValue();
        }

        private void RefreshMinValue()
        {
            var min = GetMinValue();
            // The entry is compared with ==, not by amount. Switching to another entry with the
            // same amount still respawns and notifies, while a change of the target's unit type
            // alone is not noticed until the set changes.
            if (min == _minData) return;

            _minData = min;
            UpdateStatusConditionTypeDataObject(
                ResourceManager,
                UnityObjectManager,
                _minData,
                Target.transform,
                ref _minDataObjects);

            OnMinChanged.SafeEvaluate(GetAmount(_minData));
        }

        private void RefreshMaxValue()
        {
            var max = GetMaxValue();
            if (max == _maxData) return;

            _maxData = max;
            UpdateStatusConditionTypeDataObject(
                ResourceManager,
                UnityObjectManager,
                _maxData, 
                Target.transform, 
                ref _maxDataObjects);

            OnMaxChanged.SafeEvaluate(GetAmount(_maxData));
        }

        private float? GetAmount(StatusConditionTypeData data)
        {
            // Null data gives null, which tells subscribers that the effect is gone.
            if (data == null) return null;

            var unitType = Target.GetComponent<IActor>().UnitType;
            return data.amount[unitType];
        }

        private StatusConditionTypeData GetMinValue()
        {
            if (_minMaxes.Count == 0) return null;

            var unitType = Target.GetComponent<IActor>().UnitType;

            // Example: amounts {-3, 2} give a min of -3 and a max of 2, while {1, 2} give no min,
            // because 1 is not below zero.
            var minData = _minMaxes.Values.ByMin(d => d.amount[unitType]);
            if (minData.amount[unitType] >= 0) return null;
            return minData;
        }

        private StatusConditionTypeData GetMaxValue()
        {
            if (_minMaxes.Count == 0) return null;

            var unitType = Target.GetComponent<IActor>().UnitType;

            var maxData = _minMaxes.Values.ByMax(d => d.amount[unitType]);
            if (maxData.amount[unitType] <= 0) return null;
            return maxData;
        }
    }

    /// <summary>
    /// Combines multiplier conditions. It keeps only the strongest reduction below 1 and the
    /// strongest boost above 1, and emits their product.
    /// </summary>
    public class MultiplierContainer
    {
        private Dictionary<string, StatusConditionTypeData> _multipliers = new Dictionary<string, StatusConditionTypeData>();

        private StatusConditionTypeData _minData = null;
        private StatusConditionTypeData _maxData = null;
        private GameObject[] _minDataObjects = null;
        private GameObject[] _maxDataObjects = null;

        private float? _currentMultiplier = null;

        [Inject] private IDataTableManager DataTableManager;
        [Inject] private IUnityObjectManager UnityObjectManager;
        [Inject] private IResourceManager ResourceManager;

        public GameObject Target { private get; set; }


        public void AddValue(StatusConditionParameters parameters, StatusConditionType statusConditionType)
        {
            var statusConditionId = parameters.StatusConditionId;
            var data = GetStatusConditionTypeData(
                DataTableManager,
                statusConditionId,
                statusConditionType);
            // A repeated id is ignored here instead of throwing, although the table lookup above
            // still runs.
            if (!_multipliers.ContainsKey(statusConditionId))
            {
                _multipliers.Add(statusConditionId, data);
                Refresh();
            }
        }

        public void RemoveValue(StatusConditionParameters parameters)
        {
            var statusConditionId = parameters.StatusConditionId;
            if (_multipliers.ContainsKey(statusConditionId))
            {
                _multipliers.Remove(statusConditionId);
                Refresh();
            }
        }

        private event System.Action<float> OnMultiplierChanged;
        public IObservable<float> MultiplierChanged()
        {
            return Observable.FromEvent<float>(
                e => OnMultiplierChanged += e,
                e => OnMultiplierChanged -= e);
        }


        private void Refresh()
        {
            var min = GetMinValue();
            var max = GetMaxValue();
            // Returns early only when neither choice changed. Otherwise both object sets are
            // destroyed and rebuilt, including the side that stayed the same.
            if (min == _minData && max == _maxData) return;

            _minData = min;
            UpdateStatusConditionTypeDataObject(
                ResourceManager,
                UnityObjectManager,
                _minData, 
                Target.transform, 
                ref _minDataObjects);
            _maxData = max;
            UpdateStatusConditionTypeDataObject(
                ResourceManager,
                UnityObjectManager,
                _maxData, 
                Target.transform, 
                ref _maxDataObjects);

            // This must run after _minData and _maxData are assigned, since the product reads
            // them.
            var multiplier = CalculateMultiplier();
            // The first computed value is always emitted, because _currentMultiplier starts as
            // null. Later values are emitted only when they differ. Example: replacing a 2.0 boost
            // with another 2.0 entry respawns the effects but raises no event.
            if (_currentMultiplier != null &&
                multiplier == _currentMultiplier)
            {
                return;
            }
            else
            {
                _currentMultiplier = multiplier;
            }

            OnMultiplierChanged.SafeEvaluate(multiplier);
        }

        private float CalculateMultiplier()
        {
            // With no entries the result stays 1. Example: boosts 1.5 and 2.0 plus a reduction of
            // 0.5 give 2.0 × 0.5 = 1.0, and the 1.5 entry is ignored.
            var multiplier = 1f;
            var unitType = Target.GetComponent<IActor>().UnitType;

            if (_maxData != null)
                multiplier *= _maxData.amount[unitType];

            if (_minData != null)
                multiplier *= _minData.amount[unitType];

            return multiplier;
        }

        private StatusConditionTypeData GetMinValue()
        {
            if (_multipliers.Count == 0) return null;

            var unitType = Target.GetComponent<IActor>().UnitType;

            var minData = _multipliers.Values.ByMin(d => d.amount[unitType]);
            // An amount of exactly 1 is neutral and is chosen neither as min nor as max.
            if (minData.amount[unitType] >= 1) return null;
            return minData;
        }

        private StatusConditionTypeData GetMaxValue()
        {
            if (_multipliers.Count == 0) return null;

            var unitType = Target.GetComponent<IActor>().UnitType;

            var maxData = _multipliers.Values.ByMax(d => d.amount[unitType]);
            if (maxData.amount[unitType] <= 1) return null;
            return maxData;
        }
    }

    /// <summary>
    /// Same logic as MultiplierContainer, in a separate type with its own entries, effect objects
    /// and event, so the two track different sets of conditions.
    /// </summary>
    public class MultiplierContainer_Inner
    {
        private Dictionary<string, StatusConditionTypeData> _multipliers = new Dictionary<string, StatusConditionTypeData>();

        private StatusConditionTypeData _minData = null;
        private StatusConditionTypeData _maxData = null;
        private GameObject[] _minDataObjects = null;
        private GameObject[] _maxDataObjects = null;

        private float? _currentMultiplier = null;

        [Inject] private IDataTableManager DataTableManager;
        [Inject] private IUnityObjectManager UnityObjectManager;
        [Inject] private IResourceManager ResourceManager;

        public GameObject Target { private get; set; }


        public void AddValue(StatusConditionParameters parameters, StatusConditionType statusConditionType)
        {
            var statusConditionId = parameters.StatusConditionId;
            var data = GetStatusConditionTypeData(
                DataTableManager,
                statusConditionId,
                statusConditionType);
            // A repeated id is ignored instead of throwing.
            if (!_multipliers.ContainsKey(statusConditionId))
            {
                _multipliers.Add(statusConditionId, data);
                Refresh();
            }
        }

        public void RemoveValue(StatusConditionParameters parameters)
        {
            var statusConditionId = parameters.StatusConditionId;
            if (_multipliers.ContainsKey(statusConditionId))
            {
                _multipliers.Remove(statusConditionId);
                Refresh();
            }
        }

        private event System.Action<float> OnMultiplierChanged;
        public IObservable<float> MultiplierChanged()
        {
            return Observable.FromEvent<float>(
                e => OnMultiplierChanged += e,
                e => OnMultiplierChanged -= e);
        }


        private void Refresh()
        {
            var min = GetMinValue();
            var max = GetMaxValue();
            // Both object sets are rebuilt whenever either choice changes.
            if (min == _minData && max == _maxData) return;

            _minData = min;
            UpdateStatusConditionTypeDataObject(
                ResourceManager,
                UnityObjectManager,
                _minData,
                Target.transform,
                ref _minDataObjects);
            _maxData = max;
            UpdateStatusConditionTypeDataObject(
                ResourceManager,
                UnityObjectManager,
                _maxData,
                Target.transform,
                ref _maxDataObjects);

            // Computed from the fields assigned just above. Only the first value and later changed
            // values are emitted.
            var multiplier = CalculateMultiplier();
            if (_currentMultiplier != null &&
                multiplier == _currentMultiplier)
            {
                return;
            }
            else
            {
                _currentMultiplier = multiplier;
            }

            OnMultiplierChanged.SafeEvaluate(multiplier);
        }

        private float CalculateMultiplier()
        {
            // An empty set yields 1. Otherwise the result is max × min of the chosen entries, e.g.
            // 2.0 × 0.5 = 1.0.
            var multiplier = 1f;
            var unitType = Target.GetComponent<IActor>().UnitType;

            if (_maxData != null)
                multiplier *= _maxData.amount[unitType];

            if (_minData != null)
                multiplier *= _minData.amount[unitType];

            return multiplier;
        }

        private StatusConditionTypeData GetMinValue()
        {
            if (_multipliers.Count == 0) return null;

            var unitType = Target.GetComponent<IActor>().UnitType;

            var minData = _multipliers.Values.ByMin(d => d.amount[unitType]);
            // Values at exactly 1 are neutral and are chosen as neither min nor max.
            if (minData.amount[unitType] >= 1) return null;
            return minData;
        }

        private StatusConditionTypeData GetMaxValue()
        {
            if (_multipliers.Count == 0) return null;

            var unitType = Target.GetComponent<IActor>().UnitType;

            var maxData = _multipliers.Values.ByMax(d => d.amount[unitType]);
            if (maxData.amount[unitType] <= 1) return null;
            return maxData;
        }
    }

    /// <summary>
    /// Adds only the single largest positive amount among active conditions. Negative entries are
    /// never chosen, so they never lower the result.
    /// </summary>
    public class AdderContainer
    {
        private Dictionary<string, StatusConditionTypeData> _adders = new Dictionary<string, StatusConditionTypeData>();

        private StatusConditionTypeData _maxData = null;
        private GameObject[] _maxDataObjects = null;

        private float? _currentAdder = null;

        [Inject] private IDataTableManager DataTableManager;
        [Inject] private IUnityObjectManager UnityObjectManager;
        [Inject] private IResourceManager ResourceManager;

        public GameObject Target { private get; set; }


        public void AddValue(StatusConditionParameters parameters, StatusConditionType statusConditionType)
        {
            var statusConditionId = parameters.StatusConditionId;
            var data = GetStatusConditionTypeData(
                DataTableManager,
                statusConditionId,
                statusConditionType);

            // Like MinMaxContainer, a repeated id throws here and must be removed first.
            _adders.Add(statusConditionId, data);
            Refresh();
        }

        public void RemoveValue(StatusConditionParameters parameters)
        {
            var statusConditionId = parameters.StatusConditionId;
            _adders.Remove(statusConditionId);
            Refresh();
        }

        private event System.Action<float> OnAdderChanged;
        public IObservable<float> AdderChanged()
        {
            return Observable.FromEvent<float>(
                e => OnAdderChanged += e,
                e => OnAdderChanged -= e);
        }

        private void Refresh()
        {
            var max = GetMaxValue();
            // Nothing is rebuilt or emitted while the chosen entry stays the same.
            if (max == _maxData) return;

            _maxData = max;
            UpdateStatusConditionTypeDataObject(
                ResourceManager,
                UnityObjectManager,
                _maxData,
                Target.transform,
                ref _maxDataObjects);

            // Example: entries {3, 5, -2} give 5. Removing the 5 entry gives 3, and removing all
            // entries gives 0, which is emitted because it differs from 3.
            var adder = CalculateAdder();
            if (_currentAdder != null &&
                adder == _currentAdder)
            {
                return;
            }
            else
            {
                _currentAdder = adder;
            }

            OnAdderChanged.SafeEvaluate(adder);
        }

        private float CalculateAdder()
        {
            // 0 is the result when no positive entry is chosen.
            var adder = 0f;

            if (_maxData != null)
            {
                var unitType = Target.GetComponent<IActor>().UnitType;
                adder = _maxData.amount[unitType];
            }

            return adder;
        }

        private StatusConditionTypeData GetMaxValue()
        {
            if (_adders.Count == 0) return null;

            var unitType = Target.GetComponent<IActor>().UnitType;

            var maxData = _adders.Values.ByMax(d => d.amount[unitType]);
            // Only a positive amount counts, since 0 is the neutral additive value.
            if (maxData.amount[unitType] <= 0) return null;
            return maxData;
        }
    }
}
