/*
 * Maps each BGMType to fixed BGMData through a static table and exposes it as the extension method
 * type.getData(). SoundManager uses the result to choose between intro-plus-loop and single-clip
 * playback.
 */
using System.Collections.Generic;

public static class BGMTypeExtension
{
    /// <summary>
    /// The table is built once when the class loads. Every entry loops except Lose, and only the
    /// entries given two paths have an intro.
    /// </summary>
    private static Dictionary<BGMType, BGMData> _table = new Dictionary<BGMType, BGMData> {
        { BGMType.MainTheme, new BGMData(ResourcePath.BGM.MainTheme_Intro, ResourcePath.BGM.MainTheme_Loop, true) },
        { BGMType.Ending, new BGMData(ResourcePath.BGM.Ending_Intro, ResourcePath.BGM.Ending_Loop, true) },
     
        { BGMType.Town1, new BGMData(ResourcePath.BGM.Town1, true) },
        { BGMType.Town2, new BGMData(ResourcePath.BGM.Town2, true) },

        { BGMType.WorldMap1, new BGMData(ResourcePath.BGM.WorldMap1, true) },
        { BGMType.WorldMap2, new BGMData(ResourcePath.BGM.WorldMap2, true) },

        { BGMType.Battle1, new BGMData(ResourcePath.BGM.Battle1, true) },
        { BGMType.Battle2, new BGMData(ResourcePath.BGM.Battle2, true) },

        { BGMType.VS_EvilGod, new BGMData(ResourcePath.BGM.VS_EvilGod, true) },
        { BGMType.VS_FinalBoss, new BGMData(ResourcePath.BGM.VS_FinalBoss_Intro, ResourcePath.BGM.VS_FinalBoss_Loop, true) },

        { BGMType.QuestCompleted, new BGMData(ResourcePath.BGM.QuestCompleted_Intro, ResourcePath.BGM.QuestCompleted_Loop, true) },
        { BGMType.Lose, new BGMData(ResourcePath.BGM.Lose, false) },
    };

    /// <summary>
    /// A type missing from the table returns null instead of throwing, so callers must check the
    /// result.
    /// </summary>
    public static BGMData getData(this BGMType type)
    {
        BGMData data = null;
        if (_table.TryGetValue(type, out data)) {
            return data;
        } else {
            return null;
        }
    }
}
