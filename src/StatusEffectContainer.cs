/*
 * Holds at most one active status effect per StatusEffectType, kept in two structures that must
 * stay in step. _statusEffects maps each type to its live effect object and exists only at
 * runtime. _history is the serialized list of the effects' data in insertion order. Add, Remove
 * and Clear update both structures. After deserialization the dictionary is rebuilt from _history
 * through StatusEffectFactory. Enumeration follows _history order and returns the live effect for
 * each entry.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

//========================================
// StatusEffectContainer
//========================================

/**
 * ステータス効果配列
 */
[Serializable]
public class StatusEffectContainer : IEnumerable<AbstractStatusEffect>, ISerializationCallbackReceiver {
	//========================================
	// フィールド
	//========================================	
	Dictionary<StatusEffectType, AbstractStatusEffect> _statusEffects = new Dictionary<StatusEffectType, AbstractStatusEffect>();

	[SerializeField]
	List<StatusEffectLocalData>  _history = new List<StatusEffectLocalData>(System.Enum.GetValues(typeof(StatusEffectType)).Length);

	IEnumerator IEnumerable.GetEnumerator() {
		return GetEnumerator();
	}

	public AbstractStatusEffect this[StatusEffectType type] {
		// Throws KeyNotFoundException for a type that is not present; check ContainsKey first.
		get { return _statusEffects[type]; }
	}

	/**
	 * @return 所持数
	 */
	public uint count {
		// Counted from _history, which matches the dictionary as long as the two stay in step.
		get { return (uint)_history.Count; }
	}

	//========================================
	// シリアライズ
	//========================================
	
	/**
	 * シリアライズの為の処理
	 */
	public virtual void OnBeforeSerialize() {}
	
	/**
	 * Deserialize時の処理
	 */
	public virtual void OnAfterDeserialize() {
		//ランタイムデータを初期化
		_statusEffects.Clear();

		//存在しないステータス効果が保存されている場合はここで取り除く
		int result = _history.RemoveAll((data) => StatusEffectType.Invalid == data.type);
		DebugUtil.assert(0 == result, string.Format("[セーブデータ読み込み] 存在しないステータス効果を無視しました（{0}個）", result));

		// Invalid entries were removed just above, so every remaining type becomes a dictionary
		// key with a freshly created effect.
		foreach (var data in _history) {
			_statusEffects[data.type] = StatusEffectFactory.createStatusEffect(data);
		}
	}

	//========================================
	// データ操作
	//========================================
	
	/**
	 * 更新処理
	 */
	public void refresh() {}

	//========================================
	// ステータス効果の操作
	//========================================

	/**
	 * 追加
	 */
	public AbstractStatusEffect Add(AbstractStatusEffect value) {
		// Replacing an effect of the same type drops the old data from history and appends the new
		// data at the end, which moves that type to the end of iteration order. Returns the
		// replaced effect, or null if there was none.
		AbstractStatusEffect current = null;
		if (_statusEffects.TryGetValue(value.type, out current)) {
			_history.Remove(current.data);//過去の同じ効果があったら削除
		}

		//追加
		_statusEffects[value.type] = value;
		_history.Add(value.data);

		return current;
	}

	/**
	 * 効果をもっているか問い合わせ
	 */
	public bool ContainsKey(StatusEffectType type) {
		return _statusEffects.ContainsKey(type);
	}

	/**
	 * 効果をもっているか問い合わせ
	 */
	public bool ContainsValue(AbstractStatusEffect value) {
		return _statusEffects.ContainsValue(value);
	}

	/**
	 * 削除
	 */
	public bool Remove(StatusEffectType type) {
		AbstractStatusEffect effect = null;
		// Looks up the stored instance for the type and removes it through the instance overload,
		// so both structures are updated.
		return _statusEffects.TryGetValue(type, out effect) && Remove(effect);
	}

	/**
	 * 削除
	 */
	public bool Remove(AbstractStatusEffect value) {
		AbstractStatusEffect current = null;
		// Only the stored instance is removed, so the history never keeps an entry the dictionary lost.
		var removed = _statusEffects.TryGetValue(value.type, out current) && current == value && _statusEffects.Remove(value.type);
		// Returns true only when the dictionary entry and the history entry were both removed.
		return (removed && _history.Remove(value.data));
	}

	/**
	 * クリア
	 */
	public void Clear() {
		_statusEffects.Clear();
		_history.Clear();
	}

	/**
	 * ステータス効果配列のイテレーター
	 */
	public IEnumerator<AbstractStatusEffect> GetEnumerator() {
		foreach (var effect in _history) {
			// Every history entry needs a matching dictionary key; otherwise this indexer throws.
			yield return _statusEffects[effect.type];
		}
	}
}
