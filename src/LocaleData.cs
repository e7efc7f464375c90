/*
 * In-memory store of localized strings, grouped first by category name and then by key. set
 * creates a category's group on first use and overwrites an entry that has the same key. getMaster
 * returns null when either the category or the key is missing, and both text getters build on it.
 * LocaleGetter binds one category so callers can look up by key alone. Every category property
 * creates a new getter on each read. The enum overloads convert the category with ToString, so
 * data must be stored under the enum's name to be found through them.
 */
using System.Collections.Generic;

/**
 * LocaleData
 * 
 * ローカライズ文字列データの管理クラス
 */
public class LocaleData {
	//========================================
	// クラス
	//========================================
	public class LocaleGetter {
		//--------------------
		// フィールド
		//--------------------
		LocaleData _locale;
		/// <summary>
		/// This initializer is always replaced by the constructor, which stores the enum name.
		/// </summary>
		string _category = string.Empty;
		
		//--------------------
		// コンストラクタ
		//--------------------
		public LocaleGetter(LocaleData locale, LocaleCategory category) {
			_locale   = locale;
			_category = category.ToString();
		}

		//--------------------
		// メソッド
		//--------------------
		public string getText(string key) {
			return _locale.getText(_category, key);
		}

		public string getTextOrEmpty(string key) {
			return _locale.getTextOrEmpty(_category, key);
		}

		public LocaleMasterData getMaster(string key) {
			return _locale.getMaster(_category, key);
		}
	}
	
	/// <summary>
	/// One category's entries, keyed by each LocaleMasterData's key as set stores it.
	/// </summary>
	class LocaleGroup {
		public Dictionary<string, LocaleMasterData> table = new Dictionary<string, LocaleMasterData>();
	}
	
	//========================================
	// フィールド
	//========================================
	Dictionary<string, LocaleGroup> _locale = new Dictionary<string, LocaleGroup>();

	//========================================
	// プロパティ
	//========================================
	public LocaleGetter commons {
		get { return new LocaleGetter(this, LocaleCategory.Commons); }
	}

	public LocaleGetter name {
		get { return new LocaleGetter(this, LocaleCategory.Name); }
	}

	public LocaleGetter system {
		get { return new LocaleGetter(this, LocaleCategory.System); }
	}

	public LocaleGetter statusEffect {
		get { return new LocaleGetter(this, LocaleCategory.StatusEffect); }
	}

	public LocaleGetter information {
		get { return new LocaleGetter(this, LocaleCategory.Information); }
	}

	public LocaleGetter error {
		get { return new LocaleGetter(this, LocaleCategory.Error); }
	}

	public LocaleGetter sns {
		get { return new LocaleGetter(this, LocaleCategory.SNS); }
	}

	//========================================
	// メソッド
	//========================================
	
	/**
	 * ロケールテキストの取得
	 */
	public string getText(string category, string key) {
		// Returns null in two cases: when the entry is missing, and when the entry exists but its
		// text is null. Use getTextOrEmpty when a non-null string is required.
		var data = getMaster(category, key);
		if (null != data) {
			return data.text;
		}
		
		return null;
	}

	public string getText(LocaleCategory category, string key) {
		return getText(category.ToString(), key);
	}

	/**
	 * ロケールテキストの取得
	 */
	public string getTextOrEmpty(string category, string key) {
		var data = getMaster(category, key);
		// A missing entry and an entry whose text is null both map to string.Empty.
		if (null != data && null != data.text) {
			return data.text;
		}
		
		return string.Empty;
	}

	public string getTextOrEmpty(LocaleCategory category, string key) {
		return getTextOrEmpty(category.ToString(), key);
	}

	/**
	 * ロケールテキストを取得
	 */
	public LocaleMasterData getMaster(string category, string key) {
		var list = null as LocaleGroup;
		if (_locale.TryGetValue(category, out list)) {
			var data = null as LocaleMasterData;
			if (list.table.TryGetValue(key, out data)) {
				return data;
			}
		}
		
		return null;
	}

	public LocaleMasterData getMaster(LocaleCategory category, string key) {
		return getMaster(category.ToString(), key);
	}

	/**
	 * セッター
	 */
	public void set(string category, LocaleMasterData data) {
		// data is dereferenced for its key, so it must not be null. A later entry with the same
		// category and key replaces the earlier one.
		var list = null as LocaleGroup;
		if (!_locale.TryGetValue(category, out list)) {
			list = new LocaleGroup();
			_locale[category] = list;
		}

		list.table[data.key] = data;
	}

	public void clear() {
		// Removes every category. Getters created earlier still reference this instance, so they
		// see the emptied store.
		_locale.Clear();
	}
}
