/*
 * Declares DiDirectory inside System.IO and forwards Directory.CreateDirectory, which also creates
 * missing parent directories.
 */
using System.IO;
using UnityEngine;

namespace System.IO {
	public class DiDirectory : IDirectory {
		public void CreateDirectory (string path)
		{
		Directory.CreateDirectory(path);
		}
	}
}
