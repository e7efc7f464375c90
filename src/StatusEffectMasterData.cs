/*
 * Plain status effect record: a type, a count and three numeric values.
 */
using UnityEngine;
using System.Security.Cryptography;

public class StatusEffectMasterData : IMasterData {
	public StatusEffectType type = StatusEffectType.Invalid;
	public uint count = 0;
	public uint value1 = 0;
	public uint value2 = 0;
	public uint value3 = 0;
}
