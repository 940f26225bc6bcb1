using UniRx;
using UnityEngine;

/// <summary>
/// Downloads images from the web.
/// </summary>
public interface IWebImageManager
{
	IObservable<Texture2D> GetImage(string url);
}
