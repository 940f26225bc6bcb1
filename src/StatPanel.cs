/*
 * Fills one stat row of a card UI from a DisplayStatValue pair: a header label, a templated value
 * line, an icon loaded asynchronously and an optional info button. ShowStats disposes the previous
 * CompositeDisposable and creates a new one, so the icon load and click subscription from an
 * earlier call cannot act on the new stats. Every text and the icon path come from a DisplayStat
 * row looked up by statKey in the injected data cache. Its localization keys are then resolved and
 * their placeholders filled. Visibility is switched on Root, which may be a wrapping parent rather
 * than this object.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;

public class StatPanel : MonoBehaviour, IStatPanel
{
      #region IStatPanel Implementation

      /// <summary>
      /// A non-null next selects the compare template and fills the next and delta placeholders.
      /// isEquipped forces the neutral colour even when isLoyal is true.
      /// </summary>
      public void ShowStats(DisplayStatValue current, DisplayStatValue next, bool isEquipped, bool isLoyal = false)
      {
            // Disposing before re-creating releases a still-pending icon load and the previous
            // button handler. Without it, each call would add another click handler to the same
            // button.
            Cleanup();
            _disposables = new CompositeDisposable();

            // Deactivate the panel if we don't have a current stat value
            if (current.IsNull())
            {
                  // Only the root is deactivated; the child widgets keep whatever they showed
                  // last.
                  Hide();
                  return;
            }

            // Setup the individual gameobjects
            SetupLabel(current);
            SetupText(current, next, isEquipped, isLoyal);
            SetupIcon(current.statKey);
            SetupButton(current, next);

            // Activate
            Enabled = true;
      }

      #endregion

      #region MonoBehaviour Life Cycle

      /// <summary>
      /// Creates the first container, so the Cleanup at the start of the first ShowStats call has
      /// something to dispose.
      /// </summary>
      private void Awake()
      {
            _disposables = new CompositeDisposable();
      }

      private void OnDestroy()
      {
            // Releases the icon load and click subscription, so they cannot touch this component's
            // widgets after it is destroyed.
            Cleanup();
      }

      #endregion

      #region Private

      private void Hide()
      {
            Enabled = false;
      }

      /// <summary>
      /// Each Setup method returns early when its widget isn't assigned, so a prefab may leave any
      /// of them out.
      /// </summary>
      private void SetupLabel(DisplayStatValue current)
      {
            if (_label.IsNull())
            {
                  return;
            }

            _label.text = GetHeader(current);
      }

      private void SetupText(DisplayStatValue current, DisplayStatValue next, bool isEquipped, bool isLoyal)
      {
            if (_text.IsNull())
            {
                  return;
            }

            var statData = StatForId(current.statKey);
            // The single-value template is used unless next is present, in which case the compare
            // template replaces it.
            var textLocKey = statData.currentLocKey;
            if (!next.IsNull())
            {
                  textLocKey = statData.compareLocKey;
            }

            var currentValue = LocalizationManager.Localize(current.IsNull() ? string.Empty : current.statValue);
            var nextValue = LocalizationManager.Localize(next.IsNull() ? string.Empty : next.statValue);

            // Get Float From String
            var getFloat = Functional.Lambda<string, float>((value) => {
                // Debug markers added by localization are stripped first, because float.Parse
                // throws on text that isn't a number.
                var sanitized = LocalizationManager.TrimDebugCharacters(value);
                var output = float.Parse(sanitized);
                return output;
            });

            // Values within 0.001 of a whole number print as integers: 3.0004 gives "3", while 2.5
            // gives "2.5".
            var getFloatStringFromString = Functional.Lambda<string, string>((value) => {
                var output = getFloat(value);
                var intValue = Mathf.Round(output);
                if (Mathf.Abs(output - intValue) < 0.001f)
                {
                      return ((int)intValue).ToString();
                }
                return output.ToString();
            });

            // Returns the rounded int rather than a string, and callers call ToString on it.
            // Mathf.Round sends .5 to the even neighbour, so 2.5 gives 2 and 3.5 gives 4.
            var getIntStringFromString = Functional.Lambda<string, int>((value) =>
            {
                var output = getFloat(value);
                var intValue = Mathf.Round(output);
                return (int)intValue;
            });

            // Setup the label text
            var textValue = LocalizationManager.Localize(textLocKey);
            if (textValue.Contains("{current}"))
            {
                  textValue = textValue.Replace("{current}", currentValue);
            }
            if (textValue.Contains("{next}"))
            {
                  textValue = textValue.Replace("{next}", nextValue);
            }
            if (textValue.Contains("{currentInt}"))
            {
                textValue = textValue.Replace("{currentInt}", getIntStringFromString(currentValue).ToString());
            }
            if (textValue.Contains("{nextInt}"))
            {
                textValue = textValue.Replace("{nextInt}", getIntStringFromString(nextValue).ToString());
            }
            if (textValue.Contains("{currentFloat}"))
            {
                  textValue = textValue.Replace("{currentFloat}", getFloatStringFromString(currentValue));
            }
            if (textValue.Contains("{currentFloat2}"))
            {
                  textValue = textValue.Replace("{currentFloat2}", getFloatStringFromString(currentValue));
            }
            if (textValue.Contains("{nextFloat}"))
            {
                  textValue = textValue.Replace("{nextFloat}", getFloatStringFromString(nextValue));
            }
            if (textValue.Contains("{nextFloat2"))
            {
                  textValue = textValue.Replace("{nextFloat2}", getFloatStringFromString(nextValue));
            }
            if (textValue.Contains("{deltaFloat}"))
            {
                  // The delta is next minus current, printed with one decimal unless it is within
                  // 0.001 of an integer. For example, current 1.5 and next 2.3 give "0.8", while
                  // current 2 and next 5 give "3". The n1 format also adds group separators for
                  // the current culture.
                  var currentFloat = getFloat(currentValue);
                  var nextFloat = getFloat(nextValue);
                  var delta = nextFloat - currentFloat;

                  if (Mathf.Abs(delta) > 0.001f)
                  {
                        var value = delta.ToString("n1");
                        var intValue = Mathf.Round(delta);
                        if (Mathf.Abs(delta - intValue) < 0.001f)
                        {
                              value = ((int)intValue).ToString();
                        }
                        textValue = textValue.Replace("{deltaFloat}", value);
                  }
                  // Hide the text
                  else
                  {
                        // When the delta is within 0.001 of zero, everything from the first '+' to
                        // the end of the text is removed. For example, "Damage 10 +{deltaFloat}"
                        // becomes "Damage 10 ", so no change is shown.
                        textValue = textValue.Replace(textValue.Substring(textValue.IndexOf("+")), string.Empty);
                  }
            }
            if (textValue.Contains("{deltaFloat2}"))
            {
                  var currentFloat = getFloat(currentValue);
                  var nextFloat = getFloat(nextValue);
                  var delta = nextFloat - currentFloat;

                  if (Mathf.Abs(delta) > 0.001f)
                  {
                        // Same as the {deltaFloat} case but with two decimals, so a delta of 0.25
                        // shows as "0.25".
                        var value = delta.ToString("n2");
                        var intValue = Mathf.Round(delta);
                        if (Mathf.Abs(delta - intValue) < 0.001f)
                        {
                              value = ((int)intValue).ToString();
                        }
                        textValue = textValue.Replace("{deltaFloat2}", value);
                  }
                  // Hide the text
                  else
                  {
                        textValue = textValue.Replace(textValue.Substring(textValue.IndexOf("+")), string.Empty);
                  }
            }
            if (textValue.Contains("{deltaInt}"))
            {
                var currentInt = getIntStringFromString(currentValue);
                var nextInt = getIntStringFromString(nextValue);
                var delta = nextInt - currentInt;

                // Both values are rounded before subtracting. Current 3.2 and next 2.9 both round
                // to 3, so the '+' suffix is dropped even though the floats differ.
                if (delta > 0 || delta < 0)
                {
                    var value = delta.ToString();
                    textValue = textValue.Replace("{deltaInt}", value);
                }
                // Hide the text
                else
                {
                    textValue = textValue.Replace(textValue.Substring(textValue.IndexOf("+")), string.Empty);
                }
            }
            // A '+' written before a delta turns a negative value into "+-3"; this rewrites it as
            // "-3".
            if (textValue.Contains("+-"))
            {
                  textValue = textValue.Replace("+-", "-");
            }
            _text.text = textValue;

            // Setup the color
            if (isEquipped)
            {
                  // Equipped stats always use the neutral colour; otherwise, loyal stats get the
                  // loyal colour.
                  _text.color = _statColor_Neutral;
            }
            else
            {
                  _text.color = isLoyal ? _statColor_Loyal : _statColor_Neutral;
            }
      }

      void SetupIcon(string statKey)
      {
            if (_icon.IsNull())
            {
                  return;
            }

            var statData = StatForId(statKey);
            // The subscription joins _disposables, so a later ShowStats or OnDestroy cancels a
            // load still in flight before it can set an outdated sprite.
            ResourceManager.LoadAssetAsync<Sprite>(statData.iconPath).Subscribe((asset) => {
                _icon.sprite = asset;
            }).AddTo(_disposables);
      }

      private void SetupButton(DisplayStatValue current, DisplayStatValue next)
      {
            if (_button.IsNull())
            {
                  return;
            }

            // If we have a popup key the show the button
            if (!current.popupKey.IsNull())
            {
                  _button.gameObject.SetActive(true);
                  // The handler captures current and next, so the popup opens with the values
                  // given to the ShowStats call that subscribed it. That subscription is disposed
                  // on the next call.
                  _button.OnClickAsObservable().Subscribe(_ => {
                      ButtonClicked(current, next);
				}).AddTo(_disposables);
            }
            // Otherwise, hide the button
            else
            {
                  _button.gameObject.SetActive(false);
            }
      }

      private void ButtonClicked(DisplayStatValue current, DisplayStatValue next)
      {
            var title = GetHeader(current);
            // The next popup id is passed as null when next is absent.
            var parameters = new CardInfoPopupController.Parameters() {
                title = title,
                currentDisplayStatValueId = current.popupKey,
                nextDisplayStatValueId = next.IsNull() ? null : next.popupKey
            };
            PopupStack.PushMenu("Popups/CardInfoPopup", parameters);
      }

      private string GetHeader(DisplayStatValue current)
      {
            var statData = StatForId(current.statKey);
            // Only {current} is filled in headers, using the localized headerValue of the current
            // stat.
            var header = LocalizationManager.Localize(statData.headerLocKey);
            if (header.Contains("{current}"))
            {
                 header = header.Replace("{current}", LocalizationManager.Localize(current.headerValue));
            }
            return header;
      }

      private bool Enabled
      {
            get { return Root.activeSelf; }
            set { Root.SetActive(value); }
      }

      private GameObject Root
      {
            get
            {
                  // When the parent holds an IPrefabReference, the parent is the root, so Enabled
                  // shows or hides the whole wrapping object. Otherwise, this GameObject is used.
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

      private DisplayStat StatForId(string id)
      {
		  	// Every setup step and GetHeader read their keys and icon path from the DisplayStat
		  	// row returned here.
		  	return FortressDataCache.GetTable<DisplayStatTable>().GetValue(id);
      }

      private void Cleanup()
      {
          _disposables.Dispose();
      }

      #endregion

      #region Private Fields

      /// <summary>
      /// Holds the icon load and button click subscriptions of the current ShowStats call and is
      /// replaced on each call.
      /// </summary>
      private CompositeDisposable _disposables;

      [SerializeField]
      private Image _icon = null;

      [SerializeField]
      private TextMeshProUGUI _label = null;

      [SerializeField]
      private TextMeshProUGUI _text = null;

      [SerializeField]
      private Button _button = null;

      [Inject(Id = "PopupStack")]
      private IMenuStack PopupStack;

      [Inject]
      private IFortressDataCache FortressDataCache;

      [Inject]
      private ILocalizationManager LocalizationManager;

      [Inject]
      private IResourceManager ResourceManager;

      [SerializeField]
      private Color _statColor_Neutral = Color.white;

      [SerializeField]
      private Color _statColor_Loyal = Color.green;

      #endregion
}
