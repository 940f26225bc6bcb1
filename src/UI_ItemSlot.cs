/*
 * Turns a cursor highlight image on while the pointer is over the slot, if the slot is selectable.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent (typeof(Selectable))]
public class UI_ItemSlot : MonoBehaviour {

    [SerializeField]
    Image _cursorHighlightImage;

    public bool Selectable { get; set; }

    /// <summary>
    /// Null-safe: with no image assigned it reads false and ignores writes.
    /// </summary>
    bool HighlightCursorEnabled
    {
        get
        {
            if (_cursorHighlightImage == null)
            {
                return false;
            }
            return _cursorHighlightImage.enabled;
        }
        set
        {
            if (_cursorHighlightImage != null)
            {
                _cursorHighlightImage.enabled = value;
            }
        }
    }

    void Awake()
    {
        if (_cursorHighlightImage == null)
        {
            Debug.LogWarning("_cursorHighlightImage is null", this);
        }

        // Slots start unhighlighted and selectable.
        HighlightCursorEnabled = false;

        Selectable = true;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (!Selectable)
        {
            return;
        }

        HighlightCursorEnabled = true;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Clears even when not selectable, so a highlight shown before Selectable went false is
        // removed.
        HighlightCursorEnabled = false;
    }
}
