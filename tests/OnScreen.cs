// What the player would read: the texts of the TextMeshPro objects alive now.
using System.Linq;
using TMPro;

static class OnScreen
{
    public static bool Shows(string text) { return UnityEngine.Object.FindObjectsOfType<TextMeshProUGUI>().Any(t => t.text == text); }
}
