/*
 * Parses a hexadecimal string into a Hash128 using Unity's static parser.
 */
using UnityEngine;

public class DiHash128 : IHash128 
{
    public Hash128 Parse(string hashString)
    {
        return Hash128.Parse(hashString);
    }
}
