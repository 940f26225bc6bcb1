/*
 * Downloads images by URL as textures and caches each successful result, so later requests for
 * that URL return the stored texture at once. On a miss the download starts on subscription. An
 * HTTP error is logged with its status, headers and message, and the sequence completes without a
 * value.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UniRx;


public class WebImageManager : IWebImageManager
{
	private Dictionary<string, Texture2D> _textureCache = new Dictionary<string, Texture2D>();
	
	public IObservable<Texture2D> GetImage(string url)
	{
		if (_textureCache.ContainsKey(url))
		{
			return Observable.Return(_textureCache[url]);
		}
		
		return Observable.Create<Texture2D>(observer =>
		{
			return ObservableWWW.GetWWW(url)
				.CatchIgnore((WWWErrorException ex) =>
				{
					string log = string.Format("WWW Error: Status Code {0}\tResponse: {1}\tMessage: {2}",
						(ex.HasResponse ? ex.StatusCode.ToString() : string.Empty),
						(string.Join(",", ex.ResponseHeaders.Select((item) => { return string.Format("{0}:{1}", item.Key, item.Value); }).ToArray())),
						ex.RawErrorMessage);
                            
					Debug.LogError(log);
					observer.OnCompleted();
				})
				.Subscribe(www =>
				{
					Texture2D source = www.texture;
					// The decoded image is loaded into a new DXT1 texture of the same size, and
					// the temporary texture from the request is destroyed.
					Texture2D texture = new Texture2D(source.width, source.height, TextureFormat.DXT1, false);
					UnityEngine.Object.Destroy(source);
					www.LoadImageIntoTexture(texture);
					www.Dispose();
                    
					_textureCache[url] = texture;
					observer.OnNext(texture);
					observer.OnCompleted();
				});
		});
	}
}
