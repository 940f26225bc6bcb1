/*
 * Displays one weapon card in a list and equips it on request. Setting WeaponCardId passes the id
 * to the child card controller and refreshes the use button, name text and complete badge from the
 * decks manager and the card data table. OnInject creates the decks manager, equips the current id
 * when a "use_card" message arrives, and plays an opening scale ease.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UniRx;
using Zenject;

[RequireComponent(typeof(TransformMessaging.ObservableListener))]
public class WeaponCardController : MonoBehaviour, IWeaponCardController
{
    [SerializeField]
    private Button _useButton = null;

	[SerializeField]
	private TextMeshProUGUI _weaponNameText = null;
	[SerializeField]
	private Image _completeBox = null;
	[SerializeField]
    private RectTransform _contents = null;

	[SerializeField]
	private Image[] _imagesToHideOnComplete = null;

    private string _weaponCardId;
    /// <summary>
    /// The setter refreshes at once and reads DecksManager, so it must be assigned only after
    /// OnInject has run; otherwise DecksManager is still null.
    /// </summary>
    public string WeaponCardId
    {
        private get { return _weaponCardId; }
		set
		{
			_weaponCardId = value;

			UpdateCardController();
		}
    }

	private IDecksManager DecksManager
	;

	[Inject]
	private IFortressDataCache FortressDataCache = null;

	[Inject]
	private ILocalizationManager LocalizationManager = null;

	private CompositeDisposable _disposables = new CompositeDisposable();

    [Inject]
    void OnInject(DecksManagersFactory decksManagersFactory)
    {
		DecksManager = decksManagersFactory.Create();

    	var listener = this.RequireComponent<TransformMessaging.ObservableListener>();
		// Equips whatever id is current when the message arrives, not the id held at subscription
		// time.
		listener.ObserveMessage("use_card").
			Subscribe(_ => {
				DecksManager.SetWeaponCardId(WeaponCardId);
			}).AddTo (_disposables);

		if (_contents.IsAlive())
		{
			_contents.SetLocalScale(0.9f);
			Easing.ObservableEase(Easing.Function.BackEaseOut, 0.2f, 0.9f, 1.0f).
				Subscribe((float f) => {
					if (_contents.IsAlive())
					{
						_contents.SetLocalScale(f);
					}
				}).AddTo(_disposables);
		}
    }

    private void OnDestroy()
    {
    	_disposables.Dispose ();
    }

    private void UpdateCardController()
    {
        var cardController = GetComponentInChildren<ICardController>();
        cardController.CardIconOverride = true;
		cardController.CardId = (WeaponCardId);
		
        // The use button is hidden when this weapon is already equipped; nothing in this method
        // shows it again.
        if (DecksManager.GetWeaponCardId() == WeaponCardId && _useButton != null)
        {
			_useButton.gameObject.SetActive(false);
        }

		if (_weaponNameText != null)
		{
			CardData cardData = FortressDataCache.GetTable<CardDataTable>().GetValue(WeaponCardId);
			_weaponNameText.text = LocalizationManager.Localize(cardData.locTitle);
		}

		// The badge and the listed images switch together: complete shows the badge with its first
		// child's localized label and disables each non-null image, and incomplete reverses both.
		if (_completeBox != null)
		{
			if (DecksManager.IsCardComplete(WeaponCardId))
			{
				_completeBox.gameObject.SetActive(true);
				_completeBox.transform.GetChild(0).GetComponent<TextMeshProUGUI>().SetText(LocalizationManager.Localize("cardPanel_complete"));
				foreach (var imageToHide in _imagesToHideOnComplete)
				{
					if (imageToHide != null)
					{
	    				imageToHide.enabled = false;
					}
				}
			}
			else
			{
				_completeBox.gameObject.SetActive(false);
				foreach (var imageToHide in _imagesToHideOnComplete)
				{
					if (imageToHide != null)
					{
	    				imageToHide.enabled = true;
					}
				}
			}
		}
    }
}
