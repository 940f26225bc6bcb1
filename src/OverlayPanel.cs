/*
 * Keeps UI overlays positioned over points in the 3D scene. Overlays are parented to this panel
 * and registered against either a moving world Transform or a fixed world position. Each
 * LateUpdate projects the targets through the main camera into this panel's rect and reorders the
 * overlays by depth. Each AddOverlay returns a disposable that unregisters and unparents its
 * overlay. On injection the panel registers itself with the instance provider as IOverlayPanel,
 * and it unregisters on destroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenject;
using System.Linq;
using UniRx;

[RequireComponent(typeof(RectTransform))]
public class OverlayPanel : MonoBehaviour, IOverlayPanel
{
  private bool _quitting;

  [SerializeField]
  RectTransform _viewableRect;

  [Inject]
  IInstanceProvider InstanceProvider;

  IDisposable _disposable;

  /// <summary>
  /// Several overlays can follow one Transform; the key is removed when its last overlay is
  /// removed.
  /// </summary>
  readonly Dictionary<Transform, HashSet<RectTransform>> _worldObjectToOverlays = new Dictionary<Transform, HashSet<RectTransform>>();
  readonly Dictionary<RectTransform, Vector3> _staticOverlays = new Dictionary<RectTransform, Vector3>();

  public Rect ViewableRect
  {
    get
    {
      return _viewableRect.WorldRect();
    }
  }

  public IDisposable AddOverlay(Transform worldObject, RectTransform overlay)
  {
    overlay.SetParentAndResetScale(transform);

    HashSet<RectTransform> overlays;
    if(!_worldObjectToOverlays.TryGetValue(worldObject, out overlays))
    {
      overlays = new HashSet<RectTransform>();
      _worldObjectToOverlays[worldObject] = overlays;
    }

    overlays.Add(overlay);

    // Disposing the result calls RemoveOverlay for this Transform and overlay pair.
    return Disposable.Create(Functional.WeakLambda(this, a => a.RemoveOverlay(worldObject, overlay)));
  }

  public IDisposable AddOverlay(Vector3 worldPos, RectTransform overlay)
  {
    overlay.SetParentAndResetScale(transform);
    // Dictionary.Add throws ArgumentException if this overlay is already registered as a static
    // overlay.
    _staticOverlays.Add(overlay, worldPos);

    return Disposable.Create(Functional.WeakLambda(this, a => a.RemoveOverlay(overlay)));
  }

  void OnApplicationQuit()
  {
    _quitting = true;
  }

  void RemoveOverlay(Transform worldObject, RectTransform overlay)
  {
    // After application quit, removal does nothing, and the maps and parents are left as they are.
    if(_quitting)
    {
      return;
    }
    overlay.SetParentAndResetScale(null);

    var overlays = _worldObjectToOverlays.GetValue(worldObject);
    if(!overlays.Remove(overlay))
    {

      // An overlay not registered under this Transform throws, after it has already been
      // unparented.
      throw new KeyNotFoundException(overlay.name);
    }

    if(overlays.Count == 0)
    {
      _worldObjectToOverlays.Remove(worldObject);
    }
  }

  void RemoveOverlay(RectTransform overlay)
  {
    if(_quitting)
    {
      return;
    }

    overlay.SetParentAndResetScale(null);
    if(!_staticOverlays.Remove(overlay))
    {
      throw new KeyNotFoundException(overlay.name);
    }
  }

  void LateUpdate()
  {
    // Track overlays to world space objects
    var mainCamera = Camera.main;
    // Projects onto this panel's own rect, not _viewableRect.
    var viewableRect = RectTransform.rect;
    var overlayPositions = new List<Tuple<float, RectTransform>>();
    foreach(var kv in _worldObjectToOverlays)
    {
      var worldObject = kv.Key;
      var overlays = kv.Value;

      var viewportPos = mainCamera.WorldToViewportPoint(worldObject.position);

      // Viewport coordinates run from 0 to 1 starting at the bottom-left: with a rect of min
      // (-400, -300) and size 800x600, viewport (0.5, 0.5) maps to local (0, 0) and (1, 1) maps to
      // (400, 300).
      var overlayPos = viewableRect.min;
      overlayPos.x += viewableRect.width * viewportPos.x;
      overlayPos.y += viewableRect.height * viewportPos.y;

      foreach(var overlay in overlays)
      {
        overlay.localPosition = overlayPos;

        // viewportPos.z is the distance in world units in front of the camera and is used only for
        // the ordering below.
        overlayPositions.Add(Tuple.Create(viewportPos.z, overlay));
      }
    }

    // Track static overlays
    foreach(var kv in _staticOverlays)
    {
      var overlay = kv.Key;
      var worldPos = kv.Value;

      var viewportPos = mainCamera.WorldToViewportPoint(worldPos);

      var overlayPos = viewableRect.min;
      overlayPos.x += viewableRect.width * viewportPos.x;
      overlayPos.y += viewableRect.height * viewportPos.y;

      kv.Key.localPosition = overlayPos;

      overlayPositions.Add(Tuple.Create(viewportPos.z, overlay));
    }

    // Make siblings be ordered based on their z value
    var i = 0;
    // Sorted by descending depth, so the farthest overlay gets sibling index 0 and nearer overlays
    // draw over it.
    var sortedOverlayPositions = overlayPositions.OrderByDescending(t => t.Item1);
    foreach(var tuple in sortedOverlayPositions)
    {
      tuple.Item2.SetSiblingIndex(i);
      i += 1;
    }
  }

  RectTransform RectTransform
  {
    get { return (RectTransform)transform; }
  }

  [Inject]
  void OnInject()
  {
    // The handle is kept so that OnDestroy can dispose it once and clear it.
    _disposable = InstanceProvider.Register<IOverlayPanel>(this);
  }

  void OnDestroy()
  {
    if(_disposable != null)
    {
      _disposable.Dispose();
      _disposable = null;
    }
  }
}
