/*
 * A non-generic string set type, so Unity can serialize it as a field.
 */
using System;

[Serializable]
public class StringHashSet : SerializableHashSet<string>
{
}
