/*
 * Declares loading an asset bundle from a file path or a byte array, either synchronously or as an
 * async request, with shorter overloads that drop the crc and file offset.
 */
using UnityEngine;

public interface IAssetBundle {
AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset);
AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc);
AssetBundleCreateRequest LoadFromFileAsync(string path);
AssetBundle LoadFromFile(string path, uint crc, ulong offset);
AssetBundle LoadFromFile(string path, uint crc);
AssetBundle LoadFromFile(string path);
AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc);
AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary);
AssetBundle LoadFromMemory(byte[] binary, uint crc);
AssetBundle LoadFromMemory(byte[] binary);
}
