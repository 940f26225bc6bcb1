/*
 * Gets data files by path, handing a string to a callback, and exposes a readiness stream and a
 * manifest short code.
 */
using System;
using UniRx;

public interface IDataFileManager
{
	IObservable<UniRx.Unit> WhenReady();
	void GetDataFile(string filePath, Action<string> callback);
	string ManifestShortCode { get; }
}
