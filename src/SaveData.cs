/// <summary>
/// Groups the two parts of one save slot, which are read and written together.
/// </summary>
public class SaveData
{
    public PlayData playData;
    public DungeonPlayData dungeonPlayData;
}
