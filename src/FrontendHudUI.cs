/*
 * Shows the selected hero's HUD portrait. After Zenject injection it waits for both the decks
 * manager and the fortress data cache to be ready, then shows the current hero and follows later
 * hero changes. Each time it loads the portrait sprite named in the hero data table.
 */
using System;
using UniRx;
using UnityEngine;
using Zenject;

public class FrontEndHudUI : MonoBehaviour
{
    [Inject]
    private IDecksManager DecksManager;

    [Inject]
    private IFortressDataCache FortressDataCache;

    [Inject]
    private IResourceManager ResourceManager;

    [SerializeField]
    private UnityEngine.UI.Image _heroImage;

    private CompositeDisposable _disposables = new CompositeDisposable();

    [Inject]
    private void OnInject()
    {
        Observable.WhenAll(DecksManager.WhenReady(), FortressDataCache.WhenReady()).Subscribe(_ =>
        {
            DecksManager.ObserveHeroChanged().Subscribe(UpdateHero).AddTo(_disposables);
            UpdateHero(DecksManager.GetSelectedHero());
        }).AddTo(_disposables);
    }

    private void UpdateHero(string heroId)
    {
        // Skips the table lookup and load when no image is assigned.
        if (_heroImage == null)
            return;

        var spritePath = FortressDataCache.GetTable<HeroDataTable>().GetValue(heroId).hudPortraitPath;
        _heroImage.sprite = ResourceManager.LoadAsset<Sprite>(spritePath);
    }
}
