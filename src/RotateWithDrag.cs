/*
 * Turns a target transform about Y as the pointer drags. A press sets the reference point; each
 * drag rotates by the summed x and y movement since that point times _sensitivity, then moves the
 * reference to the drag position.
 */
using UnityEngine;
using Zenject;
using UniRx;

public class RotateWithDrag : MonoBehaviour {

    [SerializeField]
    private Transform _transformToRotate;

    [SerializeField]
    private float _sensitivity = 0.4f;

    private Vector3 _mouseReference;
    private Vector3 _mouseOffset;
    private Vector3 _rotation;

    private CompositeDisposable _disposables = new CompositeDisposable();

    [Inject]
    void OnInject(ITouchInput touchInput)
    {
        touchInput.ObservePress().Subscribe(OnPress).AddTo(_disposables);
		touchInput.ObserveDrag().Subscribe(OnDrag).AddTo(_disposables);
    }

    void OnPress(Vector2 pressPosition)
    {
        _mouseReference = pressPosition;
    }

    void OnDrag(Vector2 dragPosition)
    {
        _mouseOffset = (dragPosition.ToVector3XY() - _mouseReference);

        // Moving 10 px right and 5 px up at sensitivity 0.4 gives -(10 + 5) * 0.4 = -6 degrees.
        _rotation.y = -(_mouseOffset.x + _mouseOffset.y) * _sensitivity;

        _transformToRotate.Rotate(_rotation);

        _mouseReference = dragPosition;
    }

    void OnDestroy()
    {
        _disposables.Dispose();
    }
}
