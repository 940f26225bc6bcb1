/*
 * Makes a UI element wiggle every frame, either by rotating its RectTransform about z between -1.5
 * and 1.5 degrees or by scaling it uniformly between 0.95 and 1.0 along a looping easing curve.
 * The update subscription is made on injection and disposed in OnDestroy. An optional random phase
 * offset keeps several instances out of step with each other.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

public class UIWiggle : MonoBehaviour
{
    public enum WiggleType
    {
        Rotation,
        Scale,
    }

    [SerializeField]
    private WiggleType _wiggleType = WiggleType.Rotation;

    [SerializeField]
    private float _wiggleSpeed = 8.0f;

    [SerializeField]
    private bool _randomOffset = true;

    private float _offset;

    [Inject]
    private IUpdateManager UpdateManager;

    private CompositeDisposable _disposables = new CompositeDisposable();

    [Inject]
    private void OnInject()
    {
        UpdateManager.UpdateAsObservable().
            Subscribe(_ => OnUpdate()).
            AddTo(_disposables);

        if (_randomOffset)
        {
            // The offset is drawn from 0 to _wiggleSpeed and shifts the phase of the curve.
            _offset = UnityEngine.Random.Range(0.0f, _wiggleSpeed);
        }
    }

    private void OnDestroy()
    {
        _disposables.Dispose();
    }

    private void OnUpdate()
    {
        // For example, with speed 8, Time.time 2 and offset 3, the curve input is 19.
        var time = Time.time * _wiggleSpeed + _offset;

        if (_wiggleType == WiggleType.Rotation)
        {
            var maxRotationAngle = 1.5f;
            var minRotationAngle = -1.5f;
            var rotation = Easing.Interpolate(minRotationAngle, maxRotationAngle, time, Easing.Function.CircularLoop);
            RectTransform.localEulerAngles = new Vector3(0.0f, 0.0f, rotation);
        }
        else if (_wiggleType == WiggleType.Scale)
        {
            var maxScaleAmount = 1.0f;
            var minScaleAmount = 0.95f;
            var scale = Easing.Interpolate(minScaleAmount, maxScaleAmount, time, Easing.Function.CircularLoop);
            RectTransform.localScale = Vector3.one * scale;
        }
    }

    private RectTransform RectTransform
    {
        // The RectTransform is fetched on each access rather than cached.
        get { return gameObject.GetRectTransform(); }
    }
}
