/*
 * Shows one store item: title, subtitles, image, cost text and a click stream. Callers set the
 * write-only properties, and each setter returns early when its widget isn't assigned in the
 * prefab. The image loads asynchronously, and only the latest load is kept through
 * ImageLoadDisposable, which disposes the previous subscription before storing a new one.
 * OnDestroy clears it, so no load outlives the panel. Enabled toggles Root, which is the parent
 * when the parent carries an IPrefabReference and this object otherwise.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;

public class StoreItemPanel : MonoBehaviour, IStoreItemPanel
{
      #region IStoreItemPanel Implementation

      public bool Enabled
      {
            get { return Root.activeSelf; }
            set { Root.SetActive(value); }
      }

      public string TitleKey
      {
            set
            {
                  if (_title.IsNull())
                  {
                        return;
                  }

                  if (string.IsNullOrEmpty(value))
                  {
                        _title.text = string.Empty;
                  }

                  _title.text = LocalizationManager.Localize(value);
            }
      }

      public string SubTitleKey
      {
            set
            {
                  // Both subtitle widgets get the same text, so the setter needs both assigned and
                  // does nothing if either is missing.
                  if (_currencySubTitle.IsNull() || _chestSubTitle.IsNull())
                  {
                        return;
                  }

                  if (string.IsNullOrEmpty(value))
                  {
                        _currencySubTitle.text = string.Empty;
                        _chestSubTitle.text = string.Empty;
                  }

                  // Get the title key and chop off anything after the period (picker has 'discount' so we want 'plains' only
                  var text = LocalizationManager.Localize(value);

                  // Text with no '.' is used whole; otherwise the cut is made at the first one.
                  var index = text.IndexOf('.');
                  if (index >= 0)
                  {
                        text = text.Substring(0, index);
                  }

                  _currencySubTitle.text = text;
                  _chestSubTitle.text = text;
            }
      }

      /// <summary>
      /// Each non-empty path starts a new load, and storing it through ImageLoadDisposable disposes
      /// the earlier one. This stops a slower earlier load from replacing the newer sprite.
      /// </summary>
      public string ImagePath
      {
            set {
                  if (_image.IsNull())
                  {
                        return;
                  }

                  // Jump out if we have no path
                  if (string.IsNullOrEmpty(value))
                  {
                        _image.sprite = null;
                        return;
                  }

                  // Load the new image
                  ImageLoadDisposable = ResourceManager.LoadAssetAsync<Sprite>(value).Subscribe((asset) => {
                      _image.sprite = asset;
                  });
            }
      }

      public string Cost
      {
            set
            {
                  if (_cost.IsNull())
                  {
                        return;
                  }

                  // The value is shown as given, without localization or formatting.
                  _cost.text = value;
		  }
      }

      /// <summary>
      /// Returns a new stream on each call: the merge of both buttons when both exist, the assigned
      /// one when only one is set, or an empty stream that completes at once when neither is.
      /// Callers dispose their own subscription.
      /// </summary>
      public UniRx.IObservable<Unit> OnClickAsObservable()
      {
            if (_button.IsNull() && _background.IsNull())
            {
                  return Observable.Empty<Unit>();
            }

            if (_button.IsNull())
            {
                  return _background.OnClickAsObservable();
            }

            if (_background.IsNull())
            {
                  return _button.OnClickAsObservable();
            }

            return Observable.Merge(_button.OnClickAsObservable(), _background.OnClickAsObservable());
      }

      #endregion

      #region MonoBehaviour Life Cycle

      private void Start()
      {
            _hasBeenActive = true;
      }

      private void OnDestroy()
      {
            // Cleanup our image loading
            ImageLoadDisposable = null;
      }

      #endregion

      #region Private

      private GameObject Root
      {
            get
            {
                  if (transform.parent.IsNull())
                  {
                        return gameObject;
                  }

                  if (transform.parent.GetComponent<IPrefabReference>().IsNull())
                  {
                        return gameObject;
                  }

                  return transform.parent.gameObject;
            }
      }

      private IDisposable ImageLoadDisposable
      {
            // Disposes the previous subscription, when IsAlive reports it, before keeping the new
            // one. Assigning null therefore just cancels the current load, as OnDestroy does.
            set
            {
                  // Clean up any current asset loading
                  if (_imageLoadDisposable.IsAlive())
                  {
                        _imageLoadDisposable.Dispose();
                  }
                  _imageLoadDisposable = value;
            }
      }

      #endregion

      #region Private Fields

      [SerializeField]
      private TextMeshProUGUI _title = null;

      [SerializeField]
      private TextMeshProUGUI _currencySubTitle = null;

      [SerializeField]
      private TextMeshProUGUI _chestSubTitle = null;

      [SerializeField]
      private Image _image = null;

      [SerializeField]
      public TextMeshProUGUI _cost = null;

      [SerializeField]
      private Button _button = null;

      [SerializeField]
      private Button _background = null;

	  [SerializeField]
	  public GameObject RankIcon = null;

	  [SerializeField]
	  public GameObject CurrencySubTitleObject = null;

	  [SerializeField]
	  public GameObject ChestSubTitleObject = null;

      private bool _hasBeenActive = false;

      private IDisposable _imageLoadDisposable;

      [Inject]
      private IResourceManager ResourceManager;

      [Inject]
      private ILocalizationManager LocalizationManager;

      #endregion
}
