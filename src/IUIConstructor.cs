/// <summary>
/// A UI object that has paired construct and destruct calls for building and tearing itself down.
/// </summary>
public interface IUIConstructor {
	void construct();
	void destruct();
}
