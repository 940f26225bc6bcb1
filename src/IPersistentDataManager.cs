using System.Collections.Generic;
using UniRx;

/// <summary>
/// Files kept in the player's persistent data folder, by path relative to it.
/// </summary>
public interface IPersistentDataManager
{
	IEnumerable<string> DataFiles { get; }
	void Delete(string dataPath);
	IObservable<string> Read(string dataPath);
	string CreatePersistentDataDirectory();
	void WriteAllText(string dataPath, string text);
}
