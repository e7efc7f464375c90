/// <summary>
/// Parses text into a StatusEffectType; null or empty text yields Invalid without reaching the
/// shared parser.
/// </summary>
public static class StatusEffectTypeUtil {
	private static EnumParser<StatusEffectType> _parser = new EnumParser<StatusEffectType>();
	
	public static StatusEffectType parse(string type) {
		if (string.IsNullOrEmpty(type)) {
			return StatusEffectType.Invalid;
		}
		
		return _parser.parse(type);
	}
}
