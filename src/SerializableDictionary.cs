/*
 * A dictionary that Unity can serialize by mirroring its table into a list of key-value entries.
 * The table holds the live data. The list is rebuilt from the table just before serialization,
 * read back into it after deserialization and then emptied. The Entry type parameter lets a
 * concrete entry class be named for Unity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public partial class SerializableDictionary<Key, Value, Entry> : IEnumerable, ISerializationCallbackReceiver, IEnumerable<KeyValuePair<Key, Value>>
	where Entry : SerializableDictionaryEntry<Key, Value>, new()
{
	//--------------------------------------------------------------------------------
	// For Inspector.
	//--------------------------------------------------------------------------------
	[SerializeField] private List<Entry> _entries = new List<Entry>();

	//--------------------------------------------------------------------------------
	// Associated collection.
	//--------------------------------------------------------------------------------
	private Dictionary<Key, Value> _table = new Dictionary<Key, Value>();

	//--------------------------------------------------------------------------------
	// Life cycle (for Unity serialization).
	//--------------------------------------------------------------------------------
	public virtual void OnBeforeSerialize()
	{
		// Clearing first keeps repeated serialization from appending duplicate entries.
		refresh();
		_entries.Capacity = this.Count;
		foreach(var pair in _table) {
			var entry = new Entry();
			entry.key = pair.Key;
			entry.value = pair.Value;
			_entries.Add(entry);
		}
	}
	//--------------------------------------------------------------------------------
	public virtual void OnAfterDeserialize()
	{
		_table.Clear();
		foreach(var entry in _entries) {
			if(entry != null) {
				// Indexer assignment lets a later duplicate key overwrite an earlier one instead
				// of throwing; null entries are skipped.
				_table[entry.key] = entry.value;
			}
		}
		// Empties the list so the table is the only copy of the data until the next save.
		refresh();
	}

	//--------------------------------------------------------------------------------
	// Accessors.
	//--------------------------------------------------------------------------------
	public ICollection<Key> Keys   { get { return _table.Keys; } }
	public ICollection<Value> Values { get { return _table.Values; } }
	public int Count { get { return _table.Count; } }
	public Value this[Key key] { get { return _table[key]; } set { _table[key] = value; } }

	public Dictionary<Key, Value> table { get { return _table; } }
	public List<Entry> entries { get { return _entries; } }

	//--------------------------------------------------------------------------------
	// Public methods.
	//--------------------------------------------------------------------------------
	public void refresh()
	{
		_entries.Clear();
	}
}
