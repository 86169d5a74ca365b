using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanrilin.Common.ExtensionMethods
{
	public static class ArrayExtensionMethods
	{
		/// <summary>
		/// Finds the index of the first index where an item occurs in an array.
		/// </summary>
		/// <typeparam name="T">The type stored in the array.</typeparam>
		/// <param name="source">The array in which to find the index of an item.</param>
		/// <param name="item">The item for which the first occurrance will be found.</param>
		/// <exception cref="System.NullReferenceException">If the source array is null.</exception>
		/// <exception cref="System.NullReferenceException">If the item is null.</exception>
		/// <returns>The index where the item occurs in the array. If item does not exist in the array then -1 will be returned.</returns>
		public static int IndexOf<T>(this T[] source, T item)
		{
			if (source == null)
			{ throw new NullReferenceException("source was null"); }

			if (item == null)
			{ throw new NullReferenceException("item was null"); }

			// Contains scans the array once before the loop scans it again, so a match costs two
			// passes.
			if (source.Contains(item))
			{
				// The item is never null here, and EqualityComparer handles a null element in
				// source.
				for (int index = 0; index < source.Length; index++)
				{
					if (EqualityComparer<T>.Default.Equals(source[index], item))
					{
						return index;
					}
				}
			}

			return -1;
		}

		/// <summary>
		/// Remove an element at a given index from an array.
		/// </summary>
		/// <typeparam name="T">The type of object stored in the array.</typeparam>
		/// <param name="source">The array from which the element will be removed.</param>
		/// <param name="index">The index of the element that should be removed.</param>
		/// <exception cref="System.NullReferenceException">If the source array is null.</exception>
		/// <exception cref="System.ArgumentOutOfRangeException">If the index given is out of range.</exception>
		/// <returns>The reconstructed array with the given element removed.</returns>
		public static T[] RemoveAt<T>(this T[] source, int index)
		{
			if (source == null)
			{
				throw new NullReferenceException("source was null");
			}
			else if (index > (source.Length - 1) || index < 0)
			{
				throw new ArgumentOutOfRangeException("index", "Index was out of range. Must be non-negative and less than the size of the array.");
			}
			else
			{
				// The result is one element shorter; with a single-element array it is empty.
				// Example: {a,b,c} with index 1 gives {a,c}.
				T[] dest = new T[source.Length - 1];

				if (index > 0)
				{ Array.Copy(source, 0, dest, 0, index); }

				if (index < source.Length - 1)
				{ Array.Copy(source, index + 1, dest, index, source.Length - index - 1); }

				return dest;
			}
		}

		/// <summary>
		/// Removes the first occurrance of a given item from an array.
		/// </summary>
		/// <typeparam name="T">The type of object stored in the array.</typeparam>
		/// <param name="source">The array from which to remove the item.</param>
		/// <param name="item">The item to remove from the array.</param>
		/// <exception cref="System.ArgumentException">If the source array does not contain the item.</exception>
		/// <returns>The reconstructed array with the first occurrance of the item removed.</returns>
		public static T[] Remove<T>(this T[] source, T item)
		{
			T[] dest;
			// A null source throws from Contains here, before IndexOf's own null check is reached.
			if (source.Contains(item))
			{
				int index = source.IndexOf<T>(item);
				dest = source.RemoveAt<T>(index);
			}
			else
			{
				throw new ArgumentException("source array does not contain item");
			}

			return dest;
		}

		/// <summary>
		/// Adds an item to the end of an array.
		/// </summary>
		/// <typeparam name="T">The type of object stored in the array.</typeparam>
		/// <param name="source">The array to which we want to append an item.</param>
		/// <param name="item">The item to append to the array.</param>
		public static void Add<T>(ref T[] source, T item)
		{
			if (source == null)
			{
				throw new NullReferenceException("source was null");
			}
			// Array.Resize swaps in a new array, handed back through the ref parameter.
			Array.Resize(ref source, source.Length + 1);
			source[source.Length - 1] = item;
		}

		/// <summary>
		/// Finds the indexes where a given pattern occurs in an array.
		/// </summary>
		/// <typeparam name="T">The type of object stored in the array.</typeparam>
		/// <param name="source">The array where we search for indexes of a pattern.</param>
		/// <param name="pattern">The pattern for which indexes are to be found.</param>
		/// <exception cref="System.NullReferenceException">If the source array is null</exception>
		/// <returns>An array of integers that is the indexes where the pattern starts.</returns>
		public static int[] GetIndexesOfPattern<T>(this IList<T> source, IList<T> pattern) where T : IEquatable<T>
		{
			if (source == null)
			{ throw new NullReferenceException("source was null"); }

			List<int> indexes = new List<int>();

			// An empty or null pattern, or one longer than source, gives an empty array instead of
			// an exception.
			if (pattern == null || pattern.Count == 0 || pattern.Count > source.Count)
			// no pattern was given or the pattern was larger than the given array so cannot be found
			{
				return indexes.ToArray();
			}

			// Last start is Count - pattern.Count. Example: source length 5 and pattern length 2
			// test starts 0 to 3.
			for (int i = 0; i < source.Count() - pattern.Count + 1; i++)
			// if the pattern is a length of 1 then we want to iterate over every element in the array at least once, which we do by going from 0 to length
			// if the pattern length is greater than 1, then we have found the last possible starting index for a pattern is the end of the source array minus the length of the pattern
			// so we must add 1 as we want every element in the array to the end of the pattern to be tested meaning we test the exact final element which gives us an inclusive range to work with
			{
				bool bPatternMatch = true;
				// The inner loop does not stop at the first mismatch, so every start position
				// costs the full pattern length.
				for (int j = 0; j < pattern.Count; j++)
				{
					// if the pattern values do not match at the current position then the pattern does not occur here
					if (!pattern[j].Equals(source[i + j]))
					{
						bPatternMatch = false;
					}
				}
				if (bPatternMatch)
				// the pattern exists at the current position
				{
					// Overlapping matches are all reported: pattern {1,1} in {1,1,1} gives {0,1}.
					indexes.Add(i);
				}
			}
			return indexes.ToArray();
		}
	}
}
