/// <summary>
/// A unit of work that callers advance by calling update and poll through finished.
/// </summary>
public interface ITask {
	bool finished { get; }
	void update();
}
