/*
 * Serializable pair of a chest id and a medal level, placed into a free slot.
 */
using System;

[Serializable]
public class LockedChest
{
    public string chestId;
    public int medalLevel;
}
