/*
 * Serialized scene asset path; Path passes it to RemoveFirst with "Assets/" and ".unity".
 */
using System;
using UnityEngine;


[Serializable]
public class SceneLink
{
    [SerializeField] private string _Path;


    public string Path { get { return this._Path.RemoveFirst(new string[] { "Assets/", ".unity" }); } }
}
