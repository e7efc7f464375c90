/*
 * Defines player grades from a sheet. Indexes.setup maps header names to columns, and setup fills
 * name, level and salary settings from a value row, with every column optional. Grades sort by
 * level through both IComparable forms, and the non-generic form forwards to the typed one.
 */
using UnityEngine;

public class PlayerGradeMasterData : AbstractMasterData<PlayerGradeMasterData.Indexes>, System.IComparable<PlayerGradeMasterData>, System.IComparable
{
    //------------------------------------------------
    // define
    //------------------------------------------------
    public class Indexes : AbstractMasterDataIndexes
    {
        public int name = -1;
        public int nameLocalized = -1;
        public int level = -1;
        public int salaryInitial = -1;
        public int salaryFinal = -1;
        public int salaryCurve = -1;
        
        //------------------------------------------------
        // setup
        //------------------------------------------------
        
        public override void setup(string[] header) {
            for(int i=0; i<header.Length; ++i) {
                string[] keys = header[i].Split('/');
                string key = keys[0];
                string parameter = (keys.Length <= 1) ? null : keys[1];
                
                switch (key) {
                    case "Name":
                        assignLocalizedIndex(parameter, i, ref this.name, ref this.nameLocalized);
                        break;
                    case "Level":
                        this.level = i;
                        break;
                    case "SalaryInitial":
                        this.salaryInitial = i;
                        break;
                    case "SalaryFinal":
                        this.salaryFinal = i;
                        break;
                    case "SalaryCurve":
                        this.salaryCurve = i;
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
    public string name = "";
    /// <summary>
    /// Starts at 1, so a row without a Level column ranks as level 1.
    /// </summary>
    public uint level = 1;
    public uint salaryInitial;
    public uint salaryFinal;
    public CurveType salaryCurve;
    
    //------------------------------------------------
    // AbstractMasterData
    //------------------------------------------------
    public override void setup(Indexes indexes, string[] values) {
        // No index is asserted here, unlike the other sheets' setup, because every field is read
        // through a helper or behind an index check.
        tryGetLocalizedText(values, indexes.name, indexes.nameLocalized, ref this.name, "-");
        tryGetUint(values, indexes.level, ref this.level);
        tryGetUint(values, indexes.salaryInitial, ref this.salaryInitial);
        tryGetUint(values, indexes.salaryFinal, ref this.salaryFinal);

        // Parsed only when the SalaryCurve column exists; otherwise the enum's zero value is kept.
        if (indexes.salaryCurve >= 0) {
            this.salaryCurve = CurveTypeUtil.parse(values[indexes.salaryCurve]);
        }
    }

    //------------------------------------------------
    // System.IComparable
    //------------------------------------------------

    public int CompareTo(object other) {
        // A null argument also fails the is test, so it throws ArgumentException rather than being
        // ordered first.
        if (!(other is PlayerGradeMasterData)) {
            throw new System.ArgumentException();
        }

        // Forwards to the typed overload so both interfaces order by the same rule.
        return this.CompareTo((PlayerGradeMasterData)other);
    }

    //------------------------------------------------
    // System.IComparable<PlayerGradeMasterData>
    //------------------------------------------------

    public int CompareTo(PlayerGradeMasterData other) {
        // Orders by level alone, so level 2 against level 5 gives a negative result. Two grades
        // with the same level compare as 0 whatever their names or salaries. other must not be
        // null, since its level is read directly.
        return this.level.CompareTo(other.level);
    }
}
