namespace System.IO {
	/// <summary>
	/// Mirrors the members of System.IO.File that the game uses.
	/// </summary>
	public interface IFile {
		void Delete (string path);
		bool Exists (string path);
		DateTime GetLastWriteTime (string path);
		string ReadAllText (string path);
		void SetLastWriteTime (string path, DateTime lastWriteTime);
		void WriteAllText (string path, string contents);
	}
}
