/// <summary>
/// Maps effect names and element types to ResourcePath.Effect values. parse returns null for a null
/// or empty name and otherwise passes the name to one shared EnumParser. getDefaultAttackEffect
/// returns a fixed attack effect for each of the five elements and Hit_Enemy for ElementType.None;
/// any other value asserts and still returns Hit_Enemy.
/// </summary>
public static class EffectTypeUtil
{
    private static EnumParser<ResourcePath.Effect> _parser = new EnumParser<ResourcePath.Effect>();

    public static ResourcePath.Effect? parse(string type)
    {
        if(string.IsNullOrEmpty(type))
        {
            return null;
        }

        return _parser.parse(type);
    }

    public static ResourcePath.Effect getDefaultAttackEffect(ElementType element)
    {
        switch(element)
        {
            case ElementType.None:
                return ResourcePath.Effect.Hit_Enemy;

            case ElementType.Fire:
                return ResourcePath.Effect.Attack_Fire_1;

            case ElementType.Water:
                return ResourcePath.Effect.Attack_Water_1;

            case ElementType.Wind:
                return ResourcePath.Effect.Attack_Wind_1;

            case ElementType.Light:
                return ResourcePath.Effect.Attack_Light_1;

            case ElementType.Dark:
                return ResourcePath.Effect.Attack_Dark_1;

            default:
                DebugUtil.assert(false, "Unexpected Element: " + element);
                return ResourcePath.Effect.Hit_Enemy;
        }
    }


}
