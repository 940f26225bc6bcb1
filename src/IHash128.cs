/*
 * Exposes parsing of a hash string into a Hash128 value.
 */
using UnityEngine;

public interface IHash128 {
    Hash128 Parse(string hashString);
}
