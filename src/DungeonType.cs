/// <summary>
/// Dungeon kinds: Normal is explicitly zero, and Extra_1 to Extra_4 follow as 1 to 4.
/// </summary>
public enum DungeonType {
	Normal = 0,
	Extra_1,
	Extra_2,
	Extra_3,
	Extra_4,
}
