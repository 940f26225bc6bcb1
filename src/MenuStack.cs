/*
 * Keeps a stack of menus as a linked list whose first node is the top, and shows only the top
 * entry. Push, pop, replace and clear calls edit the list; each frame OnUpdate compares the top
 * entry with the one shown, and when they differ it runs LoadMenu as a coroutine. LoadMenu exits
 * the old menu, loads the new prefab from Resources, instantiates it under a persistent parent and
 * runs its hooks. Push and pop set Pushing or Popping for 0.15 s, and other push or pop calls made
 * during that window are dropped unless ignoreStateChange is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using Zenject;
using UniRx;

public class MenuStack : IMenuStack, IDisposable
{
  #region Fields
  /// <summary>
  /// Seconds that Pushing or Popping stays true after an accepted push or pop.
  /// </summary>
  const float kPushPopMargin = 0.15f;

  /// <summary>
  /// Shared by all instances, so each MenuStack names its parent object with its own number: the
  /// first gets 0, the next 1.
  /// </summary>
  static int _menuStackIndex = 0;

  [Serializable]
  public class MenuData
  {
    public string Name;
    public GameObject GameObject;
    public object MenuParams;
    public IObserver<GameObject> Observer;
    /// <summary>
    /// True for an entry built from an existing GameObject; LoadMenu never loads or destroys its
    /// object, and Clear deactivates it instead.
    /// </summary>
    public bool Superficial;

    public MenuData(GameObject obj, object menuParams = null, IObserver<GameObject> observer = null)
    {
      Name = obj.name;
      GameObject = obj;
      MenuParams = menuParams;
      Observer = observer;
      Superficial = true;
    }

    /// <summary>
    /// Name is the Resources path LoadMenu loads; GameObject stays null until the prefab is
    /// instantiated.
    /// </summary>
    public MenuData(string name, object menuParams = null, IObserver<GameObject> observer = null)
    {
      Name = name;
      GameObject = null;
      MenuParams = menuParams;
      Observer = observer;
      Superficial = false;
    }
  }

  /// <summary>
  /// First is the top: AddFirst pushes, RemoveFirst pops, and AddLast queues below everything else.
  /// </summary>
  readonly LinkedList<MenuData> _MenuStack = new LinkedList<MenuData>();

  /// <summary>
  /// The entry now shown, or null; OnUpdate starts a load whenever this differs by reference from
  /// the top entry.
  /// </summary>
  MenuData _CurrentMenuData;
  /// <summary>
  /// True while LoadMenu runs, which stops OnUpdate from starting a second load.
  /// </summary>
  bool _Loading;

  GameObject _menuStackParent;

  int LocalMenuStackIndex { get; set; }

  CompositeDisposable _disposables = new CompositeDisposable();
  /// <summary>
  /// Holds the subscriptions made during one load; at the end of a completed load it is disposed
  /// and replaced.
  /// </summary>
  CompositeDisposable _loadingDisposables = new CompositeDisposable();

  [Inject]
  IInstanceProvider InstanceProvider;

  [Inject]
  IUpdateManager UpdateManager;

  [Inject]
  IUnityObjectManager UnityObjectManager;

  [Inject]
  IObject Object;

  [Inject]
  ITimerManager TimerManager;
  #endregion

  #region Methods
  [Inject]
  void OnInject()
  {
    _lastFreeTime = 0;

    // OnUpdate runs on every tick of the update manager's stream until Dispose.
    this.UpdateManager.UpdateAsObservable()
    .Subscribe(_ => OnUpdate())
    .AddTo(_disposables);

    _menuStackParent = new GameObject("MenuStack (" + _menuStackIndex + ")");
    LocalMenuStackIndex = _menuStackIndex;
    _menuStackIndex += 1;
    // The parent survives scene loads, and so do the menus instantiated under it.
    Object.DontDestroyOnLoad(_menuStackParent);
  }

  public void Dispose()
  {
    // Disposing _loadingDisposables also disposes the subscription of a running LoadMenu
    // coroutine.
    _disposables.Dispose();
    _loadingDisposables.Dispose();
    _menuStackParent.SafeDestroy();
  }

  void OnUpdate()
  {
    if(!_Loading)
    {
      var nextMenu = GetNextMenu();
      // A new entry on top, a popped top or an emptied stack (null) all start a load; with null,
      // LoadMenu removes the current menu and shows nothing.
      if(_CurrentMenuData != nextMenu)
      {
        _Loading = true;
        Observable.FromCoroutine<Unit>((observer, cancellationToken) => LoadMenu(nextMenu, observer, cancellationToken))
        .Subscribe()
        .AddTo(_loadingDisposables);
      }
    }

    // If there are no menus on the stack, re-enable the battle button
    if(Count == 0 && !Pushing && !Popping)
    {
      const float kElapsedTime = 0.80f;
      // _lastFreeTime is updated on every idle frame, so this holds only on the first idle frame
      // after at least 0.8 s without one: if the stack is busy from t=10 to t=15, the button is
      // re-enabled at 15, but not during later consecutive idle frames.
      if(Time.time > _lastFreeTime + kElapsedTime)
      {
        var state = InstanceProvider.Get<IFrontEndGameState>();
        // This only turns the button on; it never turns it off.
        if(state != null && !state.BattleButton.interactable)
        {
          state.BattleButton.interactable = true;
        }
      }
      _lastFreeTime = Time.time;
    }
  }

  MenuData GetNextMenu()
  {
    if(_MenuStack.Count > 0)
    {
      return _MenuStack.First.Value;
    }
    else
    {
      return null;
    }
  }

  /// <summary>
  /// Push a new menu on to the stack.
  /// </summary>
  /// <param name="menuObject">The menu to push.</param>
  /// <param name="menuParams">The parameters to be passed to the menu controller.</param>
  public void PushMenu(GameObject menuObject, object menuParams = null, bool ignoreStateChange = false)
  {
    // A push during the Pushing or Popping window is dropped silently; ignoreStateChange bypasses
    // the guard.
    if(ignoreStateChange || !(Pushing || Popping))
    {
      if(menuObject == null)
      {
        throw new ArgumentNullException("menuObject");
      }

      DebugLogFormat("PushMenu start");
      _pushing = true;
      // The GameObject constructor makes the entry Superficial, so LoadMenu shows this object
      // without loading or instantiating anything.
      var newMenu = new MenuData(menuObject, menuParams);

      // The flag clears after 0.15 s whether or not the menu has been loaded by then.
      TimerManager.ObserveAfter(kPushPopMargin)
      .Subscribe(_ =>
      {
        DebugLogFormat("PushMenu stop");
        _pushing = false;
      })
      .AddTo(_disposables);

      _MenuStack.AddFirst(newMenu);
    }
    else
    {
      DebugLogFormat("Ignored PushMenu");
    }
  }

  /// <summary>
  /// Push a new menu on to the stack.
  /// </summary>
  /// <param name="menuPrefab">The menu to push.</param>
  /// <param name="menuParams">The parameters to be passed to the menu controller.</param>
  public void PushMenu(string menuPrefab, object menuParams = null, bool ignoreStateChange = false, bool animate = false)
  {
    if(ignoreStateChange || !(Pushing || Popping))
    {
      if(string.IsNullOrEmpty(menuPrefab))
      {
        throw new ArgumentNullException("menuPrefab");
      }

      DebugLogFormat("PushMenu start");
      _pushing = true;
      // The prefab is only loaded on a later frame, once OnUpdate sees this entry on top.
      var newMenu = new MenuData(menuPrefab, menuParams);

      TimerManager.ObserveAfter(kPushPopMargin)
      .Subscribe(_ =>
      {
        DebugLogFormat("PushMenu stop");
        _pushing = false;
      })
      .AddTo(_disposables);

      _MenuStack.AddFirst(newMenu);
    }
    else
    {
      DebugLogFormat("Ignored PushMenu");
    }
  }

  public IObservable<GameObject> ObservePushMenu(string menuPrefab, object menuParams = null)
  {
    if(string.IsNullOrEmpty(menuPrefab))
    {
      throw new ArgumentNullException("menuPrefab");
    }

    // The entry is added on subscribe, not on call. This path is never blocked by Pushing or
    // Popping. Disposing the subscription before the menu is loaded removes the entry wherever it
    // sits.
    return Observable.Create<GameObject>(observer =>
    {
      var newMenu = new MenuData(menuPrefab, menuParams, observer);
      _MenuStack.AddFirst(newMenu);

      return Disposable.Create(() =>
      {
        // Once LoadMenu has instantiated the menu, GameObject is set and the entry stays; the
        // completion sent after instantiation therefore leaves the menu on the stack.
        if(newMenu.GameObject == null)
        {
          _MenuStack.Remove(newMenu);
        }
      });
    });
  }

  /// <summary>
  /// Push a new menu to the end of the queue
  /// </summary>
  /// <param name="menuPrefab">The menu to push.</param>
  /// <param name="menuParams">The parameters to be passed to the menu controller.</param>
  public void PushBackMenu(string menuPrefab, object menuParams = null)
  {
    if(string.IsNullOrEmpty(menuPrefab))
    {
      throw new ArgumentNullException("menuPrefab");
    }

    var newMenu = new MenuData(menuPrefab, menuParams);
    // Goes to the bottom, so it shows only once every entry above it has been popped, or on the
    // next frame if the stack is empty; it neither checks nor sets Pushing.
    _MenuStack.AddLast(newMenu);
  }

  /// <summary>
  /// Replace the current menu with a new one
  /// </summary>
  /// <param name="menuPrefab">The menu to push.</param>
  /// <param name="menuParams">The parameters to be passed to the menu controller.</param>
  public void ReplaceMenu(string menuPrefab, object menuParams = null)
  {
    if(string.IsNullOrEmpty(menuPrefab))
    {
      throw new ArgumentNullException("menuPrefab");
    }

    // Both calls bypass the Pushing and Popping guard, and the list changes within one frame, so
    // OnUpdate sees only the new top and loads it directly over the old menu. On an empty stack
    // the pop logs an error and the push still runs.
    PopMenu(true);
    PushMenu(menuPrefab, menuParams, true);
  }

  /// <summary>
  /// Pop the current menu off the stack.
  /// </summary>
  public void PopMenu(bool ignoreStateChange = false, bool animate = false, bool waitForInit = false, bool containerCloseRequest = false)
  {
    if(ignoreStateChange || !(Pushing || Popping))
    {
      // An empty stack logs an error and returns before Popping is set.
      if(_MenuStack.Count <= 0)
      {
        Debug.LogError("Attempted to pop a menu but there's no menu to pop.");
        return;
      }

      DebugLogFormat("PopMenu start");
      _popping = true;
      var state = InstanceProvider.Get<IFrontEndGameState>();

      // If the player is still new and pressing the back buttons and stuff,
      // don't let him stay on the menus for too long.
      var tutorialStep = InstanceProvider.Get<ITutorialStepManager>();
      // Both freezes need a state and FrontEndGameState.Exists; the main-panel freeze also needs a
      // tutorial manager whose TutorialDone is false.
      if(!state.IsNull() && FrontEndGameState.Exists)
      {
        if(!tutorialStep.IsNull() && !tutorialStep.TutorialDone)
          state.FreezeMainPanelForAMoment(0.5f);

        state.FreezeBattleButtonForAMoment();
      }

      TimerManager.ObserveAfter(kPushPopMargin)
      .Subscribe(_ =>
      {
        DebugLogFormat("PopMenu stop");
        _popping = false;
      })
      .AddTo(_disposables);

      // Only the list changes here; the next LoadMenu started by OnUpdate exits and destroys the
      // popped menu.
      _MenuStack.RemoveFirst();
    }
    else
    {
      DebugLogFormat("Ignored PopMenu");
    }
  }

  public void Clear()
  {
    // Unlike PopMenu, Clear ignores and leaves alone Pushing and Popping, and removes the shown
    // menu at once, so no Exit hook runs.
    _MenuStack.Clear();

    var state = InstanceProvider.Get<IFrontEndGameState>();

    // If the player is still new and pressing the back buttons and stuff,
    // don't let him stay on the menus for too long.
    var tutorialStep = InstanceProvider.Get<ITutorialStepManager>();
    if(!state.IsNull() && FrontEndGameState.Exists)
    {
      if(!tutorialStep.IsNull() && !tutorialStep.TutorialDone)
        state.FreezeMainPanelForAMoment(0.5f);

      state.FreezeBattleButtonForAMoment();
    }

    // With the stack empty and the current entry null, OnUpdate finds nothing to load afterwards.
    if(_CurrentMenuData != null)
    {
      if(_CurrentMenuData.GameObject != null)
      {
        if(!_CurrentMenuData.Superficial)
        {
          UnityObjectManager.Destroy(_CurrentMenuData.GameObject);
        }
        else
        {
          _CurrentMenuData.GameObject.SetActive(false);
        }

        _CurrentMenuData = null;
      }
    }
  }

  /// <summary>
  /// Loads a menu asynchronously, removing the previously loaded menu (if any), and communicating
  /// with the old and new menus' IMenuControllers if applicable.
  /// WARNING: This will not run if there is already a menu being loaded.
  /// </summary>
  System.Collections.IEnumerator LoadMenu(MenuData nextMenu, IObserver<Unit> observer, CancellationToken cancellationToken)
  {
    ResourceRequest request = null;
    // The Resources load starts before the old menu's Exit runs, so the two overlap;
    // allowSceneActivation stays false until the old menu has exited.
    if(nextMenu != null)
    {
      if(!nextMenu.Superficial)
      {
        request = Resources.LoadAsync<GameObject>(nextMenu.Name);
        request.allowSceneActivation = false;
      }
      else
      {
        request = null;
      }
    }

    GameObject menuToDestroy = null;

    // Tell the current menu controller we're unloading it
    if(_CurrentMenuData != null)
    {
      var currentMenuObject = _CurrentMenuData.GameObject;
      // A current entry without a GameObject, for example one whose prefab failed to load, is
      // dropped; the next OnUpdate compares the top against null and starts a fresh load.
      if(currentMenuObject == null)
      {
        _CurrentMenuData = null;
        _Loading = false;
        yield break;
      }

      var controllerExit = currentMenuObject.GetComponent<IMenuControllerExit>();
      if(controllerExit != null)
      {
        var exitCompleted = false;
        controllerExit.Exit()
        .DoOnCompleted(() =>
        {
          exitCompleted = true;
        })
        .Subscribe()
        .AddTo(_loadingDisposables);

        // Waits frame by frame until the old menu's Exit observable completes.
        while(!exitCompleted && !cancellationToken.IsCancellationRequested)
        {
          yield return null;
        }

        if(cancellationToken.IsCancellationRequested)
        {
          _loadingDisposables.Dispose();
          yield break;
        }

        // Clear may have nulled the current entry during the exit wait; the load then stops
        // without showing nextMenu.
        if(_CurrentMenuData == null)
        {
          _Loading = false;
          yield break;
        }
      }

      var controllerParams = currentMenuObject.GetComponent<IMenuControllerParameters>();
      if(controllerParams != null)
      {
        // Copies the old menu's parameters back into its entry, so a new instance gets them if
        // that entry is shown again after the menu above it is popped.
        _CurrentMenuData.MenuParams = controllerParams.MenuParams;
      }

      // With no prefab to load (null or Superficial next), the old menu is destroyed now;
      // otherwise it stays up until the new asset has loaded.
      if(request == null)
      {
        if(!_CurrentMenuData.Superficial)
        {
          UnityObjectManager.Destroy(_CurrentMenuData.GameObject);
        }
      }
      else
      {
        if(!_CurrentMenuData.Superficial)
        {
          menuToDestroy = _CurrentMenuData.GameObject;
        }
      }
    }

    DebugLogFormat("MenuStack.LoadMenu: nextMenu: " + nextMenu + "\t" + (nextMenu.IsAlive() ? nextMenu.Name : "NA"));

    // From here the new entry counts as current, though its GameObject stays null until
    // instantiation.
    _CurrentMenuData = nextMenu;
    if(request != null)
    {
      request.allowSceneActivation = true;
      while(!request.isDone && !cancellationToken.IsCancellationRequested)
      {
        yield return null;
      }

      if(cancellationToken.IsCancellationRequested)
      {
        _loadingDisposables.Dispose();
        yield break;
      }

      UnityObjectManager.Destroy(menuToDestroy);

      if(request.asset != null)
      {
        var menuObject = UnityObjectManager.Instantiate(request.asset);

        menuObject.name = string.Format("Menu: {0}", nextMenu.Name);
        // Parenting under the persistent object keeps the menu across scene loads.
        menuObject.transform.SetParent(_menuStackParent.transform);
        _CurrentMenuData.GameObject = menuObject;

        if(menuObject != null)
        {
          var menuParameters = menuObject.GetComponent<IMenuControllerParameters>();
          if(menuParameters != null)
          {
            menuParameters.MenuParams = _CurrentMenuData.MenuParams;
          }

          // An ObservePushMenu subscriber gets the instance after MenuParams are set but before
          // Initialize and Enter run.
          if(_CurrentMenuData.Observer != null)
          {
            _CurrentMenuData.Observer.OnNext(menuObject);
            _CurrentMenuData.Observer.OnCompleted();
          }

          var menuInitialize = menuObject.GetComponent<IMenuControllerInitialize>();
          if(menuInitialize != null)
          {
            menuInitialize.Initialize();
          }

          var controllerEnter = menuObject.GetComponent<IMenuControllerEnter>();
          if(controllerEnter != null)
          {
            var enterCompleted = false;
            // Exit waits for completion, but Enter counts as done on its first value.
            controllerEnter.Enter()
            .Subscribe(_ =>
            {
              enterCompleted = true;
            })
            .AddTo(_loadingDisposables);

            while(!enterCompleted && !cancellationToken.IsCancellationRequested)
            {
              yield return null;
            }

            if(cancellationToken.IsCancellationRequested)
            {
              _loadingDisposables.Dispose();
              yield break;
            }
          }
        }
        else
        {
          Debug.LogWarning(string.Format("Menu [{0}] loaded, but without a MenuController component", nextMenu.Name));
        }
      }
      else
      {
        if(!string.IsNullOrEmpty(nextMenu.Name))
          Debug.LogError(string.Format("Failed to load {0}", nextMenu.Name));
      }
    }

    // Clearing _Loading lets the next OnUpdate compare the top entry again.
    _Loading = false;
    _loadingDisposables.Dispose();
    _loadingDisposables = new CompositeDisposable();
    observer.OnNext(Unit.Default);
    observer.OnCompleted();
  }

  public GameObject MenuStackParent
  {
    get { return _menuStackParent; }
  }

  /// <summary>
  /// Returns the currently active menu.
  /// </summary>
  public GameObject CurrentMenu
  {
    get
    {
      if(_CurrentMenuData == null)
      {
        return null;
      }
      else
      {
        return _CurrentMenuData.GameObject;
      }
    }
  }

  /// <summary>
  /// Counts stack entries, not shown menus, so it can be nonzero before anything has been loaded.
  /// </summary>
  public int Count
  {
    get
    {
      return _MenuStack.Count;
    }
  }

  bool _pushing = false;
  bool _popping = false;

  /// <summary>
  /// Besides guarding push and pop, both flags must be false before OnUpdate re-enables the battle
  /// button.
  /// </summary>
  public bool Pushing
  {
    get
    {
      return _pushing;
    }
  }

  public bool Popping
  {
    get
    {
      return _popping;
    }
  }

  float _lastFreeTime = 0;

  void DebugLogFormat(string message, params object[] p)
  {
  }
  #endregion

}
