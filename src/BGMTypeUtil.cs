/// <summary>
/// Turns a BGM type string into a BGMType through a shared EnumParser, and returns Invalid for a
/// null or empty string without parsing it.
/// </summary>
public static class BGMTypeUtil
{
    private static EnumParser<BGMType> _parser = new EnumParser<BGMType>();

    public static BGMType parse(string type)
    {
        if(string.IsNullOrEmpty(type))
        {
            return BGMType.Invalid;
        }

        return _parser.parse(type);
    }
}
