/*
 * Describes one item type from the item sheet. Indexes.setup reads the header once and stores the
 * column for each field, including five orb slots and one needed-orb count per element, and setup
 * then parses a value row through those columns. Key, Type and Name are the asserted columns;
 * enum-valued fields are parsed only when their column exists and otherwise keep their defaults.
 * Two static helpers fill the orb and needed-orb arrays, and the properties category and
 * nameWithLevel are computed on every read rather than stored.
 */
using UnityEngine;
using System;

public class ItemMasterData : AbstractMasterData<ItemMasterData.Indexes>
{
    /// <summary>
    /// Fixes the length of both orb arrays and matches the Orb1 to Orb5 headers handled in
    /// Indexes.setup, so raising it needs matching header cases.
    /// </summary>
    private const uint orbCount = 5;

    //------------------------------------------------
    // define
    //------------------------------------------------
    public class Indexes : AbstractMasterDataIndexes
    {
        public int key = -1;
        public int type = -1;
        public int element = -1;
        public int name = -1;
        public int nameLocalized = -1;
        public int level = -1;
        public int cost = -1;
        public int count = -1;
        public int value1 = -1;
        public int value2 = -1;
        public int value3 = -1;
        public int additionalEffectTrigger = -1;
        public int effect = -1;
        /// <summary>
        /// Slot n holds the column of header Orb(n+1), and setupOrbs skips slots holding a negative
        /// index.
        /// </summary>
        public int[] orbs = new int[ItemMasterData.orbCount].fill(-1);
        /// <summary>
        /// Indexed by the ElementType value cast to int, so it relies on each element's integer
        /// value being below the number of ElementType members.
        /// </summary>
        public int[] neededOrbs = new int[Enum.GetValues(typeof(ElementType)).Length].fill(-1);
        public int salePrice = -1;
        public int identificationPrice = -1;
        public int unidentifiedSalePrice = -1;
        public int sprite = -1;
        public int summary = -1;
        public int summaryLocalized = -1;
        public int description = -1;
        public int descriptionLocalized = -1;

        //------------------------------------------------
        // setup
        //------------------------------------------------

        public override void setup(string[] header)
        {
            for (int i=0; i<header.Length; ++i)
            {
                // Only the text before and after the first slash is used; Name, Summary and
                // Description pass that suffix to assignLocalizedIndex.
                string[] keys = header[i].Split('/');
                string key = keys[0];
                string parameter = (keys.Length <= 1) ? null : keys[1];

                switch(key)
                {
                    case "Key":
                        this.key = i;
                        break;
                    case "Name":
                        assignLocalizedIndex(parameter, i, ref this.name, ref this.nameLocalized);
                        break;
                    case "Type":
                        this.type = i;
                        break;
                    case "Element":
                        this.element = i;
                        break;
                    case "Level":
                        this.level = i;
                        break;
                    case "Cost":
                        this.cost = i;
                        break;
                    case "Count":
                        this.count = i;
                        break;
                    case "Value1":
                        this.value1 = i;
                        break;
                    case "Value2":
                        this.value2 = i;
                        break;
                    case "Value3":
                        this.value3 = i;
                        break;
                    case "AdditionalEffectTrigger":
                        this.additionalEffectTrigger = i;
                        break;
                    case "Effect":
						this.effect = i;
                        break;
                    case "Orb1":
                        this.orbs[0] = i;
                        break;
                    case "Orb2":
                        this.orbs[1] = i;
                        break;
                    case "Orb3":
                        this.orbs[2] = i;
                        break;
                    case "Orb4":
                        this.orbs[3] = i;
                        break;
                    case "Orb5":
                        this.orbs[4] = i;
                        break;
                    case "NeededFire":
                        // No header maps to the None slot, and setupNeededOrbs skips it.
                        this.neededOrbs[(int)ElementType.Fire] = i;
                        break;
                    case "NeededWater":
                        this.neededOrbs[(int)ElementType.Water] = i;
                        break;
                    case "NeededWind":
                        this.neededOrbs[(int)ElementType.Wind] = i;
                        break;
                    case "NeededLight":
                        this.neededOrbs[(int)ElementType.Light] = i;
                        break;
                    case "NeededDark":
                        this.neededOrbs[(int)ElementType.Dark] = i;
                        break;
                    case "SalePrice":
                        this.salePrice = i;
                        break;
                    case "IdentificationPrice":
                        this.identificationPrice = i;
                        break;
                    case "UnidentifiedSalePrice":
                        this.unidentifiedSalePrice = i;
                        break;
                    case "Sprite":
                        this.sprite = i;
                        break;
                    case "Summary":
                        assignLocalizedIndex(parameter, i, ref this.summary, ref this.summaryLocalized);
                        break;
                    case "Description":
                        assignLocalizedIndex(parameter, i, ref this.description, ref this.descriptionLocalized);
                        break;

                    default:
                        DebugUtil.warning("Ignored Index: " + header[i]);
                        break;
                }
            }
        }
    }

    //------------------------------------------------
    // property
    //------------------------------------------------
    public uint id;
    public string key = string.Empty;
    public string name = string.Empty;
    /// <summary>
    /// Derived from type on each read, so it needs no column and can't disagree with type.
    /// </summary>
    public ItemCategory category { get { return type.getCategory(); } }
    public ItemType type;
    public ElementType element;
    public uint level;
    /// <summary>
    /// Appends the locale's "level" text and the number when level is above zero. Name "Sword",
    /// level 3 and locale text "Lv" give "Sword Lv3"; level 0 returns the bare name.
    /// </summary>
    public string nameWithLevel {
        get {
            LocaleData locale = DataManager.instance.locale;
            if (level > 0) {
                return name + " " + locale.system.getTextOrEmpty("level") + level;
            } else {
                return name;
            }
        }
    }

    public uint cost;
    public uint count;
    public uint value1;
    public uint value2;
    public uint value3;
    public StatusEffectType additionalEffectTrigger;
    /// <summary>
    /// Nullable, so a row without an Effect column can be told apart from any real effect value;
    /// the field stays null in that case.
    /// </summary>
    public ResourcePath.Effect? effect;
    public ElementType[] orbs = new ElementType[ItemMasterData.orbCount].fill(ElementType.None);
    /// <summary>
    /// Counts per element, indexed the same way as Indexes.neededOrbs; the None entry stays 0.
    /// </summary>
    public uint[] neededOrbs = new uint[Enum.GetValues(typeof(ElementType)).Length].fill(0u);
    public uint salePrice;
    public uint identificationPrice;
    public uint unidentifiedSalePrice;
    public string sprite = string.Empty;
    public string summary = string.Empty;
    public string description = string.Empty;

    //------------------------------------------------
    // AbstractMasterData 
    //------------------------------------------------
    public override void setup(Indexes indexes, string[] values)
    {
        // These three columns are required, and key and type are then indexed directly without a
        // range check.
        DebugUtil.assert(indexes.key >= 0, "index is not found.");
        DebugUtil.assert(indexes.type >= 0, "index is not found.");
        DebugUtil.assert(indexes.name >= 0, "index is not found.");

        this.key = values[indexes.key];

        this.type = ItemTypeUtil.parse(values[indexes.type]);
        // Without an Element column, element keeps the enum's zero value.
        if (indexes.element >= 0)
        {
            this.element = ElementTypeUtil.parse(values[indexes.element]);
        }

        tryGetLocalizedText(values, indexes.name, indexes.nameLocalized, ref this.name, "-");
        tryGetUint(values, indexes.level, ref this.level);
        tryGetUint(values, indexes.cost, ref this.cost);
        tryGetUint(values, indexes.count, ref this.count);
        tryGetUint(values, indexes.value1, ref this.value1);
        tryGetUint(values, indexes.value2, ref this.value2);
        tryGetUint(values, indexes.value3, ref this.value3);

        if (indexes.additionalEffectTrigger >= 0)
        {
            this.additionalEffectTrigger = StatusEffectTypeUtil.parse(values[indexes.additionalEffectTrigger]);
        }

        if (indexes.effect >= 0)
        {
            this.effect = EffectTypeUtil.parse(values[indexes.effect]);
        }
        // The orb helpers write into the arrays created with the object rather than replacing
        // them.
        setupOrbs(this.orbs, indexes.orbs, values);

        setupNeededOrbs(this.neededOrbs, indexes.neededOrbs, values);

        tryGetUint(values, indexes.salePrice, ref this.salePrice);
        tryGetUint(values, indexes.identificationPrice, ref this.identificationPrice);
        tryGetUint(values, indexes.unidentifiedSalePrice, ref this.unidentifiedSalePrice);

        tryGetLocalizedText(values, indexes.summary, indexes.summaryLocalized, ref this.summary, "-");
        tryGetLocalizedText(values, indexes.description, indexes.descriptionLocalized, ref this.description, "-");

        // Unlike the other texts, the sprite is copied as it stands, without the tryGetText
        // helper.
        if (indexes.sprite >= 0) {
            this.sprite = values[indexes.sprite];
        }
    }

    /// <summary>
    /// Walks the column slots in order. orbs[i] is overwritten only where slot i holds a
    /// nonnegative column index; slots with a negative index keep their prior value.
    /// </summary>
    private static void setupOrbs(ElementType[] orbs, int[] indexes, string[] values)
    {
        for (uint i = 0; i < indexes.Length; ++i)
        {
            var index = indexes[i];
            if (index >= 0)
            {
                orbs[i] = ElementTypeUtil.parse(values[index]);
            }
        }
    }

    private static void setupNeededOrbs(uint[] neededOrbs, int[] indexes, string[] values)
    {
        // Goes over every ElementType member and reads the count from that element's column; None
        // is skipped because no header maps to it.
        foreach(ElementType e in Enum.GetValues(typeof(ElementType)))
        {
            if (e == ElementType.None)
            {
                continue;
            }

            var i = indexes[(int)e];
            // Passes the array element by ref, so the count lands directly in neededOrbs; whether
            // an absent column changes it is up to tryGetUint.
            tryGetUint(values, i, ref neededOrbs[(int)e]);
        }
    }
}
