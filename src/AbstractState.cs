// ステートの基底クラス
public abstract class AbstractState<Owner> where Owner : class
{
	// 持ち主
	private Owner _owner = null;

	// 次のステート (null なら有効でない)
	private int? _nextKey = null;

	// コンストラクタ
	protected AbstractState()
	{
	}
	
	// オーナー
	public Owner owner
	{
		get { return _owner; }
		set { _owner = value; }
	}

	// 次のステートを持つ (ステート更新前に評価する)
	public bool hasNextKey
	{
		get { return _nextKey != null; }
	}

	// 次のステートのキー
	public int? nextKey
	{
		get { return _nextKey; }
	}

	// 初期化
	public virtual void initialize()
	{
		_nextKey = null;
	}

	// enter.
	public virtual void enter()
	{

	}

	// update.
	public virtual void update()
	{
		
	}
 
	// exit.
	public virtual void exit()
	{
	}
 
	// ステートを変更しようとする場合には、change ではなくこちらを呼び出す
	public void next(int key)
	{
		_nextKey = key;
	}
}
