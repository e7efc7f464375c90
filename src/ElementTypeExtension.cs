/// <summary>
/// 属性種別の拡張
/// </summary>
public static class ElementTypeExtension
{
    /// <param name="type">属性種別</param>
    /// <returns>属性名</returns>
    public static string getName(this ElementType type)
    {
        // Each element's display name comes from the locale's system texts under a fixed key.
        switch (type)
        {
            case ElementType.None: return SingletonGameObject<DataManager>.instance.locale.system.getTextOrEmpty("element_none");
            case ElementType.Fire: return SingletonGameObject<DataManager>.instance.locale.system.getTextOrEmpty("element_fire");
            case ElementType.Water: return SingletonGameObject<DataManager>.instance.locale.system.getTextOrEmpty("element_water");
            case ElementType.Wind: return SingletonGameObject<DataManager>.instance.locale.system.getTextOrEmpty("element_wind");
            case ElementType.Light: return SingletonGameObject<DataManager>.instance.locale.system.getTextOrEmpty("element_light");
            case ElementType.Dark: return SingletonGameObject<DataManager>.instance.locale.system.getTextOrEmpty("element_dark");
            // Any value outside the listed elements gives an empty string.
            default: return string.Empty;
        }
    }

    /// <param name="type">属性種別</param>
    /// <returns>この属性の弱点とする属性種別</returns>
    public static ElementType? getWeakness(this ElementType type)
    {
        switch (type)
        {
            // Fire, Water and Wind form a cycle: Fire gives Water, Water gives Wind, and Wind
            // gives Fire.
            case ElementType.Fire: return ElementType.Water;
            case ElementType.Water: return ElementType.Wind;
            case ElementType.Wind: return ElementType.Fire;
            // Light and Dark map to each other.
            case ElementType.Light: return ElementType.Dark;
            case ElementType.Dark: return ElementType.Light;
            // None and unlisted values have no weakness and return null.
            default: return null;
        }
    }
}
