/**
 * マスターデータ管理クラス
 */
public abstract class AbstractMasterDataIndexes {
	//========================================
	// メソッド
	//========================================
	public abstract void setup(string[] header);
}
