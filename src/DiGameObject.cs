/*
 * Finds and creates GameObjects through Unity's static lookups. FindWithTag and
 * FindGameObjectWithTag each return one tagged object, while FindGameObjectsWithTag returns all of
 * them. Find matches by name or hierarchy path, and the single-object lookups return null when no
 * active object matches.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Collections;
using UnityEngine.Bindings;
using UnityEngine.Internal;
using UnityEngine.Scripting;
using UnityEngine.Scripting.APIUpdating;

public class DiGameObject : IGameObject
{
    public DiGameObject()
    {
    }
    public GameObject CreatePrimitive(PrimitiveType type)
    {
        return GameObject.CreatePrimitive(type);
    }
    public GameObject FindGameObjectWithTag(string tag)
    {
        return GameObject.FindGameObjectWithTag(tag);
    }
    public GameObject FindWithTag(string tag)
    {
        return GameObject.FindWithTag(tag);
    }
    public GameObject[] FindGameObjectsWithTag(string tag)
    {
        return GameObject.FindGameObjectsWithTag(tag);
    }
    public GameObject Find(string name)
    {
        return GameObject.Find(name);
    }
}
