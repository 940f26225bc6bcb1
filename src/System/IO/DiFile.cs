/*
 * Declares DiFile inside System.IO and forwards six static File calls for existence checks,
 * reading and writing text, deletion and write timestamps.
 */
using System;
using System.IO;
using UnityEngine;

namespace System.IO {
	public class DiFile : IFile {
		public void Delete (string path)
		{
		File.Delete(path);
		}
		public bool Exists (string path)
		{
		return File.Exists(path);
		}
		public DateTime GetLastWriteTime (string path)
		{
		return File.GetLastWriteTime(path);
		}
		public string ReadAllText (string path)
		{
		return File.ReadAllText(path);
		}
		public void SetLastWriteTime (string path, DateTime lastWriteTime)
		{
		File.SetLastWriteTime(path, lastWriteTime);
		}
		public void WriteAllText (string path, string contents)
		{
		// Creates the file, or overwrites it completely if it exists.
		File.WriteAllText(path, contents);
		}
	}
}
