/// <summary>
/// Resolves sound effects either by name or by the visual effect they go with. parse turns a string
/// into an SE value through a shared EnumParser. getEffectSE picks the battle sound for an Effect
/// and returns null where no sound is listed.
/// </summary>
public static class SETypeUtil
{
    /// <summary>
    /// One parser instance is created with the class and serves every call.
    /// </summary>
    private static EnumParser<ResourcePath.SE> _parser = new EnumParser<ResourcePath.SE>();

    /// <summary>
    /// Returns null instead of throwing when the string names no SE value, which lets callers such
    /// as SoundEventHandler skip unknown keys.
    /// </summary>
    public static ResourcePath.SE? parse(string type)
    {
        return _parser.parseOrNull(type);
    }

    /// <summary>
    /// Several effects share one sound. Any effect not listed in the switch, including values added
    /// to the enum later, gives null, and the caller has to handle that.
    /// </summary>
    public static ResourcePath.SE? getEffectSE(ResourcePath.Effect effect)
    {
        switch (effect) {
            // Within each element, tiers 1 and 2 share the base attack sound and tier 3 uses the
            // _2 variant. For example, Attack_Water_2 gives Battle_Attack_Water, while
            // Attack_Water_3 gives Battle_Attack_Water_2.
            case ResourcePath.Effect.Attack_Fire_1:
            case ResourcePath.Effect.Attack_Fire_2:
                return ResourcePath.SE.Battle_Attack_Fire;
            case ResourcePath.Effect.Attack_Fire_3:
                return ResourcePath.SE.Battle_Attack_Fire_2;
            case ResourcePath.Effect.Attack_Water_1:
            case ResourcePath.Effect.Attack_Water_2:
                return ResourcePath.SE.Battle_Attack_Water;
            case ResourcePath.Effect.Attack_Water_3:
                return ResourcePath.SE.Battle_Attack_Water_2;
            case ResourcePath.Effect.Attack_Wind_1:
            case ResourcePath.Effect.Attack_Wind_2:
                return ResourcePath.SE.Battle_Attack_Wind;
            case ResourcePath.Effect.Attack_Wind_3:
                return ResourcePath.SE.Battle_Attack_Wind_2;
            case ResourcePath.Effect.Attack_Light_1:
            case ResourcePath.Effect.Attack_Light_2:
                return ResourcePath.SE.Battle_Attack_Light;
            case ResourcePath.Effect.Attack_Light_3:
                return ResourcePath.SE.Battle_Attack_Light_2;
            case ResourcePath.Effect.Attack_Dark_1:
            case ResourcePath.Effect.Attack_Dark_2:
                return ResourcePath.SE.Battle_Attack_Dark;
            case ResourcePath.Effect.Attack_Dark_3:
                return ResourcePath.SE.Battle_Attack_Dark_2;
            // Normal and enemy hits share the plain damage sound; only a critical hit has its own.
            case ResourcePath.Effect.Hit_Normal:
            case ResourcePath.Effect.Hit_Enemy:
                return ResourcePath.SE.Battle_Damage;
            case ResourcePath.Effect.Hit_Critical:
                return ResourcePath.SE.Battle_Damage_Critical;
            // Curing poison reuses the healing sound.
            case ResourcePath.Effect.Heal:
            case ResourcePath.Effect.Cure_Poison:
                return ResourcePath.SE.Battle_Heal;
            // Every buff, whether a resistance, a reward or a plain buff, plays the one buff
            // sound.
            case ResourcePath.Effect.Buff:
            case ResourcePath.Effect.Buff_Resist_Fire:
            case ResourcePath.Effect.Buff_Resist_Water:
            case ResourcePath.Effect.Buff_Resist_Wind:
            case ResourcePath.Effect.Buff_Resist_Light:
            case ResourcePath.Effect.Buff_Resist_Dark:
            case ResourcePath.Effect.Buff_ExpUp:
            case ResourcePath.Effect.Buff_MoneyUp:
            case ResourcePath.Effect.Buff_ItemDropRateUp:
                return ResourcePath.SE.Battle_Buff;
            // Power-down and weakness debuffs share one sound, while poison has a sound of its
            // own.
            case ResourcePath.Effect.Debuff:
            case ResourcePath.Effect.Debuff_PowerDown_Fire:
            case ResourcePath.Effect.Debuff_PowerDown_Water:
            case ResourcePath.Effect.Debuff_PowerDown_Wind:
            case ResourcePath.Effect.Debuff_PowerDown_Light:
            case ResourcePath.Effect.Debuff_PowerDown_Dark:
            case ResourcePath.Effect.Debuff_Weakness_Fire:
            case ResourcePath.Effect.Debuff_Weakness_Water:
            case ResourcePath.Effect.Debuff_Weakness_Wind:
            case ResourcePath.Effect.Debuff_Weakness_Light:
            case ResourcePath.Effect.Debuff_Weakness_Dark:
                return ResourcePath.SE.Battle_Debuff;
            case ResourcePath.Effect.Debuff_Poison:
                return ResourcePath.SE.Battle_Poison;
            // Each boss effect maps to its own sound.
            case ResourcePath.Effect.Boss_Attack_Light:
                return ResourcePath.SE.Battle_Attack_EvliGod_Light;
            case ResourcePath.Effect.Boss_Attack_Meteor:
                return ResourcePath.SE.Battle_Attack_EvliGod_Meteor;
            case ResourcePath.Effect.Boss_Attack_Sword:
                return ResourcePath.SE.Battle_Attack_FinalBoss;
        }
        return null;
    }
}
