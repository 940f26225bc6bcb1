/*
 * Serializable holder for one resource path, set in the inspector or by the constructor and
 * read-only through Path.
 */
using System;
using UnityEngine;

[Serializable]
public class ResourceLink
{
    [SerializeField]
    private string _Path;

    public ResourceLink() { }

    public ResourceLink(string defaultPath)
    {
        _Path = defaultPath;
    }

    public string Path
    {
        get { return _Path; }
    }
}
