/*
 * Adds a CanvasGroup and an OverlayElement to this game object on each AddOverlay call, then hands
 * the element the loaded prefab, whose setter builds the overlay instance.
 */
using UnityEngine;

using Zenject;

public class OverlayCreator : MonoBehaviour, IOverlayCreator {
    [Inject] IResourceManager ResourceManager;
    [Inject] IInstantiator Instantiator;


    public IOverlayElement AddOverlay(string prefabPath) {
        Instantiator.InstantiateComponent<CanvasGroup>(gameObject);
        var overlayElement = Instantiator.InstantiateComponent<OverlayElement>(gameObject);
		overlayElement.Prefab = ResourceManager.LoadAsset<GameObject>(prefabPath);
        return overlayElement;
    }

}
