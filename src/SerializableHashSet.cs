/*
 * A hash set that Unity can serialize. Its members are copied into a list before saving and back
 * into the set after loading, and the list is then emptied. The set holds the live data.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public partial class SerializableHashSet<Value> : IEnumerable, ISerializationCallbackReceiver, IEnumerable<Value>
{
	//--------------------------------------------------------------------------------
	// For Inspector.
	//--------------------------------------------------------------------------------
	[SerializeField] private List<Value> _entries = new List<Value>();

	//--------------------------------------------------------------------------------
	// Associated collection.
	//--------------------------------------------------------------------------------
	private HashSet<Value> _set = new HashSet<Value>();

	//--------------------------------------------------------------------------------
	// Life cycle (for Unity serialization).
	//--------------------------------------------------------------------------------
	public virtual void OnBeforeSerialize()
	{
		// Emptying first stops a repeated save from listing members twice.
		refresh();
		// Capacity matches the member count, so the list needs no growth while filling.
		_entries.Capacity = this.Count;
		foreach(var value in _set) {
			_entries.Add(value);
		}
	}
	//--------------------------------------------------------------------------------
	public virtual void OnAfterDeserialize()
	{
		_set.Clear();
		foreach(var value in _entries) {
			// Null values are dropped, and duplicates in the list collapse into one member.
			if(value != null) {
				_set.Add(value);
			}
		}
		// Clears the list so only the set carries the data until the next save.
		refresh();
	}

	//--------------------------------------------------------------------------------
	// Accessors.
	//--------------------------------------------------------------------------------
	public int Count { get { return _set.Count; } }
	public HashSet<Value> set { get { return _set; } }
	public List<Value> entries { get { return _entries; } }

	//--------------------------------------------------------------------------------
	// Public methods.
	//--------------------------------------------------------------------------------
	public void refresh()
	{
		_entries.Clear();
	}
}
