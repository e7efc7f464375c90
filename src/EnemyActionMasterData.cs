/*
 * Describes one enemy action: its kind, target, three numeric values, an optional attached status
 * effect and presentation data such as animation, effect and item sprite. Indexes.setup maps
 * header names, split at '/', to column positions, and the row setup reads each row through them,
 * parsing enum columns with their parse helpers only when the column was found. The
 * StatusEffectType, Count and EffectValue1 to EffectValue3 columns are gathered into a separate
 * StatusEffectMasterData by getStatusEffect rather than stored as fields here. Only the Key and
 * Name columns are required.
 */
using System;
using UnityEngine;

public class EnemyActionMasterData : AbstractMasterData<EnemyActionMasterData.Indexes>
{
    //--------------------------------------------------------------------------
    // Indexes
    //--------------------------------------------------------------------------

    public class Indexes : AbstractMasterDataIndexes
    {
        //----------------------------------------------------------------------
        // Interfaces
        //----------------------------------------------------------------------

        public override void setup(string[] header)
        {
            int count = header.Length;

            for (int i = 0; i < count; ++i)
            {
                // Only the text before the first '/' selects the field; the suffix is used just
                // for Name, so "Type/en" still maps to type.
                var values = header[i].Split('/');
                var value = values[0];
                var suffix = values.Length > 1 ? values[1] : null;

                switch (value)
                {
                    case "Key":
                        key = i;
                        break;
                    case "Name":
                        assignLocalizedIndex(suffix, i, ref name, ref nameLocalized);
                        break;
                    case "Type":
                        type = i;
                        break;
                    case "Value1":
                        value1 = i;
                        break;
                    case "Value2":
                        value2 = i;
                        break;
                    case "Value3":
                        value3 = i;
                        break;
                    case "AdditionalEffectTrigger":
                        additionalEffectTrigger = i;
                        break;
                    case "StatusEffectType":
                        statusEffectType = i;
                        break;
                    case "EffectTarget":
                        effectTarget = i;
                        break;
                    case "AllowOverwriting":
                        allowOverwriting = i;
                        break;
                    case "Probability":
                        probability = i;
                        break;
                    case "Count":
                        // The field needs "this." because the local count above shadows it;
                        // without it, this line would assign the loop bound and stop the header
                        // scan right after this column.
                        this.count = i;
                        break;
                    case "EffectValue1":
                        effectValue1 = i;
                        break;
                    case "EffectValue2":
                        effectValue2 = i;
                        break;
                    case "EffectValue3":
                        effectValue3 = i;
                        break;
                    case "Stock":
                        stock = i;
                        break;
                    case "VariableCount":
                        variableCount = i;
                        break;
                    case "VariableAction":
                        variableAction = i;
                        break;
                    case "Animation":
                        animation = i;
                        break;
                    case "Effect":
                        effect = i;
                        break;
                    case "ItemSprite":
                        itemSprite = i;
                        break;
                    default:
                        // The switch is case-sensitive and unknown names only log a warning, so a
                        // misspelt header leaves its index at -1.
                        DebugUtil.warning("Ignored Index: " + header[i]);
                        break;
                }
            }
        }

        //----------------------------------------------------------------------
        // Fields
        //----------------------------------------------------------------------

        public int key = -1;
        public int name = -1;
        public int nameLocalized = -1;
        public int type = -1;
        public int value1 = -1;
        public int value2 = -1;
        public int value3 = -1;
        public int additionalEffectTrigger = -1;
        public int statusEffectType = -1;
        public int effectTarget = -1;
        public int allowOverwriting = -1;
        public int probability = -1;
        public int count = -1;
        public int effectValue1 = -1;
        public int effectValue2 = -1;
        public int effectValue3 = -1;
        public int stock = -1;
        public int variableCount = -1;
        public int variableAction = -1;
        public int effect = -1;
        public int itemSprite = -1;
        public int animation = -1;
    }

    //--------------------------------------------------------------------------
    // Fields
    //--------------------------------------------------------------------------

    public string key = string.Empty;
    public string name = string.Empty;
    public EnemyActionType type;
    /// <summary>
    /// Used when the header has no EffectTarget column.
    /// </summary>
    public EnemyActionTarget effectTarget = EnemyActionTarget.Player;
    public uint value1;
    public uint value2;
    public uint value3;
    public StatusEffectType additionalEffectTrigger;
    /// <summary>
    /// Stays null unless the header has a StatusEffectType column; it is built per row by
    /// getStatusEffect.
    /// </summary>
    public StatusEffectMasterData statusEffect;
    public bool allowOverwriting = true;
    public uint probability = 0;
    public uint stock = 0;
    public uint variableCount = 0;
    public string variableAction = string.Empty;
    /// <summary>
    /// Nullable so that a missing Effect column shows as null rather than as a default enum value.
    /// </summary>
    public ResourcePath.Effect? effect;
    public string itemSprite = string.Empty;
    public EnemyActionAnimation animation;

    //--------------------------------------------------------------------------
    // Interfaces
    //--------------------------------------------------------------------------

    public override void setup(Indexes indexes, string[] values)
    {
        // Key and Name must be present in the header; every other column here is optional.
        DebugUtil.assert(indexes.key >= 0, "index is not found.");
        DebugUtil.assert(indexes.name >= 0, "index is not found.");

        key = values[indexes.key];
        tryGetLocalizedText(values, indexes.name, indexes.nameLocalized, ref name, "-");

        // Without a Type column, type keeps the enum's default value.
        if (indexes.type >= 0)
        {
            type = EnemyActionTypeUtil.parse(values[indexes.type]);
        }

        tryGetUint(values, indexes.value1, ref value1);
        tryGetUint(values, indexes.value2, ref value2);
        tryGetUint(values, indexes.value3, ref value3);

        // Parsed with the same StatusEffectTypeUtil as the attached status effect's type, but
        // stored as a separate trigger field.
        if (indexes.additionalEffectTrigger >= 0)
        {
            additionalEffectTrigger = StatusEffectTypeUtil.parse(values[indexes.additionalEffectTrigger]);
        }

        // A new StatusEffectMasterData is built for each row, so rows never share one instance.
        if (indexes.statusEffectType >= 0)
        {
            statusEffect = getStatusEffect(indexes, values);
        }

        if (indexes.effectTarget >= 0)
        {
            effectTarget = EnemyActionTargetUtil.parse(values[indexes.effectTarget]);
        }

        tryGetBool(values, indexes.allowOverwriting, ref allowOverwriting);

        tryGetUint(values, indexes.probability, ref probability);
        tryGetUint(values, indexes.stock, ref stock);
        tryGetUint(values, indexes.variableCount, ref variableCount);
        tryGetText(values, indexes.variableAction, ref variableAction);

        // Animation, like type, is parsed only when its column was found.
        if (indexes.animation >= 0)
        {
            animation = EnemyActionAnimationUtil.parse(values[indexes.animation]);
        }

        if (indexes.effect >= 0)
        {
            effect = EffectTypeUtil.parse(values[indexes.effect]);
        }

        tryGetText(values, indexes.itemSprite, ref itemSprite);
    }

    /// <summary>
    /// Collects the status-effect columns of one row into a new StatusEffectMasterData: the type
    /// from StatusEffectType, then count and the three values from Count and EffectValue1 to
    /// EffectValue3. The type cell is parsed without a further check, so the early null return is
    /// what guards a missing StatusEffectType column; setup also checks it before calling.
    /// </summary>
    private StatusEffectMasterData getStatusEffect(Indexes indexes, string[] values)
    {
        if (indexes.statusEffectType < 0)
        {
            return null;
        }

        var statusEffect = new StatusEffectMasterData();

        statusEffect.type = StatusEffectTypeUtil.parse(values[indexes.statusEffectType]);
        // Each of these columns is optional on its own, and its value goes by ref straight into
        // the new object's fields.
        tryGetUint(values, indexes.count, ref statusEffect.count);
        tryGetUint(values, indexes.effectValue1, ref statusEffect.value1);
        tryGetUint(values, indexes.effectValue2, ref statusEffect.value2);
        tryGetUint(values, indexes.effectValue3, ref statusEffect.value3);

        return statusEffect;
    }
}
