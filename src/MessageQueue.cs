/*
 * Turns message requests into menus: both Add methods push the message prefab onto the back of the
 * menu stack with a filled parameter object, and PopMessage pops the top menu. On injection it
 * registers itself as IMessageQueue with the instance provider, and Dispose undoes that
 * registration.
 */
using System;
using Zenject;
using UnityEngine;
using UniRx;

public class MessageQueue : IMessageQueue, IDisposable
{
    /// <summary>
    /// Prefab path shared by both Add methods.
    /// </summary>
    private const string kMessageMenuPrefabPath = "Menus/MessageMenu";

    [Inject]
    IMenuStack MenuStack;

    private CompositeDisposable _disposables = new CompositeDisposable();

    [Inject]
    void OnInject(IInstanceProvider instanceProvider)
    {
        // The registration handle is kept so Dispose can remove it.
        instanceProvider.Register<IMessageQueue>(this).AddTo(_disposables);
    }

    public void AddSpriteMessage(Sprite sprite, string message, Transform destination, Color? color = null)
    {
        // A missing colour becomes white; a sprite given here is shown by the message menu's child
        // image.
        MenuStack.PushBackMenu(kMessageMenuPrefabPath, new MessageMenuController.MessageMenuControllerParams()
            {
                SpriteAsset = sprite,
                Message = message,
                Destination = destination,
                Color = color.HasValue ? color.Value : Color.white
            });
    }

    public void AddMessage(string message, Transform destination, Color? color = null)
    {
        // A null sprite makes the message menu hide its image.
        MenuStack.PushBackMenu(kMessageMenuPrefabPath, new MessageMenuController.MessageMenuControllerParams()
            {
                SpriteAsset = null,
                Message = message,
                Destination = destination,
                Color = color.HasValue ? color.Value : Color.white
            });
    }

    public void PopMessage()
    {
        // Called by the message menu once its stay time ends; it pops whatever menu is on top.
        MenuStack.PopMenu();
    }

    public void Dispose()
    {
        _disposables.Dispose();
    }
}
