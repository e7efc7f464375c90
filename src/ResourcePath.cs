/*
 * Maps enum members to asset path strings, some of them prefixed with an AssetBundle name and its
 * folder in the form "bundle:bundleFolder/groupRoot/file". The first getPath call builds a table
 * of Group objects, one per nested enum, each keyed by the enum's short type name. Each Group
 * holds a root folder, an optional default bundle, file fragments keyed by the member's int value,
 * and optional bundle overrides for single members. getPath picks the Group by the enum type, and
 * the Group joins bundle prefix, root and fragment. The background and enemy sprite helpers skip
 * the table and just prepend fixed folders.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Resourcesの相対パスを提供します。
/// 最終的にはAssetBundleから読み込むため、AssetBundleの参照がついています。
/// </summary>
public static class ResourcePath
{
	// AssetBundle
	public static class AssetBundle
	{
		// AssetBundle名
		public const string commons = "commons";
		/// <summary>
		/// Base name of the language bundle; localeVariant appends the language suffix to it. The
		/// roots table below maps bundle names to their asset folders, and only "commons" has an
		/// entry.
		/// </summary>
		public const string locale = "locale";

		// 登録数が少ない間はハードコードでよさそう
		private static readonly Dictionary<string, string> roots = new Dictionary<string, string>()
		{
			{commons, "Assets/AssetBundles/Commons/"}
		};
		
		/// <summary>
		/// Recomputed on every read, so it follows any change to I18N.applicationLanguage, e.g.
		/// "locale" becomes "locale." plus the lowercased code that I18N.toLanguageCode returns.
		/// </summary>
		public static string localeVariant
		{
			get
			{
				return applyVariant(locale);
			}
		}

		/// <summary>
		/// Builds the bundle prefix that Group.getRoot puts in front of a group root, e.g.
		/// "commons" gives "commons:Assets/AssetBundles/Commons/".
		/// </summary>
		public static string applyRoot(string name)
		{
			string root;
			if (roots.TryGetValue(name, out root))
			{
				return name + ":" + root;
			}
			// A bundle with no registered folder still gets the colon, so "locale" gives "locale:"
			// and the group root follows straight after it.
			return name + ":";
		}

		/// <summary>
		/// Lowercasing with the invariant culture keeps the suffix the same whatever the device
		/// culture is.
		/// </summary>
		public static string applyVariant(string name)
		{
			return name + "." + I18N.toLanguageCode(I18N.applicationLanguage).ToLowerInvariant();
		}
	}

	#region data
	private const string dataRoot = "Data/";		// JSON
	private const string masterDataRoot = "Data/MasterData/";		// マスターデータ
	/// <summary>
	/// Text before the first colon names the AssetBundle. The Group constructor splits it off, so
	/// this group resolves under the commons bundle folder.
	/// </summary>
	private const string referenceRoot = "commons:Data/References/";		// ScriptableObjectの参照テーブル
	#endregion

	#region prefab
	private const string prefabRoot = "Prefabs/";		// プレハブ
	/// <summary>
	/// Same colon form as referenceRoot; without a bundle name, a root is used as a plain relative
	/// path.
	/// </summary>
	private const string uiRoot = "commons:Prefabs/UIs/";		// UI
	private const string dialogRoot = "commons:Prefabs/UIs/Dialogs/";		// ダイアログ
	private const string cutInRoot = "commons:Prefabs/UIs/CutIns/";		// カットイン
	private const string effectRoot = "Effects/prefabs/";			// パーティクル
	#endregion

	#region sound
	private const string soundRoot = "Sounds/";		// 音源
	private const string bgmRoot = "Sounds/BGM/";		// BGM
	private const string seRoot = "Sounds/SE/";		// SE
	#endregion

	#region image
	private const string spriteRoot = "Sprites/";						// ルート
	private const string bgSpriteRoot = "Sprites/Background/";			// 背景画像
	private const string enemySpriteRoot = "Sprites/Enemies/";			// 敵画像
	#endregion

	#region enums
	/// <summary>
	/// Members are registered in initTable under their enum constants, so inserting or reordering
	/// members keeps each mapping. A member left out of initTable makes getPath return null.
	/// </summary>
	public enum MasterData
	{
		LocaleData,
		SystemData,
		PlayerSpecData,
		PlayerGradeData,
		ItemData,
		ItemPreset,
		ProductData,
		ProductGroupData,
		VideoAdsRewardData,
		EnemyData,
		EnemyActionData,
		EnemyDropData,
		DungeonData,
		DungeonLinkData,
		ExtraDungeonData,
		QuestData,
		QuestRoundData,
		QuestEncounterData,
		QuestTreasureData,
		QuestEventData,
		TownEventData,
		TownEventGroupData,
		EventCharacterData,
		StoryProgressData,
		TutorialQuestEventData,
		TutorialTownEventData,
		TutorialDungeonUILimitData,
		TutorialTownUILimitData,
		HelpData,
		StaffData
	}
	
	/// <summary>
	/// Resolved under the commons bundle through referenceRoot, with the ".asset" extension kept in
	/// each registered fragment.
	/// </summary>
	public enum Reference
	{
		StatusEffectIconReference,
		ItemSpriteReference,
		CharacterSpriteReference,
		CharacterFaceSpriteReference,
		EnemyThumbnailsSpriteReference,
	}

	/// <summary>
	/// Four members resolve to plain "Prefabs/&lt;name&gt;" paths. EventCharacter carries its own
	/// bundle override in initTable.
	/// </summary>
	public enum Prefab
	{
		Overlay,
		GrayOverlay,
		DialogBackground,
		SoundPlayer,
		EventCharacter,
	}

	/// <summary>
	/// Every dialog inherits the commons bundle from dialogRoot, so each path begins with the
	/// commons bundle prefix.
	/// </summary>
	public enum Dialog
	{
		CommonSimpleDialog,
		CommonYesNoDialog,
		AgreementDialog,
		NameInputDialog,
		NameConfirmDialog,
		ItemDetailDialog,
		ItemManagementDialog,
		ItemManagementErrorDialog,
		PurchaseDialog,
		SaleDialog,
		IdentificationResultDialog,
		IdentificationCountOverDialog,
		VideoAdsResultDialog,
		PayStatementDialog,
		QuestSelectionDialog,
		QuestDepartureDialog,
		QuestBattleDetailDialog,
		ExtraDungeonDialog,
		ExtraDungeonDetailDialog,

		StatusEffectDetailDialog,
		EscapeDialog,
		LoseDialog,
		BattleResultDialog,
		QuestResultDialog,
		LevelUpDialog,
		HelpDialog
	}

	/// <summary>
	/// Registered fragments add a "CutIn.prefab" suffix to the member name, e.g. Win maps to
	/// "WinCutIn.prefab" under the commons cut-in folder.
	/// </summary>
	public enum CutIn
	{
		QuestStart,
		QuestRound,
		QuestBoss,
		ActionName,
		FacilityName,
		Win,
		Lose,
		Lucky,
		LuckyInformation
	}
	
	/// <summary>
	/// Members map to lowercase particle prefab names under "Effects/prefabs/", and some names
	/// differ from the member, e.g. Heal maps to "buff_barrier".
	/// </summary>
	public enum Effect
	{
		// 効果
		Attack_Fire_1,					// 攻撃時の効果(火:小)
		Attack_Fire_2,					// 攻撃時の効果(火:中)
		Attack_Fire_3,					// 攻撃時の効果(火:大)
		Attack_Water_1,					// 攻撃時の効果(水:小)
		Attack_Water_2,					// 攻撃時の効果(水:中)
		Attack_Water_3,					// 攻撃時の効果(水:大)
		Attack_Wind_1,					// 攻撃時の効果(風:小)
		Attack_Wind_2,					// 攻撃時の効果(風:中)
		Attack_Wind_3,					// 攻撃時の効果(風:大)
		Attack_Light_1,					// 攻撃時の効果(光:小)
		Attack_Light_2,					// 攻撃時の効果(光:中)
		Attack_Light_3,					// 攻撃時の効果(光:大)
		Attack_Dark_1,					// 攻撃時の効果(闇:小)
		Attack_Dark_2,					// 攻撃時の効果(闇:中)
		Attack_Dark_3,					// 攻撃時の効果(闇:大)
		Hit_Normal,						// 通常攻撃が当たったときの効果
		Hit_Critical,					// クリティカル攻撃が当たったときの効果(光)
		Hit_Enemy,						// 敵が当たったときの効果
		Heal,							// 回復
		Cure_Poison,					// 毒CURE
		Buff,							// バフ
		Buff_Resist_Fire,				// 耐性付与(火)
		Buff_Resist_Water,				// 耐性付与(水)
		Buff_Resist_Wind,				// 耐性付与(風)
		Buff_Resist_Light,				// 耐性付与(光)
		Buff_Resist_Dark,				// 耐性付与(闇)
		Buff_ExpUp,						// EXPアップ
		Buff_MoneyUp,					// お金アップ
		Buff_ItemDropRateUp,			// アイテムドロップ率アップ
		Debuff,							// デバフ
		Debuff_Poison,					// 毒
		Debuff_PowerDown_Fire,			// 弱化付与(火)
		Debuff_PowerDown_Water,			// 弱化付与(水)
		Debuff_PowerDown_Wind,			// 弱化付与(風)
		Debuff_PowerDown_Light,			// 弱化付与(光)
		Debuff_PowerDown_Dark,			// 弱化付与(闇)
		Debuff_Weakness_Fire,			// 弱点付与(火)
		Debuff_Weakness_Water,			// 弱点付与(水)
		Debuff_Weakness_Wind,			// 弱点付与(風)
		Debuff_Weakness_Light,			// 弱点付与(光)
		Debuff_Weakness_Dark,			// 弱点付与(闇)

		Boss_Attack_Light,				// ビームを撃つ
		Boss_Attack_Meteor,				// メテオを撃つ
		Boss_Attack_Sword,				// 最終ボスの攻撃（剣）
	}

	/// <summary>
	/// Intro and Loop members are separate entries, each with its own path under "Sounds/BGM/".
	/// </summary>
	public enum BGM
	{
		MainTheme_Intro,			// メインテーマ（Intro）
		MainTheme_Loop,				// メインテーマ（Loop)
		Ending_Intro,				// エンディング（Intro）
		Ending_Loop,				// エンディング（Loop）
		Town1,						// 街のBGM1
		Town2,						// 街のBGM2
		WorldMap1,					// ワールドマップBGM1
		WorldMap2,					// ワールドマップBGM2
		Battle1,					// バトルBGM1
		Battle2,					// バトルBGM2
		VS_EvilGod,					// 邪神戦BGM
		VS_FinalBoss_Intro,			// 最終戦BGM（ループ部分にイントロ付加）
		VS_FinalBoss_Loop,			// 最終戦BGM（ループ）
		QuestCompleted_Intro,		// クエストクリア（イントロ）
		QuestCompleted_Loop,		// クエストクリア（ループ・ゲームオーバーと共用）
		Lose,						// ゲームオーバー
	}

	/// <summary>
	/// Fragment names often differ from member names, e.g. Common_Decide maps to "SE_select", so
	/// the mapping in initTable is authoritative.
	/// </summary>
	public enum SE
	{
		Common_Decide,				// 汎用決定音
		Common_Select,				// 汎用選択音
		Common_Cancel,				// 汎用キャンセル音
		Common_Unavailable,			// 選択できないときの音
		Common_Scroll,				// スクロール音

		Town_Buy,					// 購入音（肯定的）
		Town_Identify,				// 鑑定音
		Town_Salary,				// 給料明細で給料もらう時の音
		
		Character_Jump,				// キャラクタ移動
		Character_Enter,			// キャラクタ入場
		Character_Exit,				// キャラクタ退場
		Character_Talk,				// キャラクタ台詞切り替え
		Character_Walk,				// キャラクタ歩く音
		Character_Escape,			// キャラクタ逃げる

		// Stick
		Stick_1,					// 剣の素振り
		Stick_2,					// 盾攻撃
		Stick_3,					// 大剣攻撃
		Stick_4,					// エフェクトザシュ

		// Magic
		Battle_Heal,				// 回復 
		Battle_Buff,				// 補助
		Battle_Debuff,				// デバフ
		Battle_Call,				// 援軍
		Battle_Lucky,				// ラッキー
		Battle_Treasure,			// おたから

		Battle_Attack_Fire,			// 攻撃（魔法、火）
		Battle_Attack_Fire_2,		// 攻撃（魔法、火、被ダメ区別）
		Battle_Attack_Water,		// 攻撃（魔法、水）
		Battle_Attack_Water_2,		// 攻撃（魔法、水、被ダメ区別）
		Battle_Attack_Wind,			// 攻撃（魔法、風）
		Battle_Attack_Wind_2,		// 攻撃（魔法、風、被ダメ区別）
		Battle_Attack_Light,		// 攻撃（通常、光）
		Battle_Attack_Light_2,		// 攻撃（通常、光、被ダメ区別）
		Battle_Attack_Dark,			// 攻撃（魔法、闇）
		Battle_Attack_Dark_2,		// 攻撃（魔法、闇、被ダメ区別）

		Battle_Attack_EvliGod_Light,	// 斬撃（邪神ボス）
		Battle_Attack_EvliGod_Meteor,	// メテオ（邪神ボス）
		Battle_Attack_FinalBoss,		// 斬撃（最終ボス）

		// バトルシステム
		Battle_Damage,				// ダメージ確定時SE
		Battle_Damage_Critical,		// ダメージ確定時SE（クリティカル）
		Battle_Poison,				// 毒効果のダメージ音
		Battle_Enemy_Diappear,		// 敵が消滅音
		Battle_Boss_Appear,			// ボス敵が出現音
		Battle_Boss_Disappear,		// ボス敵が消滅音
		Battle_Result,				// リザルトフェード後の音
		Battle_LevelUp,				// レベルアップ音
	}

	#endregion

	#region private
	/// <summary>
	/// Stays null until the first getPath call fills it, and is keyed by Type.Name (e.g. "Dialog"),
	/// not by the full type name.
	/// </summary>
	private static Dictionary<string, Group> _groups;
	
	/// <summary>
	/// One lookup table for a single enum type. Implementing IEnumerable alongside a public Add
	/// method also lets it take collection-initializer syntax.
	/// </summary>
	private class Group : IEnumerable<KeyValuePair<int, string>>
	{
		/// <summary>
		/// Folder prepended to every fragment in this group, with any bundle prefix already
		/// removed.
		/// </summary>
		public string root = string.Empty;
		/// <summary>
		/// Bundle used for members that have no entry in assetBundles; empty means the group is a
		/// plain relative path.
		/// </summary>
		public string defaultAssetBundle = string.Empty;
		/// <summary>
		/// Fragment after the root, keyed by the enum member's int value.
		/// </summary>
		public Dictionary<int, string> paths = new Dictionary<int, string>();
		/// <summary>
		/// Bundle overrides for single members; takes precedence over defaultAssetBundle in
		/// getRoot.
		/// </summary>
		public Dictionary<int, string> assetBundles = new Dictionary<int, string>();

		/// <summary>
		/// Accepts either "folder/" or "bundle:folder/".
		/// </summary>
		public Group(string root)
		{
			var splitted = root.Split(":");

			// Only the first two pieces are kept, so any text after a second colon is dropped;
			// with no colon the whole string becomes the root.
			if (splitted.Length > 1)
			{
				defaultAssetBundle = splitted[0];
				this.root = splitted[1];
			}
			else
			{
				this.root = root;
			}
		}

		/// <summary>
		/// Non-generic enumerator required by IEnumerable; it yields the same pairs as the generic
		/// one.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return paths.GetEnumerator();
		}

		/// <summary>
		/// Returns null when the member was never registered. Otherwise it returns the root (with
		/// any bundle prefix) followed by the fragment.
		/// </summary>
		public string getPath(IConvertible key)
		{
			string path = null;

			// The key is converted with an int cast, matching how Add stored it, so enums need an
			// int-compatible underlying type.
			if (paths.TryGetValue((int)key, out path))
			{
				return getRoot(key) + path;
			}

			return null;
		}

		/// <summary>
		/// The result does not include the fragment itself.
		/// </summary>
		public string getRoot(IConvertible key)
		{
			string assetBundle;
			// A member-level bundle wins; otherwise the group default applies.
			if (!assetBundles.TryGetValue((int)key, out assetBundle))
			{
				assetBundle = defaultAssetBundle;
			}

			// No bundle at all: e.g. MasterData.ItemData gives "Data/MasterData/" and getPath
			// appends "ItemData".
			if (string.IsNullOrEmpty(assetBundle))
			{
				return root;
			}

			// e.g. Dialog.HelpDialog: "commons:Assets/AssetBundles/Commons/" +
			// "Prefabs/UIs/Dialogs/", then getPath appends "HelpDialog.prefab".
			return AssetBundle.applyRoot(assetBundle) + root;
		}

		/// <summary>
		/// Dictionary.Add throws on a duplicate key, so registering the same member twice fails
		/// during initTable.
		/// </summary>
		public void Add(IConvertible key, string path)
		{
			var splitted = path.Split(":");

			// "bundle:fragment" stores the bundle as an override for this member only; the group
			// root is still prepended later.
			if (splitted.Length > 1)
			{
				assetBundles.Add((int)key, splitted[0]);
				paths.Add((int)key, splitted[1]);
			}
			else
			{
				paths.Add((int)key, path);
			}
		}

		/// <summary>
		/// Yields raw fragments keyed by int value, without root or bundle prefix.
		/// </summary>
		public IEnumerator<KeyValuePair<int, string>> GetEnumerator() { return paths.GetEnumerator(); }
	}
	#endregion

	/// <summary>
	/// 列挙型の値からパスを取得します。
	/// </summary>
	/// <typeparam name="Key">列挙型</typeparam>
	/// <param name="key">列挙型の値</param>
	/// <returns>パス。見つからない場合はnull。</returns>
	public static string getPath<Key>(Key key)
		where Key : IConvertible
	{
		// Lazy initialisation on first use; initTable runs before the enum check, so even a
		// non-enum call builds the table.
		if (_groups == null)
		{
			initTable();
		}


		// The generic type argument selects the group, so the call must use the enum type itself
		// and not a boxed or interface type.
		var type = typeof(Key);
		if (!type.IsEnum)
		{
			// Non-enum IConvertible types such as int or string give null instead of throwing.
			return null;
		}

		Group group = null;
		// Lookup uses the short type name, matching the keys set in initTable; an enum type with
		// no group gives null.
		if (_groups.TryGetValue(type.Name, out group))
		{
			return group.getPath(key);
		}
		
		return null;		
	}

	#region BackgroundGraphic
	/// <summary>
	/// 背景画像名からパスを取得します。
	/// </summary>
	/// <param name="path">背景画像名</param>
	/// <returns>背景画像パス</returns>
	public static string getBackgroundSpritePath(string path)
	{
		// Plain concatenation with no bundle prefix and no lookup, e.g. "forest" becomes
		// "Sprites/Background/forest".
		return bgSpriteRoot + path;
	}
	#endregion

	#region EnemyGraphic
	/// <summary>
	/// 敵画像名からパスを取得します。
	/// </summary>
	/// <param name="path">敵画像名</param>
	/// <returns>敵画像パス</returns>
	public static string getEnemySpritePath(string path)
	{
		// Same as the background helper, with "Sprites/Enemies/" as the folder.
		return enemySpriteRoot + path;
	}
	#endregion

	#region private methods
	/// <summary>
	/// テーブルを初期化します。
	/// </summary>
	private static void initTable()
	{
		// Each section below creates one Group, fills it, and stores it under typeof(enum).Name. A
		// section that runs twice replaces the earlier group because of the indexer assignment.
		_groups = new Dictionary<string, Group>();

		Group group = null;
		var key = string.Empty;

		// マスターデータ
		key = typeof(MasterData).Name;
		group = new Group(masterDataRoot);

		// Fragment differs from the member name here: LocaleData resolves to
		// "Data/MasterData/Locale".
		group.Add(MasterData.LocaleData, "Locale");
		group.Add(MasterData.SystemData, "SystemData");
		group.Add(MasterData.PlayerSpecData, "PlayerSpecData");
		group.Add(MasterData.PlayerGradeData, "PlayerGradeData");
		group.Add(MasterData.ItemData, "ItemData");
		group.Add(MasterData.ItemPreset, "ItemPreset");
		group.Add(MasterData.ProductData, "ProductData");
		group.Add(MasterData.ProductGroupData, "ProductGroupData");
		group.Add(MasterData.VideoAdsRewardData, "VideoAdsRewardData");
		group.Add(MasterData.EnemyData, "EnemyData");
		group.Add(MasterData.EnemyActionData, "EnemyActionData");
		group.Add(MasterData.EnemyDropData, "EnemyDropData");
		group.Add(MasterData.DungeonData, "DungeonData");
		group.Add(MasterData.DungeonLinkData, "DungeonLinkData");
		group.Add(MasterData.ExtraDungeonData, "ExtraDungeonData");
		group.Add(MasterData.QuestData, "QuestData");
		group.Add(MasterData.QuestRoundData, "QuestRoundData");
		group.Add(MasterData.QuestEncounterData, "QuestEncounterData");
		group.Add(MasterData.QuestTreasureData, "QuestTreasureData");
		group.Add(MasterData.QuestEventData, "QuestEventData");
		group.Add(MasterData.TownEventData, "TownEventData");
		group.Add(MasterData.TownEventGroupData, "TownEventGroupData");
		group.Add(MasterData.EventCharacterData, "EventCharacterData");
		group.Add(MasterData.StoryProgressData, "StoryProgressData");
		group.Add(MasterData.TutorialQuestEventData, "TutorialQuestEventData");
		group.Add(MasterData.TutorialTownEventData, "TutorialTownEventData");
		group.Add(MasterData.TutorialDungeonUILimitData, "TutorialDungeonUILimitData");
		group.Add(MasterData.TutorialTownUILimitData, "TutorialTownUILimitData");
		group.Add(MasterData.HelpData, "HelpData");
		group.Add(MasterData.StaffData, "StaffData");
		
		_groups[key] = group;


		// 参照テーブル
		key = typeof(Reference).Name;
		// referenceRoot carries the commons bundle, so every reference asset resolves under the
		// commons folder.
		group = new Group(referenceRoot);

		group.Add(Reference.StatusEffectIconReference, "StatusEffectIconReference.asset");
		group.Add(Reference.ItemSpriteReference, "ItemSpriteReference.asset");
		group.Add(Reference.CharacterSpriteReference, "CharacterSpriteReference.asset");
		group.Add(Reference.CharacterFaceSpriteReference, "CharacterFaceSpriteReference.asset");
		group.Add(Reference.EnemyThumbnailsSpriteReference, "EnemyThumbnailsSpriteReference.asset");

		_groups[key] = group;


		// プレハブ
		key = typeof(Prefab).Name;
		group = new Group(prefabRoot);

		group.Add(Prefab.Overlay, "Overlay");
		group.Add(Prefab.GrayOverlay, "GrayOverlay");
		group.Add(Prefab.DialogBackground, "DialogBackground");
		group.Add(Prefab.SoundPlayer, "SoundPlayer");
		// Override on a group with no default bundle gives "commons:Assets/AssetBundles/Commons/"
		// + "Prefabs/" + "Characters/EventCharacter.prefab".
		group.Add(Prefab.EventCharacter, "commons:Characters/EventCharacter.prefab");

		_groups[key] = group;
		
		
		// ダイアログ
		key = typeof(Dialog).Name;
		// The default bundle comes from dialogRoot, so no entry here needs its own prefix.
		group = new Group(dialogRoot);
		
		group.Add(Dialog.CommonSimpleDialog, "CommonSimpleDialog.prefab");
		group.Add(Dialog.CommonYesNoDialog, "CommonYesNoDialog.prefab");
		group.Add(Dialog.AgreementDialog, "AgreementDialog.prefab");
		group.Add(Dialog.NameInputDialog, "NameInputDialog.prefab");
		group.Add(Dialog.NameConfirmDialog, "NameConfirmDialog.prefab");
		group.Add(Dialog.ItemDetailDialog, "ItemDetailDialog.prefab");
		group.Add(Dialog.ItemManagementDialog, "ItemManagementDialog.prefab");
		group.Add(Dialog.ItemManagementErrorDialog, "ItemManagementErrorDialog.prefab");
		group.Add(Dialog.PurchaseDialog, "PurchaseDialog.prefab");
		group.Add(Dialog.SaleDialog, "SaleDialog.prefab");
		group.Add(Dialog.IdentificationResultDialog, "IdentificationResultDialog.prefab");
		group.Add(Dialog.IdentificationCountOverDialog, "IdentificationCountOverDialog.prefab");
		group.Add(Dialog.VideoAdsResultDialog, "VideoAdsResultDialog.prefab");
		group.Add(Dialog.PayStatementDialog, "PayStatementDialog.prefab");
		group.Add(Dialog.QuestSelectionDialog, "QuestSelectionDialog.prefab");
		group.Add(Dialog.QuestDepartureDialog, "QuestDepartureDialog.prefab");
		group.Add(Dialog.ExtraDungeonDialog, "ExtraDungeonDialog.prefab");
		group.Add(Dialog.ExtraDungeonDetailDialog, "ExtraDungeonDetailDialog.prefab");
		group.Add(Dialog.QuestBattleDetailDialog, "QuestBattleDetailDialog.prefab");
		group.Add(Dialog.StatusEffectDetailDialog, "StatusEffectDetailDialog.prefab");
		group.Add(Dialog.EscapeDialog, "EscapeDialog.prefab");
		group.Add(Dialog.LoseDialog, "LoseDialog.prefab");
		group.Add(Dialog.BattleResultDialog, "BattleResultDialog.prefab");
		group.Add(Dialog.QuestResultDialog, "QuestResultDialog.prefab");
		group.Add(Dialog.LevelUpDialog, "LevelUpDialog.prefab");
		group.Add(Dialog.HelpDialog, "HelpDialog.prefab");

		_groups[key] = group;


		// カットイン
		key = typeof(CutIn).Name;
		group = new Group(cutInRoot);
		
		group.Add(CutIn.QuestStart, "QuestStartCutIn.prefab");
		group.Add(CutIn.QuestRound, "QuestRoundCutIn.prefab");
		group.Add(CutIn.QuestBoss, "QuestBossCutIn.prefab");
		group.Add(CutIn.ActionName, "ActionNameCutIn.prefab");
		group.Add(CutIn.FacilityName, "FacilityNameCutIn.prefab");
		group.Add(CutIn.Win, "WinCutIn.prefab");
		group.Add(CutIn.Lose, "LoseCutIn.prefab");
		group.Add(CutIn.Lucky, "LuckyCutIn.prefab");
		group.Add(CutIn.LuckyInformation, "LuckyInformationCutIn.prefab");

		_groups[key] = group;


		// 効果
		key = typeof(Effect).Name;
		// No bundle prefix, so effects resolve as plain "Effects/prefabs/<name>" paths.
		group = new Group(effectRoot);
		
		group.Add(Effect.Attack_Fire_1, "attack_fire_s");
		group.Add(Effect.Attack_Fire_2, "attack_fire_m");
		group.Add(Effect.Attack_Fire_3, "attack_fire_l");
		group.Add(Effect.Attack_Water_1, "attack_water_s");
		group.Add(Effect.Attack_Water_2, "attack_water_m");
		group.Add(Effect.Attack_Water_3, "attack_water_l");
		group.Add(Effect.Attack_Wind_1, "attack_wind_s");
		group.Add(Effect.Attack_Wind_2, "attack_wind_m");
		group.Add(Effect.Attack_Wind_3, "attack_wind_l");
		group.Add(Effect.Attack_Light_1, "attack_light_s");
		group.Add(Effect.Attack_Light_2, "attack_light_m");
		group.Add(Effect.Attack_Light_3, "attack_light_l");
		group.Add(Effect.Attack_Dark_1, "attack_dark_s");
		group.Add(Effect.Attack_Dark_2, "attack_dark_m");
		group.Add(Effect.Attack_Dark_3, "attack_dark_l");
		group.Add(Effect.Hit_Normal, "hit_fire");
		group.Add(Effect.Hit_Critical, "hit_light");		
		group.Add(Effect.Hit_Enemy, "hit_enemy");
		group.Add(Effect.Heal, "buff_barrier");
		group.Add(Effect.Cure_Poison, "buff_barrier_poison");
		group.Add(Effect.Buff, "buff_status");
		group.Add(Effect.Buff_Resist_Fire, "buff_defense_fire");
		group.Add(Effect.Buff_Resist_Water, "buff_defense_water");
		group.Add(Effect.Buff_Resist_Wind, "buff_defense_wind");
		group.Add(Effect.Buff_Resist_Light, "buff_defense_light");
		group.Add(Effect.Buff_Resist_Dark, "buff_defense_dark");
		group.Add(Effect.Buff_ExpUp, "buff_exp");
		group.Add(Effect.Buff_MoneyUp, "buff_gold");
		group.Add(Effect.Buff_ItemDropRateUp, "buff_item");
		group.Add(Effect.Debuff, "debuff_status");
		group.Add(Effect.Debuff_Poison, "debuff_poison");
		group.Add(Effect.Debuff_PowerDown_Fire, "debuff_attack_fire");
		group.Add(Effect.Debuff_PowerDown_Water, "debuff_attack_water");
		group.Add(Effect.Debuff_PowerDown_Wind, "debuff_attack_wind");
		group.Add(Effect.Debuff_PowerDown_Light, "debuff_attack_light");
		group.Add(Effect.Debuff_PowerDown_Dark, "debuff_attack_dark");
		group.Add(Effect.Debuff_Weakness_Fire, "debuff_defense_fire");
		group.Add(Effect.Debuff_Weakness_Water, "debuff_defense_water");
		group.Add(Effect.Debuff_Weakness_Wind, "debuff_defense_wind");
		group.Add(Effect.Debuff_Weakness_Light, "debuff_defense_light");
		group.Add(Effect.Debuff_Weakness_Dark, "debuff_defense_dark");
		group.Add(Effect.Boss_Attack_Light, "attack_boss_light");
		group.Add(Effect.Boss_Attack_Meteor, "attack_boss_meteor");
		group.Add(Effect.Boss_Attack_Sword, "attack_lastboss_sword");
		_groups[key] = group;

		// BGM
		key = typeof(BGM).Name;
		// Plain paths such as "Sounds/BGM/Town1" with no bundle prefix and no file extension.
		group = new Group(bgmRoot);

		group.Add(BGM.MainTheme_Intro, "MainTheme_Intro");
		group.Add(BGM.MainTheme_Loop, "MainTheme_Loop");
		group.Add(BGM.Ending_Intro, "Ending_Intro");
		group.Add(BGM.Ending_Loop, "Ending_Loop");
		group.Add(BGM.Town1, "Town1");
		group.Add(BGM.Town2, "Town2");
		group.Add(BGM.WorldMap1, "WorldMap1");
		group.Add(BGM.WorldMap2, "WorldMap2");
		group.Add(BGM.Battle1, "Battle1");
		group.Add(BGM.Battle2, "Battle2");
		group.Add(BGM.VS_EvilGod, "VS_EvilGod");
		group.Add(BGM.VS_FinalBoss_Intro, "VS_FinalBoss_Intro");
		group.Add(BGM.VS_FinalBoss_Loop, "VS_FinalBoss_Loop");
		group.Add(BGM.QuestCompleted_Intro, "QuestCompleted_Intro");
		group.Add(BGM.QuestCompleted_Loop, "QuestCompleted_Loop");
		group.Add(BGM.Lose, "Lose");

		_groups[key] = group;

		// SE
		key = typeof(SE).Name;
		// Plain paths under "Sounds/SE/", e.g. Battle_LevelUp resolves to "Sounds/SE/SE_levelup".
		group = new Group(seRoot);

		group.Add(SE.Common_Decide, "SE_select");
		group.Add(SE.Common_Select, "SE_tap");
		group.Add(SE.Common_Cancel, "SE_cancel");
		group.Add(SE.Common_Unavailable, "SE_wrong");
		group.Add(SE.Common_Scroll, "SE_scroll");
			
		group.Add(SE.Town_Buy, "SE_buy");
		group.Add(SE.Town_Identify, "SE_appraisal");
		group.Add(SE.Town_Salary, "SE_salary");
			
		group.Add(SE.Character_Jump, "SE_jump");
		group.Add(SE.Character_Enter, "SE_enter");
		group.Add(SE.Character_Exit, "SE_exit");
		group.Add(SE.Character_Talk, "SE_talk");
		group.Add(SE.Character_Walk, "SE_walk");
		group.Add(SE.Character_Escape, "SE_escape");

		group.Add(SE.Stick_1, "SE_stick_1");
		group.Add(SE.Stick_2, "SE_stick_2");
		group.Add(SE.Stick_3, "SE_stick_3");
		group.Add(SE.Stick_4, "SE_stick_4");

		group.Add(SE.Battle_Heal, "SE_heal");
		group.Add(SE.Battle_Buff, "SE_buff");
		group.Add(SE.Battle_Debuff, "SE_debuff");
		group.Add(SE.Battle_Call, "SE_call");
		group.Add(SE.Battle_Lucky, "SE_lucky");
		group.Add(SE.Battle_Treasure, "SE_treasure");

		group.Add(SE.Battle_Attack_Fire, "SE_fire");
		group.Add(SE.Battle_Attack_Fire_2, "SE_fire_2");
		group.Add(SE.Battle_Attack_Water, "SE_water");
		group.Add(SE.Battle_Attack_Water_2, "SE_water_2");
		group.Add(SE.Battle_Attack_Wind, "SE_wind");
		group.Add(SE.Battle_Attack_Wind_2, "SE_wind_2");
		group.Add(SE.Battle_Attack_Light, "SE_light");
		group.Add(SE.Battle_Attack_Light_2, "SE_light_2");
		group.Add(SE.Battle_Attack_Dark, "SE_dark");
		group.Add(SE.Battle_Attack_Dark_2, "SE_dark_2");
			
		group.Add(SE.Battle_Attack_EvliGod_Light, "SE_evilgod_attack_1");
		group.Add(SE.Battle_Attack_EvliGod_Meteor, "SE_evilgod_attack_2");
		group.Add(SE.Battle_Attack_FinalBoss, "SE_boito_attack_1");
			
		group.Add(SE.Battle_Damage, "SE_damage_1");
		group.Add(SE.Battle_Damage_Critical, "SE_damage_2");
		group.Add(SE.Battle_Poison, "SE_poison");
		group.Add(SE.Battle_Enemy_Diappear, "SE_down");
		group.Add(SE.Battle_Boss_Appear, "SE_bossbattle");
		group.Add(SE.Battle_Boss_Disappear, "SE_down_boss");
		group.Add(SE.Battle_Result, "SE_result");
		group.Add(SE.Battle_LevelUp, "SE_levelup");
		
		_groups[key] = group;
	}
	#endregion
}
