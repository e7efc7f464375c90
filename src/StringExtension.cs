/*
 * String helpers for splitting on string separators and for filling named placeholders.
 */
using System;
using System.Collections.Generic;
using System.Text;

public static class StringExtension
{
	public static string[] Split(this string original, params string[] separator)
	{
		// Keeps empty pieces: a,,b split on a comma gives a, an empty string and b.
		return original.Split(separator, StringSplitOptions.None);
	}

	public static string[] Split(this string original, int count, params string[] separator)
	{
		return original.Split(separator, count, StringSplitOptions.None);
	}

	public static string formatByName(this string format, IDictionary<string, object> args)
	{
		if(string.IsNullOrEmpty(format)) { return format; }

		var builder = new StringBuilder(format);
		foreach(var pair in args) {
			// Every occurrence of each {key} is replaced; placeholders with no matching key stay
			// as they are.
			builder.Replace("{" + pair.Key + "}", pair.Value.ToString());
		}
		return builder.ToString();
	}
}
