/*
 * Defines an enemy type: name, element, level and group-size ranges, growth data for HP, power,
 * experience and money, a drop-table key, up to five action patterns and sprite names.
 * Indexes.setup maps header names, split at '/', to column indexes, and the row setup reads each
 * row through them, then raises the second value of each min/max or initial/final pair to the
 * first when it is lower. The drop property resolves dropKey against the enemy-drop table held by
 * the DataManager singleton. Key, Name and the unnumbered ActionKey columns are required.
 */
using System;
using UnityEngine;

public class EnemyMasterData : AbstractMasterData<EnemyMasterData.Indexes>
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
                // Only the text before the first '/' picks the field; the suffix after it matters
                // only for Name.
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
                    case "Element":
                        element = i;
                        break;
                    case "IsHuman":
                        isHuman = i;
                        break;
                    case "MinLevel":
                        minLevel = i;
                        break;
                    case "MaxLevel":
                        maxLevel = i;
                        break;
                    case "MinCount":
                        minCount = i;
                        break;
                    case "MaxCount":
                        maxCount = i;
                        break;
                    case "HpInitial":
                        hpInitial = i;
                        break;
                    case "HpFinal":
                        hpFinal = i;
                        break;
                    case "HpCurve":
                        hpCurve = i;
                        break;
                    case "MinPowerInitial":
                        minPowerInitial = i;
                        break;
                    case "MaxPowerInitial":
                        maxPowerInitial = i;
                        break;
                    case "MinPowerFinal":
                        minPowerFinal = i;
                        break;
                    case "MaxPowerFinal":
                        maxPowerFinal = i;
                        break;
                    case "PowerCurve":
                        powerCurve = i;
                        break;
                    case "ExpInitial":
                        expInitial = i;
                        break;
                    case "ExpFinal":
                        expFinal = i;
                        break;
                    case "ExpCurve":
                        expCurve = i;
                        break;
                    case "MoneyInitial":
                        moneyInitial = i;
                        break;
                    case "MoneyFinal":
                        moneyFinal = i;
                        break;
                    case "MoneyCurve":
                        moneyCurve = i;
                        break;
                    case "DropKey":
                        dropKey = i;
                        break;
                    // The unnumbered ActionKey and ActionWeight columns form slot 0, which has no
                    // level or HP-ratio column, so those two indexes stay -1 for it; ActionKey1 to
                    // ActionKey4 fill slots 1 to 4.
                    case "ActionKey":
                        actions[0].actionKey = i;
                        break;
                    case "ActionWeight":
                        actions[0].actionWeight = i;
                        break;
                    case "ActionKey1":
                        actions[1].actionKey = i;
                        break;
                    case "ActionLevel1":
                        actions[1].actionLevel = i;
                        break;
                    case "ActionHpRatio1":
                        actions[1].actionHpRatio = i;
                        break;
                    case "ActionWeight1":
                        actions[1].actionWeight = i;
                        break;
                    case "ActionKey2":
                        actions[2].actionKey = i;
                        break;
                    case "ActionLevel2":
                        actions[2].actionLevel = i;
                        break;
                    case "ActionHpRatio2":
                        actions[2].actionHpRatio = i;
                        break;
                    case "ActionWeight2":
                        actions[2].actionWeight = i;
                        break;
                    case "ActionKey3":
                        actions[3].actionKey = i;
                        break;
                    case "ActionLevel3":
                        actions[3].actionLevel = i;
                        break;
                    case "ActionHpRatio3":
                        actions[3].actionHpRatio = i;
                        break;
                    case "ActionWeight3":
                        actions[3].actionWeight = i;
                        break;
                    case "ActionKey4":
                        actions[4].actionKey = i;
                        break;
                    case "ActionLevel4":
                        actions[4].actionLevel = i;
                        break;
                    case "ActionHpRatio4":
                        actions[4].actionHpRatio = i;
                        break;
                    case "ActionWeight4":
                        actions[4].actionWeight = i;
                        break;
                    case "Sprite":
                        sprite = i;
                        break;
                    case "Thumbnail":
                        thumbnail = i;
                        break;
                    default:
                        // Matching is case-sensitive and unknown names only log a warning, so a
                        // column such as ActionKey5 is dropped and no index records it.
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
        public int element = -1;
        public int isHuman = -1;
        public int minLevel = -1;
        public int maxLevel = -1;
        public int minCount = -1;
        public int maxCount = -1;
        public int hpInitial = -1;
        public int hpFinal = -1;
        public int hpCurve = -1;
        public int minPowerInitial = -1;
        public int maxPowerInitial = -1;
        public int minPowerFinal = -1;
        public int maxPowerFinal = -1;
        public int powerCurve = -1;
        public int expInitial = -1;
        public int expFinal = -1;
        public int expCurve = -1;
        public int moneyInitial = -1;
        public int moneyFinal = -1;
        public int moneyCurve = -1;
        public int dropKey = -1;
        /// <summary>
        /// Five slots, sized by actionCount: slot 0 plus the numbered slots 1 to 4.
        /// </summary>
        public EnemyActionPatternIndexes[] actions = new EnemyActionPatternIndexes[actionCount].fillNew();
        public int sprite = -1;
        public int thumbnail = -1;
    }

    //--------------------------------------------------------------------------
    // EnemyActionPatternIndexes
    //--------------------------------------------------------------------------

    public class EnemyActionPatternIndexes
    {
        /// <summary>
        /// Column indexes for one action slot, each -1 while the header lacks that column.
        /// </summary>
        public int actionKey = -1;
        public int actionLevel = -1;
        public int actionHpRatio = -1;
        public int actionWeight = -1;
    }

    //--------------------------------------------------------------------------
    // EnemyActionPattern
    //--------------------------------------------------------------------------

    public class EnemyActionPattern
    {
        //----------------------------------------------------------------------
        // Fields
        //----------------------------------------------------------------------

        public string actionKey = string.Empty;
        /// <summary>
        /// Start values passed by ref to tryGetUint; slot 0 has no level or HP-ratio column, so
        /// those indexes are always -1 for it.
        /// </summary>
        public uint actionLevel = 1;
        public uint actionHpRatio = 100;
        public uint actionWeight = 1;
    }

    //--------------------------------------------------------------------------
    // Static
    //--------------------------------------------------------------------------

    private const uint actionCount = 5;

    //--------------------------------------------------------------------------
    // Fields
    //--------------------------------------------------------------------------

    public string key = string.Empty;
    public string name = string.Empty;
    public ElementType element;
    public bool isHuman;
    /// <summary>
    /// Starting values for a range; setup raises maxLevel to minLevel when the row gives a smaller
    /// maximum.
    /// </summary>
    public uint minLevel = 1;
    public uint maxLevel = 99;
    public uint minCount = 1;
    public uint maxCount = 1;
    public uint hpInitial = 1;
    public uint hpFinal = 1;
    /// <summary>
    /// Curve selectors keep the enum default unless the header supplies the matching curve column.
    /// </summary>
    public CurveType hpCurve;
    public uint minPowerInitial;
    public uint maxPowerInitial;
    public uint minPowerFinal;
    public uint maxPowerFinal;
    public CurveType powerCurve;
    public uint expInitial;
    public uint expFinal;
    public CurveType expCurve;
    public uint moneyInitial;
    public uint moneyFinal;
    public CurveType moneyCurve;
    public string dropKey = string.Empty;
    /// <summary>
    /// Slot i is null when its action key column is missing or its cell is empty; slot 0 is the
    /// unnumbered ActionKey column.
    /// </summary>
    public EnemyActionPattern[] actionPatterns = new EnemyActionPattern[actionCount].fill(null);
    public string sprite = string.Empty;
    public string thumbnail = string.Empty;

    //--------------------------------------------------------------------------
    // Properties
    //--------------------------------------------------------------------------

    public EnemyDropMasterData drop
    {
        // Looks dropKey up in DataManager's enemyDrops on every read, with no caching, and returns
        // null when no entry has that key.
        get
        {
            EnemyDropMasterData dropData;

            if (SingletonGameObject<DataManager>.instance.enemyDrops.TryGetValue(dropKey, out dropData))
            {
                return dropData;
            }
            
            return null;
        }
    }

    //--------------------------------------------------------------------------
    // Interfaces
    //--------------------------------------------------------------------------

    public override void setup(Indexes indexes, string[] values)
    {
        // The header must have Key, Name and the unnumbered ActionKey columns; all other columns
        // may be absent.
        DebugUtil.assert(indexes.key >= 0, "index is not found.");
        DebugUtil.assert(indexes.name >= 0, "index is not found.");
        DebugUtil.assert(indexes.actions[0].actionKey >= 0, "index is not found.");

        key = values[indexes.key];

        tryGetLocalizedText(values, indexes.name, indexes.nameLocalized, ref name, "-");

        // Element, like the curves below, is parsed only when its column exists; otherwise it
        // keeps the enum's default value.
        if (indexes.element >= 0)
        {
            element = ElementTypeUtil.parse(values[indexes.element]);
        }

        tryGetBool(values, indexes.isHuman, ref isHuman);
        tryGetUint(values, indexes.minLevel, ref minLevel);
        tryGetUint(values, indexes.maxLevel, ref maxLevel);

        // Clamped only after both reads, so the order of the two tryGetUint calls does not matter;
        // MinLevel 5 with MaxLevel 3 becomes 5 to 5.
        if (maxLevel < minLevel) 
        {
            maxLevel = minLevel;
        }

        tryGetUint(values, indexes.minCount, ref minCount);
        tryGetUint(values, indexes.maxCount, ref maxCount);

        // The count range is repaired the same way: MinCount 3 with MaxCount 2 yields 3 to 3.
        if (maxCount < minCount)
        {
            maxCount = minCount;
        }

        tryGetUint(values, indexes.hpInitial, ref hpInitial);
        tryGetUint(values, indexes.hpFinal, ref hpFinal);

        // Final HP is raised to the initial HP when lower, so HpInitial 50 with HpFinal 20 becomes
        // 50 to 50; the curve is parsed separately and only when its column exists.
        if (hpFinal < hpInitial)
        {
            hpFinal = hpInitial;
        }

        if (indexes.hpCurve >= 0)
        {
            hpCurve = CurveTypeUtil.parse(values[indexes.hpCurve]);
        }

        tryGetUint(values, indexes.minPowerInitial, ref minPowerInitial);
        tryGetUint(values, indexes.minPowerFinal, ref minPowerFinal);

        // Each power bound is clamped only against its own initial value: minPowerFinal against
        // minPowerInitial and maxPowerFinal against maxPowerInitial, with no comparison between
        // the min and max bounds.
        if (minPowerFinal < minPowerInitial)
        {
            minPowerFinal = minPowerInitial;
        }

        tryGetUint(values, indexes.maxPowerInitial, ref maxPowerInitial);
        tryGetUint(values, indexes.maxPowerFinal, ref maxPowerFinal);

        if (maxPowerFinal < maxPowerInitial)
        {
            maxPowerFinal = maxPowerInitial;
        }

        // Both power bounds share the single PowerCurve column.
        if (indexes.powerCurve >= 0)
        {
            powerCurve = CurveTypeUtil.parse(values[indexes.powerCurve]);
        }

        tryGetUint(values, indexes.expInitial, ref expInitial);
        tryGetUint(values, indexes.expFinal, ref expFinal);

        // Experience and money follow the same initial-to-final clamp as HP.
        if (expFinal < expInitial)
        {
            expFinal = expInitial;
        }

        if (indexes.expCurve >= 0)
        {
            expCurve = CurveTypeUtil.parse(values[indexes.expCurve]);
        }

        tryGetUint(values, indexes.moneyInitial, ref moneyInitial);
        tryGetUint(values, indexes.moneyFinal, ref moneyFinal);

        // MoneyInitial 100 with MoneyFinal 0 becomes 100 to 100.
        if (moneyFinal < moneyInitial)
        {
            moneyFinal = moneyInitial;
        }

        // Money growth uses its own curve column, separate from the HP, power and experience
        // curves.
        if (indexes.moneyCurve >= 0)
        {
            moneyCurve = CurveTypeUtil.parse(values[indexes.moneyCurve]);
        }

        // Without a DropKey column, dropKey keeps its initial value.
        if (indexes.dropKey >= 0)
        {
            dropKey = values[indexes.dropKey];
        }

        // All five slots are rebuilt on every setup call, so each slot reflects only this row.
        for (uint i = 0; i < actionCount; ++i)
        {
            actionPatterns[i] = getEnemyActionPattern(indexes.actions[i], values);
        }

        // Sprite and Thumbnail are plain text columns read last; neither is required.
        tryGetText(values, indexes.sprite, ref sprite);
        tryGetText(values, indexes.thumbnail, ref thumbnail);
    }

    /// <summary>
    /// Builds one action slot from a row: it returns null when the slot's key column is absent or
    /// its cell is empty, otherwise a new EnemyActionPattern whose level, HP ratio and weight start
    /// at 1, 100 and 1 and are passed to tryGetUint.
    /// </summary>
    private static EnemyActionPattern getEnemyActionPattern(EnemyActionPatternIndexes indexes, string[] values)
    {
        if (indexes.actionKey < 0)
        {
            return null;
        }

        var actionKey = values[indexes.actionKey];

        // A row with an empty ActionKey2 cell leaves actionPatterns[2] null even if ActionWeight2
        // holds a number.
        if (string.IsNullOrEmpty(actionKey))
        {
            return null;
        }

        var actionPattern = new EnemyActionPattern();

        actionPattern.actionKey = actionKey;
        // Level, HP ratio and weight are each optional, and their values go by ref into the new
        // pattern's fields.
        tryGetUint(values, indexes.actionLevel, ref actionPattern.actionLevel);
        tryGetUint(values, indexes.actionHpRatio, ref actionPattern.actionHpRatio);
        tryGetUint(values, indexes.actionWeight, ref actionPattern.actionWeight);

        return actionPattern;
    }
}
