/*
 * Forwards the dictionary calls to the inner table, so they act on live data and never on the
 * serialized entry list.
 */
using System.Collections;
using System.Collections.Generic;

// NOTE: Split to see easier.
public partial class SerializableDictionary<Key, Value, Entry>
{
	//--------------------------------------------------------------------------------
	// Methods for wrapping.
	//--------------------------------------------------------------------------------
	public void Add(Key key, Value value)
	{
		// Throws on a duplicate key, like Dictionary.Add; the indexer setter overwrites instead.
		_table.Add(key, value);
	}
	//--------------------------------------------------------------------------------
	public bool ContainsKey(Key key)
	{
		return _table.ContainsKey(key);
	}
	//--------------------------------------------------------------------------------
	public bool Remove(Key key)
	{
		// Returns false when the key is absent.
		return _table.Remove(key);
	}
	//--------------------------------------------------------------------------------
	public bool TryGetValue(Key key, out Value value)
	{
		// On a miss, value is set to default(Value).
		return _table.TryGetValue(key, out value);
	}
	//--------------------------------------------------------------------------------
	public void Clear()
	{
		_table.Clear();
	}

	//--------------------------------------------------------------------------------
	// Enumerator.
	//--------------------------------------------------------------------------------
	IEnumerator IEnumerable.GetEnumerator()
	{
		// Non-generic enumeration reuses the generic enumerator.
		return GetEnumerator();
	}
	//--------------------------------------------------------------------------------
	public IEnumerator<KeyValuePair<Key, Value>> GetEnumerator()
	{
		// Enumerates the table, so changing it during enumeration throws.
		return _table.GetEnumerator();
	}
}
