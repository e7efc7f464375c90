/*
 * Holds a wait flag that onEndWaitAnimation clears; createWaitTask returns a task that continues
 * until the flag clears.
 */
using UnityEngine;

public class BattleResultCutIn : AbstractCutIn
{
	private bool _neededWait = true;
	public bool neededWait { get { return _neededWait; } }

	public void onEndWaitAnimation()
	{
		_neededWait = false;
	}

	public ITask createWaitTask()
	{
		return new Task(() =>
		{
			// this == null is true for a destroyed Unity object, so the task finishes rather than
			// waiting forever.
			if (this == null || _neededWait == false)
			{
				return TaskResult.Finished;
			}
			return TaskResult.Continue;
		});
	}
}
