/*
 * Builds UnityWebRequest objects for GET, DELETE, HEAD, PUT and POST, and for texture and asset
 * bundle downloads. Creating a request does not send it; the caller still sends each one. The
 * asset bundle overloads add a CRC and cache by version number or Hash128. GenerateBoundary and
 * SerializeSimpleForm give the multipart boundary and the url-encoded body used for form posts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;


//used as a proxy for UnityWebRequest copmonent during unit tesitng and builds
//where WebGL support is required
public interface IUnityWebRequest
{
	UnityWebRequest Get(string uri);

	UnityWebRequest Delete(string uri);

	UnityWebRequest Head(string uri);

	UnityWebRequest GetTexture(string uri);

	UnityWebRequest GetTexture(string uri, bool nonReadable);

	UnityWebRequest GetAssetBundle(string uri);

	UnityWebRequest GetAssetBundle(string uri, uint crc);

	UnityWebRequest GetAssetBundle(string uri, uint version, uint crc);

	UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc);

	UnityWebRequest Put(string uri, byte[] bodyData);

	UnityWebRequest Put(string uri, string bodyData);

	UnityWebRequest Post(string uri, string postData);

	UnityWebRequest Post(string uri, WWWForm formData);

	UnityWebRequest Post(string uri, Dictionary<string,string> formFields);

	byte[] GenerateBoundary ();

	byte[] SerializeSimpleForm (Dictionary<string,string> formFields);
}
