/*
 * Exposes Unity's static AssetBundle loaders through an object that holds no state, and each
 * method returns exactly what the matching AssetBundle call returns. The Async variants hand back
 * an AssetBundleCreateRequest, which the caller polls or yields on until its assetBundle is ready.
 * The other methods block and return the bundle directly.
 */
using UnityEngine;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
using UnityEngine.SceneManagement;
public class DiAssetBundle : IAssetBundle
{
    public DiAssetBundle()
    {
    }
    /// <summary>
    /// offset is the byte position in the file where the bundle data starts. A crc of 0 skips
    /// Unity's checksum test, and a non-zero crc must match the bundle's content.
    /// </summary>
    public AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc, ulong offset)
    {
        return AssetBundle.LoadFromFileAsync(path, crc, offset);
    }
    public AssetBundleCreateRequest LoadFromFileAsync(string path, uint crc)
    {
        return AssetBundle.LoadFromFileAsync(path, crc);
    }
    public AssetBundleCreateRequest LoadFromFileAsync(string path)
    {
        return AssetBundle.LoadFromFileAsync(path);
    }
    public AssetBundle LoadFromFile(string path, uint crc, ulong offset)
    {
        return AssetBundle.LoadFromFile(path, crc, offset);
    }
    public AssetBundle LoadFromFile(string path, uint crc)
    {
        return AssetBundle.LoadFromFile(path, crc);
    }
    public AssetBundle LoadFromFile(string path)
    {
        return AssetBundle.LoadFromFile(path);
    }
    public AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary, uint crc)
    {
        return AssetBundle.LoadFromMemoryAsync(binary, crc);
    }
    public AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
    {
        return AssetBundle.LoadFromMemoryAsync(binary);
    }
    public AssetBundle LoadFromMemory(byte[] binary, uint crc)
    {
        return AssetBundle.LoadFromMemory(binary, crc);
    }
    public AssetBundle LoadFromMemory(byte[] binary)
    {
        return AssetBundle.LoadFromMemory(binary);
    }
}
