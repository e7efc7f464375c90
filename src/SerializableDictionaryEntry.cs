/// <summary>
/// One serializable key-value pair, with both fields starting at their defaults.
/// </summary>
[System.Serializable]
public class SerializableDictionaryEntry<Key, Value>
{
	public Key key = default(Key);
	public Value value = default(Value);
}
