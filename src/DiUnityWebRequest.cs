/*
 * Implements IUnityWebRequest by forwarding to Unity's UnityWebRequest factories, plus
 * UnityWebRequestTexture for the GetTexture overloads. Each factory only builds and configures a
 * request, and nothing is sent until the caller sends the returned request. The caller owns that
 * request and should dispose it when done.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class DiUnityWebRequest : IUnityWebRequest
{
	public UnityWebRequest Get (string uri)
	{
	return UnityWebRequest.Get(uri);
	}
	public UnityWebRequest Delete (string uri)
	{
	return UnityWebRequest.Delete(uri);
	}
	public UnityWebRequest Head (string uri)
	{
	return UnityWebRequest.Head(uri);
	}
	public UnityWebRequest GetTexture (string uri)
	{
	return UnityWebRequestTexture.GetTexture(uri);
	}
	/// <summary>
	/// Setting nonReadable to true keeps the downloaded texture out of CPU-readable memory, so
	/// script cannot read its pixels back.
	/// </summary>
	public UnityWebRequest GetTexture (string uri, bool nonReadable)
	{
	return UnityWebRequestTexture.GetTexture(uri, nonReadable);
	}
	public UnityWebRequest GetAssetBundle (string uri)
	{
	return UnityWebRequest.GetAssetBundle(uri);
	}
	public UnityWebRequest GetAssetBundle (string uri, uint crc)
	{
	return UnityWebRequest.GetAssetBundle(uri, crc);
	}
	/// <summary>
	/// The version and hash overloads let Unity cache the bundle and reuse the cached copy when the
	/// version or hash matches.
	/// </summary>
	public UnityWebRequest GetAssetBundle (string uri, uint version, uint crc)
	{
	return UnityWebRequest.GetAssetBundle(uri, version, crc);
	}
	public UnityWebRequest GetAssetBundle (string uri, Hash128 hash, uint crc)
	{
	return UnityWebRequest.GetAssetBundle(uri, hash, crc);
	}
	public UnityWebRequest Put (string uri, byte[] bodyData)
	{
	return UnityWebRequest.Put(uri, bodyData);
	}
	public UnityWebRequest Put (string uri, string bodyData)
	{
	return UnityWebRequest.Put(uri, bodyData);
	}
	public UnityWebRequest Post (string uri, string postData)
	{
	return UnityWebRequest.Post(uri, postData);
	}
	public UnityWebRequest Post (string uri, WWWForm formData)
	{
	return UnityWebRequest.Post(uri, formData);
	}
	public UnityWebRequest Post (string uri, Dictionary<string,string> formFields)
	{
	return UnityWebRequest.Post(uri, formFields);
	}
	public byte[] GenerateBoundary ()
	{
	return UnityWebRequest.GenerateBoundary();
	}
	public byte[] SerializeSimpleForm (Dictionary<string,string> formFields)
	{
	return UnityWebRequest.SerializeSimpleForm(formFields);
	}
}
