/*
 * Animates a button on pointer press and release by easing its scale, and darkening its Image
 * toward black if it has one. OnInject resets the shared CompositeDisposable and records the
 * image's original colour and scale. Each pointer event then starts new eased subscriptions, and
 * they all collect in that composite until OnDestroy disposes them together.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using UniRx;
using Zenject;

[RequireComponent(typeof(Button))]
public class ButtonClickEffect : MonoBehaviour , IPointerUpHandler , IPointerDownHandler
{
	/// <summary>
	/// When true, presses use the elastic 1 to 1.2 absolute scale animation instead of the default
	/// shrink.
	/// </summary>
	[SerializeField] private bool _bounceLikeJelly = false;
	[SerializeField] private float _overridePressedScale = -1;
	/// <summary>
	/// Blend factor from black to the original colour, so 0.9 means the pressed image is 90% of its
	/// colour.
	/// </summary>
	[SerializeField] private float _pressedColorModifier = .9f;
	private const float _globalPressedScale = .945f;
	private float _originalScale;
	private Image _image;
	private Color _originalColor;
	private CompositeDisposable _disposables;
	
	public void OnClick()
	{
	}
	public void setOriginalScale(float newScale)
	{
		_originalScale = newScale;
	}
	
	/// <summary>
	/// Down eases scale from 1 to the pressed scale as a multiple of _originalScale, and up eases
	/// it back. For example, an original scale of 2 goes from 2 to 1.89.
	/// </summary>
	private void Ease(bool down)
	{
		// Only a positive override is used; the default of -1 or any value up to 0 falls back to
		// 0.945.
		float pressedScale = _overridePressedScale > 0 ? _overridePressedScale : _globalPressedScale;
		float start = down ? 1 : pressedScale;
		float end = down ? pressedScale : 1;
		
		float startC = down ? 1 : _pressedColorModifier;
		float endC = down ? _pressedColorModifier : 1;
		
		// OnInject records the scale only when an Image exists, so buttons without one capture it
		// here on their first press.
		if(_originalScale == 0)
		{
			_originalScale = transform.localScale.x;
		}
		
		Easing.ObservableEase(Easing.Function.SineEaseOut, .15f, start, end).Subscribe(delegate(float f)
		{
			transform.SetLocalScale(_originalScale * f);
		}).AddTo(_disposables);

		if(_image == null)
		{
			return;
		}
		
		// The starting colour is set immediately so the image is at the start value before the
		// first eased value arrives.
		_image.color = Color.Lerp(Color.black, _originalColor, startC);
		
		Easing.ObservableEase(Easing.Function.SineEaseOut, .15f, startC, endC).Subscribe(delegate(float f)
		{
			if(_image != null)
			{
				_image.color = Color.Lerp(Color.black, _originalColor, f);
			}
		}).AddTo(_disposables);
	}
	
	private void EaseBounceLikeJelly(bool down)
	{
		float start = down ? 1 : 1.2f;
		float end = down ? 1.2f : 1;
		
		float startC = down ? 1 : .7f;
		float endC = down ? .7f : 1;
		
		// This path sets absolute scales and ignores _originalScale, so a button with a non-unit
		// base scale snaps to 1.
		transform.SetLocalScale(start);
		
		Easing.ObservableEase(Easing.Function.ElasticEaseOut, .3f, start, end).Subscribe(delegate(float f)
		{
			transform.SetLocalScale(f);
		}).AddTo(_disposables);

		if(_image == null)
		{
			return;
		}
		
		_image.color = Color.Lerp(Color.black, _originalColor, startC);
		
		Easing.ObservableEase(Easing.Function.ElasticEaseOut, .3f, startC, endC).Subscribe(delegate(float f)
		{
			if(_image != null)
			{
				_image.color = Color.Lerp(Color.black, _originalColor, f);
			}
		}).AddTo(_disposables);
	}
	
	public void OnPointerDown(UnityEngine.EventSystems.PointerEventData ed)
	{
		if(_bounceLikeJelly)
		{
			EaseBounceLikeJelly(true);
		}
		else
		{
			Ease(true);
		}
	}
	public void OnPointerUp(UnityEngine.EventSystems.PointerEventData ed)
	{
		if(_bounceLikeJelly)
		{
			EaseBounceLikeJelly(false);
		}
		else
		{
			Ease(false);
		}
	}
	
	void OnDestroy()
	{
		if (_disposables != null)
		{
			_disposables.Dispose();
			_disposables = null;
		}
	}
	
	[Inject]
	void OnInject()
	{
		// On re-injection, disposing the old composite stops any tweens that are still running
		// before a new one is created.
		if (_disposables != null)
		{
			_disposables.Dispose();
		}
		_disposables = new CompositeDisposable();

		_image = transform.GetComponent<Image>();
		if (_image != null)
		{
			_originalColor = _image.color;
			_originalScale = transform.localScale.x;
		}
	}
}
