// 定数クラス.
public static class Definitions
{
	//=========================================================================
	// field
	//=========================================================================

	// アプリのバージョン
	public const string appVersion				= "1.3.5";

	// フレームレート
	public const int targetFrameRate			= 20;
	/// <summary>
	/// Dungeon counterpart of targetFrameRate, at 30 fps against 20.
	/// </summary>
	public const int targetFrameRateOnDungeon	= 30;

	// 垂直同期
	public const bool forceDisableVSync			= true;

	// カメラのアスペクト比
	public const float maxAspectRatio			= 2.0f / 3.0f;

	// 画面幅・高さ
	public const uint screenWidth				= 750;
	/// <summary>
	/// A width of 750 and a height of 1125 give 750 / 1125 = 2/3, the same value as maxAspectRatio,
	/// so this height matches the widest allowed aspect at the fixed screen width.
	/// </summary>
	public const uint minHeight					= 1125;

	// 最大レベル
	public const uint maxLevel					= 99;

	// 最大金額
	public const ulong maxMoney					= 9999999999999999;

	// 袋の最大レベル
	public const uint maxBagCapacityLevel		= 4;

	// 最大の個数
	public const uint maxItemCount				= 99;

	// 所持できる数
	public const uint orbStocks					= 5;

	// クエストランクの最大値
	public const uint maxQuestRank				= 5;

	// 課金明細書が存在するディレクトリ
	public const string payStatementRoot = "PayStatements/";

	// 課金明細書のファイル名
	public const string payStatementName = "PayStatement.png";

	// スクリーンショットが存在するディレクトリ
	public const string screenshotRoot = "Screenshots/";

	// スクリーンショットのファイル名
	public const string screenshotFormat = "yyyy-MM-dd_HH-mm-ss";

	// アセットバンドルが存在するディレクトリ
	public const string assetBundlesPath = "AssetBundles";

	// エンコーディング
	public static System.Text.Encoding encoding = new System.Text.UTF8Encoding(false);

	// 割安感を出すのに使われるキー
	public static readonly string[] discountKeys = new []
	{
		"[セール中]"
	};

	//=========================================================================
	// ■ Public
	//=========================================================================
	//-------------------------------------------------------------------------
	// field
	//-------------------------------------------------------------------------
	public static class PrefsKey
	{
		/// <summary>
		/// This is a stored key string, and saved values are found only under this exact spelling.
		/// Changing any character would make values written under the old key unreachable.
		/// </summary>
		public const string lastOsVersion = "LastOSVersioin";
	}
}
