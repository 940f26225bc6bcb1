/*
 * Turns A* Pathfinding tag names into bit masks. The name at index i of GetTagNames gets bit 1 <<
 * i, the table is cached statically on first use, and several tags combine by OR.
 */
using Pathfinding;
using System.Collections.Generic;

public static class AStarPathExtensionMethods
{
	public static int MaskForTag(this AstarPath @this, string tag)
	{
		var tagCache = GetTagCache(@this);
		return tagCache.GetValue(tag);
	}

	public static int MaskForTags(this AstarPath @this, params string[] tags)
	{
		var sumMask = 0;
		for (var i = 0; i < tags.Length; i++)
		{
			sumMask |= @this.MaskForTag(tags[i]);
		}

		return sumMask;
	}

	private static Dictionary<string, int> _tagCache;

	private static Dictionary<string, int> GetTagCache(this AstarPath @this)
	{
		if (_tagCache == null)
		{
			var tags = @this.GetTagNames();
			if (_tagCache == null)
			{
				_tagCache = new Dictionary<string, int>();
				for (var i = 0; i < tags.Length; i++)
				{
					// For example, the third name gets 1 << 2 = 4.
					_tagCache[tags[i]] = 1 << i;
				}
			}
		}
		return _tagCache;
	}
}
