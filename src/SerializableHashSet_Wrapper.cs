/*
 * Passes set operations straight to the inner hash set and leaves the serialized list alone.
 */
using System.Collections;
using System.Collections.Generic;

// NOTE: Split to see easier.
public partial class SerializableHashSet<Value>
{
	//--------------------------------------------------------------------------------
	// Methods for wrapping.
	//--------------------------------------------------------------------------------
	public bool Add(Value value)
	{
		// Returns false and changes nothing when the value is already present.
		return _set.Add(value);
	}
	//--------------------------------------------------------------------------------
	public bool Contains(Value value)
	{
		return _set.Contains(value);
	}
	//--------------------------------------------------------------------------------
	public bool Remove(Value value)
	{
		// Returns false when the value was not present.
		return _set.Remove(value);
	}
	//--------------------------------------------------------------------------------
	public void Clear()
	{
		_set.Clear();
	}

	//--------------------------------------------------------------------------------
	// Enumerator.
	//--------------------------------------------------------------------------------
	IEnumerator IEnumerable.GetEnumerator()
	{
		// Non-generic enumeration routes through the generic enumerator.
		return GetEnumerator();
	}
	//--------------------------------------------------------------------------------
	public IEnumerator<Value> GetEnumerator()
	{
		// Iterates the live set; adding or removing during iteration throws.
		return _set.GetEnumerator();
	}
}
