/*
 * Reads master-data rows that arrive as one string array per row. A subclass's setup receives the
 * Indexes object and the row values, then pulls each column through the tryGet helpers. Those
 * helpers skip a column whose index is negative or whose cell is empty, and in that case leave the
 * caller's ref value as it was. For localized text, assignLocalizedIndex records which column
 * holds the default language and which holds the active application language. tryGetLocalizedText
 * then reads the active column first and falls back to the default one. Both language codes are
 * fetched from I18N again on every access.
 */
using System;

public abstract class AbstractMasterData<Indexes> : IMasterData where Indexes : class {
	//========================================
	// プロパティ
	//========================================
	protected static string defaultLanguageCode {
		get { return I18N.toLanguageCode(I18N.defaultLanguage); }
	}

	protected static string activeLanguageCode {
		get { return I18N.toLanguageCode(I18N.applicationLanguage); }
	}

	//========================================
	// メソッド
	//========================================
	abstract public void setup(Indexes indexes, string[] values);

	/// <summary>
	/// Returns true only for a header made of the name, a slash and the active language code. A
	/// header naming any other language, including the default one, is not matched here.
	/// </summary>
	protected static bool isLocalizedHeader(string header, string name) {
		return (header == (name + "/" + activeLanguageCode));//べつにほかの言語でもいいけど、とりあえず
	}

	/// <summary>
	/// Call this once per language column with that column's code; a null code counts as the
	/// default language. If the active language equals the default, both indexes point at the same
	/// column. If the code matches neither language, both ref indexes keep their previous values.
	/// </summary>
	protected static void assignLocalizedIndex(string languageCode, int index, ref int defaultIndex, ref int localizedIndex) {
		if (null == languageCode) {
			languageCode = defaultLanguageCode;
		}
		if (languageCode == defaultLanguageCode) {
			defaultIndex = index;
		}
		if (languageCode == activeLanguageCode) {
			localizedIndex = index;
		}
	}

	/// <summary>
	/// A negative index is skipped inside tryGetValue, so a localized column that was never
	/// assigned falls straight through to the default column. Text found this way also overwrites
	/// value even when value already held something.
	/// </summary>
	protected static bool tryGetLocalizedText(string[] values, int defaultIndex, int localizedIndex, ref string value, string undefinedText = "-") {
		var temp = string.Empty;
		// The localized column is read first, then the default language's column.
		foreach (int index in new int[] { localizedIndex, defaultIndex }) {
			// The lambda ignores the fallback and returns the raw cell text, so temp is just the
			// cell's string.
			if (tryGetValue(values, index, ref temp, (text, defaultValue) => text)) {
				if (null != temp && 0 < temp.Length) {
					value = temp;
					return true;
				}
			}
		}
		
		// Missing or empty text in both columns yields the placeholder and false.
		value = undefinedText;
		return false;
	}

	protected static bool tryGetText(string[] values, int index, ref string value) {
		return tryGetValue(values, index, ref value, (text, defaultValue) => text);
	}
	
	protected static bool tryGetInt(string[] values, int index, ref int value) {
		return tryGetValue(values, index, ref value, (text, defaultValue) => getInt(text, defaultValue));
	}
	
	protected static bool tryGetUint(string[] values, int index, ref uint value) {
		return tryGetValue(values, index, ref value, (text, defaultValue) => getUint(text, defaultValue));
	}
	
	protected static bool tryGetFloat(string[] values, int index, ref float value) {
		return tryGetValue(values, index, ref value, (text, defaultValue) => getFloat(text, defaultValue));
	}

	protected static bool tryGetBool(string[] values, int index, ref bool value) {
		return tryGetValue(values, index, ref value, (text, defaultValue) => getBool(text, defaultValue));
	}

	/// <summary>
	/// Shared by every tryGet helper. It returns false for a negative index or for a null or empty
	/// cell, leaving value untouched. Otherwise value becomes func applied to the text and the
	/// current value. The index must be below values.Length, or the array access throws.
	/// </summary>
	protected static bool tryGetValue<T>(string[] values, int index, ref T value, Func<string, T, T> func) {
		if (index < 0) {
			return false;
		}

		var text = values[index];
		if (null == text || 0 >= text.Length) {
			return false;
		}

		// The current value is passed in as the converter's fallback. Because empty text never
		// reaches this line, the getX converters always parse here.
		value = func(text, value);
		return true;
	}

	protected static int getInt(string value, int defaultValue) {
		if (string.IsNullOrEmpty(value)) {
			return defaultValue;
		}
		
		// int.Parse throws on text that is not an integer, so a malformed cell aborts setup for
		// that row.
		return int.Parse(value);
	}
	
	protected static uint getUint(string value, uint defaultValue) {
		if (string.IsNullOrEmpty(value)) {
			return defaultValue;
		}
		
		return uint.Parse(value);
	}
	
	protected static float getFloat(string value, float defaultValue) {
		if (string.IsNullOrEmpty(value)) {
			return defaultValue;
		}
		
		return float.Parse(value);
	}
	
	protected static bool getBool(string value, bool defaultValue) {
		if (string.IsNullOrEmpty(value)) {
			return defaultValue;
		}

		// Boolean columns hold integers: "0" gives false, while "1" or "-3" give true. Text such
		// as "true" throws from int.Parse.
		return (0 != int.Parse(value));
	}
}
