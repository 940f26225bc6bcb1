/*
 * Cross-fades two Lutify components by one 0–1 value, also in edit mode. UpdateBlend enables each
 * Lutify only while it has a share and sets its Blend to its own percentage times that share.
 * BlendOverTime records start, goal and duration and subscribes UpdateBlend to the update manager,
 * which eases the value each frame until the end time passes, then unsubscribes.
 */
using System;
using UnityEngine;
using UniRx;
using Zenject;

[ExecuteInEditMode]
public class LutifyBlender : MonoBehaviour
{
    [SerializeField]
    private Lutify _lutifyOne;

    [Space]
    [SerializeField]
    private Lutify _lutifyTwo;

    [Space]
    [SerializeField, Range(0, 1)]
    private float _blendOneAndTwo;

    [SerializeField]
    private Easing.Function _blendEasing;

    [SerializeField, Range(0, 1)]
    private float _lutifyOnePercentage = 1f;

    [SerializeField, Range(0, 1)]
    private float _lutifyTwoPercentage = 1f;

    [Inject]
    private IUpdateManager UpdateManager;

    private float _blendStart;
    private float _blendGoal;
    private float _blendTime;
    /// <summary>
    /// Null when no timed blend is running; UpdateBlend then only applies the current value.
    /// </summary>
    private float? _blendEndTime;

    public Easing.Function BlendEasing
    {
        get { return _blendEasing; }
        set { _blendEasing = value; }
    }

    public void BlendOverTime(float blend, float time)
    {
        _blendStart = _blendOneAndTwo;
        _blendGoal = blend;
        _blendTime = time;

        _blendEndTime = Time.time + time;

        UpdateManager.Subscribe(UpdateBlend);
    }

    private void UpdateBlend()
    {
        if (_blendEndTime != null)
        {
            if (_blendEndTime.Value < Time.time)
            {
                _blendOneAndTwo = _blendGoal;
                _blendEndTime = null;

                UpdateManager.Unsubscribe(UpdateBlend);
            }
            else
            {
                // Fraction of the duration elapsed: a 2 s blend ending at time 3, checked at time
                // 2, gives 1 - (3 - 2) / 2 = 0.5.
                var blend = 1f - (_blendEndTime.Value - Time.time) / _blendTime;
                _blendOneAndTwo = Easing.Interpolate(_blendStart, _blendGoal, blend, _blendEasing);
            }
        }

        _lutifyOne.enabled = _blendOneAndTwo < 1;
        _lutifyTwo.enabled = _blendOneAndTwo > 0;

        // With a blend of 0.25 and both percentages at 1, the first gets 0.75 and the second 0.25.
        _lutifyOne.Blend = _lutifyOnePercentage * (1f - _blendOneAndTwo);
        _lutifyTwo.Blend = _lutifyTwoPercentage * _blendOneAndTwo;
    }

    private void Start()
    {
        // Applies the serialized value once so both Lutify states match it before any timed blend.
        UpdateBlend();
    }

    private void OnDestroy()
    {
        if (UpdateManager != null)
        {
            UpdateManager.Unsubscribe(UpdateBlend);
        }
    }
}
