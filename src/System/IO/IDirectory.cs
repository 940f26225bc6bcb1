namespace System.IO {
	/// <summary>
	/// Mirrors System.IO.Directory.CreateDirectory.
	/// </summary>
	public interface IDirectory {
		void CreateDirectory (string path);
	}
}
