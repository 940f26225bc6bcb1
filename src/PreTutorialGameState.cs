/*
 * Drives the step before the tutorial match: once HeroSelectController is ready it opens hero
 * select on the menu stack with a fixed hero preselected and advances the tutorial. When a hero is
 * chosen it closes the intro tip, pops the menu and asks the tutorial to start the match. Both
 * subscriptions last until the object is destroyed.
 */
using UnityEngine;
using UniRx;
using Zenject;

public class PreTutorialGameState : MonoBehaviour
{
    [SerializeField]
    protected HeroSelectController HeroSelectController;
	

    [Inject] private IDecksManager DecksManager;
    [Inject] private IMenuStack MenuStack;
    [Inject] private ITutorialStepManager TutorialStepManager;

    private readonly CompositeDisposable _disposables = new CompositeDisposable();

    public void Start()
    {
        HeroSelectController.WhenReady().Subscribe(_ => OpenHeroSelect()).AddTo(_disposables);
        HeroSelectController.ObserveHeroSelected().Subscribe(_ =>
        {
            TutorialStepManager.CloseIntroTip();
            HeroSelected();
        }).AddTo(_disposables);
        
    }

    protected void OpenHeroSelect()
    {
        HeroSelectController.gameObject.SetActive(true);
        MenuStack.PushMenu(HeroSelectController.gameObject);
        HeroSelectController.Open_Superficial();
        HeroSelectController.SetActiveHero("card_ded_damien");
        TutorialStepManager.TriggerNext();
    }

    protected void HeroSelected()
    {
        MenuStack.PopMenu();
        
        TutorialStepManager.TryStartMatch();
    }

    void OnDestroy()
    {
        _disposables.Dispose();
    }
}
