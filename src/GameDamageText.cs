/*
 * Shows a damage number that fades out. SetText writes the amount, and each frame the alpha is
 * read from a curve at a timer that runs at twice real time. The first Update also shows the
 * children through Billboard.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameDamageText : MonoBehaviour {
    public Text text;
    private float timer = 0;
    public CanvasRenderer canvasRenderer;
    private bool initialized;
    public AnimationCurve alphaCurve;

    public void SetText(float amount) {
        text.text = amount.ToString();
    }

    private void Initialize() {
        gameObject.GetComponent<Billboard>().HideShowChildren(true);
        initialized = true;
    }

    private void Update() {
        // Doubling the rate means a curve key at time 1 is reached after 0.5 seconds.
        timer += Time.deltaTime * 2f;
        canvasRenderer.SetAlpha(alphaCurve.Evaluate(timer));

        if (!initialized) {
            Initialize();
        }
    }
}
