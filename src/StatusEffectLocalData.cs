/*
 * Serializable state for one status effect: its type, a remaining count kept next to the starting
 * count, and three numeric parameters. The type is an enum field without SerializeField. It is
 * written as its name into _typeString before serialization and parsed back afterwards, so saved
 * data holds the name rather than the numeric value. master builds a new master-data object from
 * the stored values on every read.
 */
using UnityEngine;
using System;

//========================================
// StatusEffectLocalData
//========================================

/**
 * ステータス効果クラス
 */
[Serializable]
public class StatusEffectLocalData : ISerializationCallbackReceiver {
	//========================================
	// フィールド
	//========================================
	StatusEffectType _type;

	[SerializeField]
	uint _defaultCount;

	[SerializeField]
	uint _count;

	[SerializeField]
	uint _value1;

	[SerializeField]
	uint _value2;

	[SerializeField]
	uint _value3;
	
	/// <summary>
	/// Holds the enum name written by OnBeforeSerialize. StatusEffectContainer drops any entry
	/// whose parsed type comes back as Invalid.
	/// </summary>
	[SerializeField]
	string _typeString = string.Empty;

	//========================================
	// コンストラクタ
	//========================================
	public StatusEffectLocalData(StatusEffectType type, uint count, uint value1 = 0, uint value2 = 0, uint value3 = 0) {
		_type = type;
		// Both counts start equal. count can then change while defaultCount keeps the starting
		// value that master reports.
		_defaultCount = _count = count;
		_value1 = value1;
		_value2 = value2;
		_value3 = value3;
	}
	
	public StatusEffectLocalData(StatusEffectMasterData data) {
		_type = data.type;
		_defaultCount = _count = data.count;
		_value1 = data.value1;
		_value2 = data.value2;
		_value3 = data.value3;
	}
	
	//========================================
	// プロパティ
	//========================================
	public StatusEffectType type {
		set { _type = value; }
		get { return _type; }
	}
	
	public uint defaultCount {
		set { _defaultCount = value; }
		get { return _defaultCount; }
	}
	
	public uint count {
		set { _count = value; }
		get { return _count; }
	}
	
	public uint value1 {
		set { _value1 = value; }
		get { return _value1; }
	}
	
	public uint value2 {
		set { _value2 = value; }
		get { return _value2; }
	}
	
	public uint value3 {
		set { _value3 = value; }
		get { return _value3; }
	}

	/**
	 * マスターデータ
	 */
	public StatusEffectMasterData master {
		get {
			var data = new StatusEffectMasterData();
			data.type   = _type;
			// Uses the starting count, not the current remaining count.
			data.count  = _defaultCount;
			data.value1 = _value1;
			data.value2 = _value2;
			data.value3 = _value3;
			
			return data;
		}
	}
	
	//========================================
	// シリアライズ
	//========================================
	
	/**
	 * シリアライズの為の処理
	 */
	public virtual void OnBeforeSerialize() {
		// Refreshes the name from _type before each save, so a type changed through the setter is
		// saved.
		_typeString = _type.ToString();
	}
	
	/**
	 * Deserialize時の処理
	 */
	public virtual void OnAfterDeserialize() {
		// Restores _type from the saved name, which is how the otherwise unserialized enum
		// survives a load.
		_type = StatusEffectTypeUtil.parse(_typeString);
	}
}
