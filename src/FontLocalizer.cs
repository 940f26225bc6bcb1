/*
 * Switches a TextMeshPro label's font once, in Awake, to the serialized asset that matches the
 * device's system language. The three Chinese variants share one asset, Japanese and Korean each
 * have their own, and seven European languages share one asset.
 */
using TMPro;
using UnityEngine;

/// <summary>
/// Unity adds a TextMeshProUGUI when this component is added in the editor, so the lookup in Awake
/// should find one on the same object.
/// </summary>
[RequireComponent(typeof(TextMeshProUGUI))]
public class FontLocalizer : MonoBehaviour {

    [SerializeField]
    private TMP_FontAsset _fontAssetForChinese;
    [SerializeField]
    private TMP_FontAsset _fontAssetForJapanese;
    [SerializeField]
    private TMP_FontAsset _fontAssetForKorean;
    [SerializeField]
    private TMP_FontAsset _fontAssetForEuropean;

    private TextMeshProUGUI _text;

    private void Awake() {

        _text = transform.GetComponent<TextMeshProUGUI>();

        // With no label on this object, the font is left untouched.
        if (_text == null) {
            return;
        }

        switch (Application.systemLanguage) {
        case SystemLanguage.ChineseSimplified:
        case SystemLanguage.ChineseTraditional:
        case SystemLanguage.Chinese:
            _text.font = _fontAssetForChinese;
            break;

        case SystemLanguage.Japanese:
            _text.font = _fontAssetForJapanese;
            break;

        case SystemLanguage.Korean:
            _text.font = _fontAssetForKorean;
            break;

        case SystemLanguage.Italian:
        case SystemLanguage.Portuguese:
        case SystemLanguage.Russian:
        case SystemLanguage.French:
        case SystemLanguage.German:
        case SystemLanguage.English:
        case SystemLanguage.Spanish:
            _text.font = _fontAssetForEuropean;
            break;

        // Any language not listed keeps whatever font the label already had.
        default:
            break;
        }
    }
}
