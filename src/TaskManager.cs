/// <summary>
/// Task polled through update until finished.
/// </summary>
public interface ITask {
	bool finished { get; }
	void update();
}

public enum TaskResult {
	  Continue
	, Finished
	, End = Finished
	, ContinueSameFrame = Continue
	, Running = Continue
}
