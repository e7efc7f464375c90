/// <summary>
/// Tutorial stages from Opening through Town, with Invalid explicitly set to zero.
/// </summary>
public enum TutorialFlag
{
	Invalid = 0,
	Opening,
	Quest1,
	Quest2,
	Quest3,
	QuestOrb,
	Town,
}
