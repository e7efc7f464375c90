/// <summary>
/// Step result of a task; the last three names alias Continue or Finished.
/// </summary>
public enum TaskResult {
	  Continue
	, Finished
	, End = Finished
	, ContinueSameFrame = Continue
	, Running = Continue
}
