/*
 * Spawns floating texts from a cached prefab, either for local calls (plain text, numbers, damage
 * or heal amounts) or for pinata messages received over the network. Unless pinata display is
 * globally disabled, each request instantiates the prefab, sets its text and colour, and attaches
 * it to the overlay panel at a world position. The returned handle goes to the PinataText so it
 * can release the overlay. Injection loads and caches the prefab and subscribes to network
 * messages; Dispose ends both subscriptions.
 */
using UnityEngine;
using Zenject;
using UniRx;

public class PinataTextManager : IPinataTextManager, System.IDisposable
{
  // Consts
  const string kPinataTextPrefabPath = "Content/hud/PinataText";
  const string kDamageColorKey = "DamageNumber.DamageColor";
  const string kHealColorKey = "DamageNumber.HealColor";

  // Cash
  Color? _damageColor_cached;
  Color? _healColor_cached;

  // Vars
  GameObject _pinataTextPrefab;
  readonly CompositeDisposable _disposables = new CompositeDisposable();

  #region [Provider]
  [Inject]
  IInstanceProvider InstanceProvider;

  [Inject]
  IUnityObjectManager UnityObjectManager;

  [Inject]
  IDesignDataManager DesignDataManager;
  #endregion

  #region [Network]
  [Inject]
  INetworkMessageManager NetworkMessageManager;

  [Inject]
  INetworking Networking;
  #endregion

  #region [Interface]
  public void ShowTextAt(string text, Vector3 worldPosition, Color? color = null)
  {
    if (FrontEndGameState.PinataDisabled)
      return;

    // A null colour falls back to white.
    CreateText(text, worldPosition, color.HasValue ? color.Value : Color.white);
  }

  public void ShowNumberAt(int number, Vector3 worldPosition, Color? color = null)
  {
    if (FrontEndGameState.PinataDisabled)
      return;

    CreateText(number.ToString(), worldPosition, color.HasValue ? color.Value : Color.white);
  }

  public void ShowDamageAt(float damage, Vector3 worldPosition)
  {
    if (FrontEndGameState.PinataDisabled)
      return;

    // The cast truncates toward zero, so 0.9 damage shows nothing and 12.7 shows 12; negative
    // amounts are skipped as well.
    var numInt = (int)damage;
    if (numInt >= 1)
      ShowNumberAt(numInt, worldPosition, DamageColor);
  }

  public void ShowHealAt(float heal, Vector3 worldPosition)
  {
    if (FrontEndGameState.PinataDisabled)
      return;

    var numInt = (int)heal;
    if (numInt >= 1)
      ShowNumberAt(numInt, worldPosition, HealColor);
  }

  public void Dispose()
  {
    _disposables.Dispose();
  }
  #endregion

  #region [Injection]
  [Inject]
  void OnInject(IResourceManager ResourceManager)
  {
    _pinataTextPrefab = (GameObject)ResourceManager.LoadAsset(kPinataTextPrefabPath);
    UnityObjectManager.Cache(_pinataTextPrefab).Subscribe().AddTo(_disposables);

    NetworkMessageManager.ObserveMessage((int)NetworkMessageType.Pinata).Subscribe(ReceivePinata)
      .AddTo(_disposables);

  }
  #endregion

  #region [Internal]
  void CreateText(string message, Vector3 worldPosition, Color color)
  {
    if (FrontEndGameState.PinataDisabled)
      return;

    if (string.IsNullOrEmpty(message))
      return;

    var go = UnityObjectManager.Instantiate(_pinataTextPrefab);
    var text = go.GetComponent<PinataText>();

    text.Text = message;
    text.Color = color;

    // Deps
    var o = InstanceProvider.Get<IOverlayPanel>();
    // Without an overlay panel a no-op disposable is stored, so PinataText can still dispose it on
    // return.
    if(o != null)
    {
      text.Disposable = o.AddOverlay(worldPosition, go.transform as RectTransform);
    }
    else
    {
      Debug.LogError("OverlayPanel is null");
      text.Disposable = Disposable.Create(() => { });
    }
  }
  #endregion
 
  #region [Provider]
  public Color DamageColor
  {
    get
    {
      // Read from design data on first use and cached for the manager's lifetime.
      if (_damageColor_cached == null)
        _damageColor_cached = DesignDataManager.GetCachedValue<Color>(kDamageColorKey);

      return (Color)_damageColor_cached;
    }
  }

  public Color HealColor
  {
    get
    {
      if (_healColor_cached == null)
        _healColor_cached = DesignDataManager.GetCachedValue<Color>(kHealColorKey);

      return (Color)_healColor_cached;
    }
  }

  #endregion

  #region [Network]
  void ReceivePinata(byte[] data)
  {
    if (FrontEndGameState.PinataDisabled)
      return;

    using (var stream = new System.IO.MemoryStream(data))
    {
      using (var reader = new System.IO.BinaryReader(stream))
      {
        // Is sender me?
        var isSenderMe = reader.ReadBoolean();
        // Skips the message when the local host flag equals the sender flag, so a host ignores
        // messages flagged as its own and a client ignores messages not so flagged.
        if (Networking.IsHost == isSenderMe) // I'm host, sender is me
          return;

        // Fields must be read in the order they were written: flag, string, position, colour.
        var text = reader.ReadString();
        var position = reader.ReadVector3();
        var color = reader.ReadColor();

        var go = UnityObjectManager.Instantiate(_pinataTextPrefab);
        var pinataText = go.GetComponent<PinataText>();

        pinataText.Text = text;
        pinataText.Color = color;

        var overlayPanel = InstanceProvider.Get<IOverlayPanel>();
        if (overlayPanel != null)
        {
          pinataText.Disposable = overlayPanel.AddOverlay(position, go.transform as RectTransform);
        }
        else
        {
          Debug.LogError("OverlayPanel is null");
          pinataText.Disposable = Disposable.Create(() => { });
        }
      }
    }
  }
  #endregion
}
