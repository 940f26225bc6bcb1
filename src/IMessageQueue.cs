using UnityEngine;

/// <summary>
/// Shows on-screen messages one after another.
/// </summary>
public interface IMessageQueue
{
	void AddMessage(string message, Transform destination = null, Color? color = null);
	void AddSpriteMessage(Sprite sprite, string message, Transform destination, Color? color = null);
	void PopMessage();
}
