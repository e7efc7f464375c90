/// <summary>
/// Formats integers with group separators and no decimals in the current culture, for example
/// 1234567 as 1,234,567 under en-US.
/// </summary>
public static class IntegerExtension
{
	public static string toCommaSeparatedString(this int value) { return value.ToString("N0"); }
	public static string toCommaSeparatedString(this long value) { return value.ToString("N0"); }
	public static string toCommaSeparatedString(this uint value) { return value.ToString("N0"); }
	public static string toCommaSeparatedString(this ulong value) { return value.ToString("N0"); }
}
