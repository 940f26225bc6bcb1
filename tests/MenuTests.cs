// Menus, scenes and runtime plumbing: the popup stack shows the top popup with its parameters and brings the
// one below back when it is popped; GameSceneManager loads a scene (as the return from a battle reloads the front end).
using UniRx;
using Xunit;
using Zenject;
using static OnScreen;

public class MenuTests : PlayerLoopTest
{
    [Fact]
    public void PopupsStackAndScenesLoad()
    {
        BootToFrontEnd();
        var popups = ProjectContext.Instance.Container.ResolveId<IMenuStack>("PopupStack");
        popups.PushMenu("Popups/InfoPopup", new InfoController.InfoParams { Title = "First", Message = "below" });
        Assert.True(RunUntil(() => Shows("First") && Shows("below"), 1));
        popups.PushMenu("Popups/InfoPopup", new InfoController.InfoParams { Title = "Second" }, true);
        Assert.True(RunUntil(() => Shows("Second") && !Shows("First"), 1));
        Assert.Equal(2, popups.Count);

        popups.PopMenu(true);
        Assert.True(RunUntil(() => Shows("First") && !Shows("Second"), 1));
        popups.PopMenu(true);
        Assert.True(RunUntil(() => popups.Count == 0 && !Shows("First"), 1));

        var frontEnd = Resolve<IInstanceProvider>().Get<IFrontEndGameState>();
        var scenes = Resolve<IGameSceneManager>();
        var loaded = false;
        scenes.LoadScene("FrontendGameStateScene").Subscribe(_ => loaded = true);
        Assert.NotNull(scenes.Progress);
        Assert.True(RunUntil(() => loaded, 5));
        Assert.Null(scenes.Progress);
        Assert.True(RunUntil(() => Resolve<IInstanceProvider>().Get<IFrontEndGameState>() != frontEnd, 1));
    }
}
