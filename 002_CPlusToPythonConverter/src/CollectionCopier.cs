using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Copies of the collections in a saved conversion state. Each element goes through copy when one
/// is given; a null copy keeps the element references.
/// </summary>
internal static class CollectionCopier
{
	public static List<T> Copy<T>(List<T> list, Func<T, T> copy)
	{
		if (list == null)
		{
			return null;
		}
		return copy == null ? new List<T>(list) : list.Select(copy).ToList();
	}

	/// <summary>
	/// The copy has the same top element as the original. new Stack&lt;T&gt;(stack) alone would
	/// reverse the order, because a stack enumerates from the top.
	/// </summary>
	public static Stack<T> Copy<T>(Stack<T> stack, Func<T, T> copy)
	{
		if (stack == null)
		{
			return null;
		}
		IEnumerable<T> bottomToTop = stack.Reverse();
		return new Stack<T>(copy == null ? bottomToTop : bottomToTop.Select(copy));
	}
}
