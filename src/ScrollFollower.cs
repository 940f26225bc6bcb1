using UnityEngine;
using UniRx;
using Zenject;

/// <summary>
/// Sets position of the current object (with an optional offset) based on the scroll position of another object.
/// This is useful for setting up parallax scrolling effects, where (for example) background stars/city skyline
/// appear to move more slowly than foreground objects when panning to the right/left.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class ScrollFollower : MonoBehaviour
{
    #region Zenject injection
    
    [Inject]
    private IUpdateManager UpdateManager;

    [Inject(Id = "FromComponent")]
    private RectTransform RectTransform;
    
    #endregion

    [SerializeField]
    private float _scrollSpeedMultiplier = 1;

    [SerializeField]
    private RectTransform _referenceRectTransform;

    private Vector2 _thisOrigin;
    private Vector2 _refOrigin;

    private System.IDisposable _updateDisposable;

    [Inject]
    private void OnInject()
    {
        if (_referenceRectTransform != null)
        {
            // Origins are captured once at inject time, and movement is measured from them
            // afterward.
            _thisOrigin = RectTransform.anchoredPosition;
            _refOrigin = _referenceRectTransform.anchoredPosition;
            
            _updateDisposable = UpdateManager.UpdateAsObservable().Subscribe(_ =>
            {
                // Only x follows the reference, scaled by the multiplier. A multiplier of 0.5 with
                // the reference moved by -100 moves this object by -50. Movement is added to this
                // object's origin, so the result begins at its own starting position.
                RectTransform.anchoredPosition = new Vector2(_thisOrigin.x + _scrollSpeedMultiplier * (_referenceRectTransform.anchoredPosition.x - _refOrigin.x), 
                                                                                    _thisOrigin.y);
            });
        }
    }
                
    private void OnDestroy()
    {
        if (_updateDisposable != null)
        {
            _updateDisposable.Dispose();
            _updateDisposable = null;
        }
    }
}
