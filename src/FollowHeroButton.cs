/*
 * Points the follow camera at a team's hero when the Button on the same object is clicked: the
 * local team's hero by default, the opponent's when _isOpponent is set. Without a Button component
 * nothing is subscribed.
 */
using UnityEngine;
using Zenject;
using UniRx;
using UnityEngine.UI;

public class FollowHeroButton : MonoBehaviour
{
    [SerializeField]
    private bool _isOpponent;

    [Inject]
    private IFollowCameraController CameraController;

    [Inject]
    private IBattleGameState BattleGameState;

    [Inject]
    private IBattleState BattleState;

    private readonly CompositeDisposable _disposable = new CompositeDisposable();

    private Button _button;

    private void Start()
    {
        _button = GetComponent<Button>();

        if (_button == null)
            return;

        _button
            .OnClickAsObservable()
            .Subscribe(_ => StartFollow())
            .AddTo(_disposable);
    }

    private void StartFollow()
    {
        // The team is read at click time, so it reflects the battle state then.
        var heroToFollow = BattleState.HeroForTeam(_isOpponent ? BattleGameState.OpponentTeam : BattleGameState.LocalTeam);

        CameraController.FollowTarget = heroToFollow;
    }
}
