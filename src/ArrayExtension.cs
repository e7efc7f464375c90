/*
 * Lowercase array helpers that forward to System.Array or index the array directly.
 */
using System;
using System.Runtime.InteropServices;

public static class ArrayExtension
{
	/// <summary>
	/// Throws IndexOutOfRangeException on an empty array, as does last.
	/// </summary>
	public static T first<T>(this T[] array) { return array[0]; }
	public static T last<T>(this T[] array) { return array[array.Length - 1]; }

	/// <summary>
	/// With the value omitted, [Optional] passes default(T), which clears every slot; returns the
	/// same array for chaining.
	/// </summary>
	public static T[] fill<T>(this T[] array, [Optional] T value)
	{
		for (int i = 0; i < array.Length; ++i) {
			array[i] = value;
		}
		return array;
	}

	/// <summary>
	/// Gives each slot its own new instance rather than one shared object.
	/// </summary>
	public static T[] fillNew<T>(this T[] array) where T : new()
	{
		for (int i = 0; i < array.Length; ++i) {
			array[i] = new T();
		}
		return array;
	}

	public static int indexOf<T>(this T[] array, T value) { return Array.IndexOf(array, value); }
	public static bool contains<T>(this T[] array, T value) { return array.indexOf(value) >= 0; }

	/// <summary>
	/// Returns default(T) when nothing matches; the findIndex overloads return -1 in that case.
	/// </summary>
	public static T find<T>(this T[] array, Predicate<T> match) { return Array.Find(array, match); }
	public static T[] findAll<T>(this T[] array, Predicate<T> match) { return Array.FindAll(array, match); }

	public static int findIndex<T>(this T[] array, Predicate<T> match) { return Array.FindIndex(array, match); }
	public static int findIndex<T>(this T[] array, int startIndex, Predicate<T> match) { return Array.FindIndex(array, startIndex, match); }
	public static int findIndex<T>(this T[] array, int startIndex, int count, Predicate<T> match) { return Array.FindIndex(array, startIndex, count, match); }
}
