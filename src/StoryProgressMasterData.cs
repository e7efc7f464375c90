/*
 * Maps one story-progress table row onto fields. The nested Indexes class reads the header once
 * and records the position of each known column. setup then copies each row's cells by those
 * positions. A column left at -1 is absent, so its field keeps its initializer. Unknown header
 * names only log a warning.
 */
using System;

public class StoryProgressMasterData : AbstractMasterData<StoryProgressMasterData.Indexes> {
	//================================================================================
	// 内部クラス

	public class Indexes : AbstractMasterDataIndexes {
		public int questKey	= -1;
		public int fogInTown = -1;
		public int backgroundWorldMap = -1;
        public int bgmTown = -1;
        public int bgmWorldMap = -1;

		public override void setup(string[] header) {
			// If a header name repeats, the later column wins, because each match overwrites the
			// stored position.
			for (int i = 0; i < header.Length; ++i) {
				switch (header[i]) {
				case "QuestKey":
					questKey = i;
					break;
				case "FogInTown":
					fogInTown = i;
					break;
				case "BackgroundWorldMap":
					backgroundWorldMap = i;
					break;
                case "BGMTown":
                    bgmTown = i;
                    break;
                case "BGMWorldMap":
                    bgmWorldMap = i;
                    break;
				default:
					DebugUtil.warning("Ignored Index: " + header[i]);
					break;
				}
			}
		}
	}

	//================================================================================
	// プロパティ

	public string questKey	= string.Empty;
	public bool fogInTown = false;
	public BGMType bgmTown = default (BGMType);
	public BGMType bgmWorldMap = default (BGMType);
	public string backgroundWorldMap = string.Empty;

	//================================================================================
	// メソッド

	public override void setup(Indexes indexes, string[] values) {
		// Direct indexing needs this check, since a -1 index would throw; with no QuestKey column,
		// questKey stays empty.
		if (indexes.questKey >= 0) {
			this.questKey = values[indexes.questKey];
		}

		tryGetBool(values, indexes.fogInTown, ref this.fogInTown);
		tryGetText(values, indexes.backgroundWorldMap, ref this.backgroundWorldMap);
		if (indexes.bgmTown >= 0) {
			// BGM cells go through BGMTypeUtil.parse only when their column exists; otherwise
			// default(BGMType) remains.
			this.bgmTown = BGMTypeUtil.parse(values[indexes.bgmTown]);
		}
		if (indexes.bgmWorldMap >= 0) {
			this.bgmWorldMap = BGMTypeUtil.parse(values[indexes.bgmWorldMap]);
		}
	}
}
