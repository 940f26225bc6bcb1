/*
 * Plays music clips only after the deck, design-data, data-cache and audio services are all ready.
 * Front-end music comes from the selected hero's faction record, and match-search music comes from
 * a design-data value. Each call makes a new subscription to the readiness signal.
 */
using UniRx;
using Zenject;

public class FortressAudioUtility : IFortressAudioUtility
{
    [Inject] IDecksManager DecksManager;
    [Inject] IDesignDataManager DesignDataManager;
    [Inject] IFortressDataCache FortressDataCache;
    [Inject] IAudioManager AudioManager;

    public void PlayFrontEndMusic()
    {
        WhenReady().Subscribe(_ =>
        {
            var selectedHeroId = DecksManager.GetSelectedHero();
            var heroData = FortressDataCache.GetTable<HeroDataTable>().GetValue(selectedHeroId);
            // Hero leads to faction, and the faction record holds the front-end clip path.
            var factionData = FortressDataCache.GetTable<FactionDataTable>().GetValue(heroData.factionId);

            var musicClipPath = factionData.frontEndMusicClipPath;
            AudioManager.PlayMusic(musicClipPath);
        });
    }

    public void PlayFindMatchMusic()
    {
        WhenReady().Subscribe(_ =>
        {
            var musicClipPath = DesignDataManager.GetCachedValue<string>("BattleSearch.MusicClipPath");
            AudioManager.PlayMusic(musicClipPath);
        });
    }

    IObservable<Unit> WhenReady()
    {
        // WhenAll emits once every readiness source has completed, so playback waits for the
        // slowest service.
        return Observable.WhenAll(
            DecksManager.WhenReady(),
            DesignDataManager.WhenReady(),
            FortressDataCache.WhenReady(),
            AudioManager.WhenReady());
    }
}
