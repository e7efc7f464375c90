/// <summary>
/// Exposes the inherited status as the typed status; setup creates a fresh status holding the
/// data's hp when none is given, then calls setupInner.
/// </summary>
public abstract class AbstractBattleCharacter<StatusData> : AbstractBattleCharacter
	where StatusData : BattleCharacterStatusLocalData, new()
{
	new public StatusData status { get { return (StatusData)base.status; } }

	public virtual void setup(IBattleCharacterData data, StatusData status = null)
	{
		if (status == null)
		{
			status = new StatusData();
			status.hp = data.hp;
		}
		this.setupInner(data, status);
	}
}
