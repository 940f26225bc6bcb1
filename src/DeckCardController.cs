/*
 * Represents a card in a deck. Setting CardId writes the id into the CardController on the prefab
 * reference's instantiated object and keeps a copy. A "use_card" message pushes the use-card menu
 * with that id.
 */
using System;
using TransformMessaging;
using UniRx;
using UnityEngine;
using Zenject;

[RequireComponent(typeof(ObservableListener))]
public class DeckCardController : MonoBehaviour, IDeckCardController {
    private const string kUseCardPrefab = "Menus/UseCardMenu";
    private string _cardId;
    [Inject] private IMenuStack MenuStack;
    private CompositeDisposable _disposables = new CompositeDisposable();

    public string CardId {
        get {
            return _cardId;
        }
        set {
            // The PrefabReference must already hold an instantiated object; a null Value throws a
            // NullReferenceException here. The same id is stored locally and on the card
            // controller.
            var prefabReference = GetComponent<PrefabReference>();
            ReactiveProperty<GameObject> go = prefabReference.Instantiated;
            var cardController = go.Value.GetComponent<CardController>();
            _cardId = cardController.CardId = value;
        }
    }

    [Inject]
    private void OnInject()
    {
        var messaging = this.RequireComponent<ObservableListener>();
        messaging.ObserveMessage("use_card")
            .Subscribe(_ => 
        { 
            // CardId is passed as the pushed menu's parameter.
            MenuStack.PushMenu(kUseCardPrefab, CardId);
            })
            .AddTo(_disposables);
    }

    private void OnDestroy()
    {
        _disposables.Dispose();
    }
}
