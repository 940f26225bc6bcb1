/*
 * Puts GameObject's static creation and search methods behind an interface, so scene lookups can
 * be substituted.
 */
using UnityEngine;

public interface IGameObject {
    GameObject CreatePrimitive(PrimitiveType type);

    GameObject FindGameObjectWithTag(string tag);

    GameObject FindWithTag(string tag);

    GameObject[] FindGameObjectsWithTag(string tag);

    GameObject Find(string name);
}
