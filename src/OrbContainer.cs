/*
 * Keeps at most MAX_NUM element orbs in a fixed-size circular buffer. _firstIndex is the array
 * slot of the oldest orb, _count is how many orbs are live, and toRawIndex maps a logical
 * position, where 0 is the oldest, to an array slot. _countByType is a tally per type: add updates
 * it, and reposition rebuilds it. Once the buffer is full, add overwrites the oldest orb. Removals
 * write None into slots, and reposition then packs the live orbs from slot 0. _countByType is not
 * serialized, so OnAfterDeserialize calls reposition to rebuild the tally and the layout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * ゲーム中に操作する属性玉のコンテナクラス.
 */
[System.Serializable]
public class OrbContainer : IEnumerable, ISerializationCallbackReceiver, IEnumerable<ElementType>
{
	/** キーと属性玉の配列. */
	[SerializeField]
	private uint _firstIndex = 0;
	/// <summary>
	/// Number of live orbs, counted from _firstIndex.
	/// </summary>
	[SerializeField]
	private uint _count = 0;
	/// <summary>
	/// Array slot order matches logical order only while _firstIndex is 0.
	/// </summary>
	[SerializeField]
	private ElementType[] _orbs = new ElementType[MAX_NUM];
	/// <summary>
	/// Indexed by (int)ElementType, so each enum value must be below the number of enum values;
	/// this tally is not serialized.
	/// </summary>
	private uint[] _countByType = new uint[System.Enum.GetValues(typeof(ElementType)).Length].fill<uint>(0);

	/** 属性玉の最大数. */
	private const uint MAX_NUM = Definitions.orbStocks;


	// 何も属性玉を持たない.
	public OrbContainer() {}


	//-------------------------------------------------------------------
	// プロパティ
	//-------------------------------------------------------------------
	/** 属性玉の数. */
	public uint count { get { return this._count; } }


	/** 指定した属性玉をセット/取得. */
	public ElementType this[uint index]
	{
		get { return this.get(index); }
		private set { this.set(index, value); }
	}


	/**
	* 特定の属性玉の数をカウント取得.
	*/
	public uint getCount(ElementType type)
	{
		// Reads the running tally, not a scan of the slots.
		return this._countByType[(int)type];
	}

	/**
	 * 属性玉の取得.
	 */
	public ElementType get(uint index)
	{
		// The index is logical, where 0 is the oldest live orb.
		if(index >= this._count) { throw new System.IndexOutOfRangeException(); }

		// 循環リストに対応したインデックスへ変換.
		index = this.toRawIndex(index);
		return this._orbs[index];
	}

	/**
	 * 属性玉のセット.
	 */
	private void set(uint index, ElementType value)
	{
		// set changes a slot but not _countByType; removal code relies on reposition to recount
		// afterwards.
		if(index >= this._count) { throw new System.IndexOutOfRangeException(); }

		// 循環リストに対応したインデックスへ変換.
		index = this.toRawIndex(index);
		this._orbs[index] = value;
	}

	/**
	 * 属性玉を追加.
	 */
	public bool add(ElementType orb)
	{
		// 入力が無しでは何も実行しない.
		if(orb == ElementType.None) { return false; }

		// もう属性玉を追加できないなら、最初のインデックスに上書きし先頭インデックスを進める.
		if((this._count + 1) > MAX_NUM)
		{
			// もう上書きされる最初のオーブは数えない.
			ElementType target = this._orbs[(int)this._firstIndex];
			// The guard keeps the unsigned tally from wrapping below zero.
			if(this._countByType[(int)target] > 0) { this._countByType[(int)target]--; }

			// 上書きして先頭インデックスを進める.
			this._orbs[(int)this._firstIndex] = orb;
			// With 5 slots, a full buffer and _firstIndex 0, the new orb replaces slot 0 and
			// _firstIndex becomes 1, so logical 0 is now slot 1, the new orb is logically last,
			// and _count stays 5.
			this._firstIndex = (this._firstIndex + 1) % MAX_NUM;
			this._countByType[(int)orb]++;
		}
		// 最後尾に属性玉を追加.
		else
		{
			// 循環リストの最後尾に追加.
			uint lastIndex = this.toRawIndex(this._count);
			// _count is below MAX_NUM on this branch, so the slot just after the last live orb is
			// free.
			this._orbs[(int)lastIndex] = orb;
			this._count++;
			this._countByType[(int)orb]++;
		}
		return true;
	}

	/**
	 * 属性玉を追加.
	 */
	public bool add(IEnumerable<ElementType> orbs)
	{
		// Returns true if at least one orb was added; None entries are skipped.
		bool result = false;
		foreach(ElementType orb in orbs)
		{
			if(this.add(orb)) { result = true; }
		}

		return result;
	}

	/**
	 * 特定の属性玉を消去.
	 * ※連続する順番のみを消去.
	 */
	public bool remove(uint index, uint count)
	{
		uint last = index + count;
		if(index >= this._count) { throw new System.IndexOutOfRangeException(); }
		if(count == 0) { return false; }
		// The start index is checked before the zero-count case. For example, with 5 orbs,
		// remove(3,2) clears logical 3 and 4, while remove(3,3) gives last 6, and 5 >= 5 throws.
		if((last - 1) >= this._count) { throw new System.IndexOutOfRangeException(); }

		// 対象の属性玉を消す.
		for(uint i=index; i<last; ++i)
		{
			// Only marks the slots as None; the tally and the gaps are fixed by reposition.
			this.set(i, ElementType.None);
		}

		// 属性玉の位置を再配置.
		this.reposition();

		return true;
	}

	/**
	 * 特定の属性玉を、特定の数までの範囲で消去する.
	 * ※順番に消えていくので連続はしない可能性あり.
	 */
	public bool remove(uint[] countByType)
	{
		bool result = false;

		// 入力の解析用の属性玉の数.
		uint[] removedByType = new uint[System.Enum.GetValues(typeof(ElementType)).Length];
		removedByType.fill<uint>(0);

		// 順番に調べて、指定の数に達するまでオーブを消去する.
		for(uint i=0; i<this._count; ++i)
		{
			ElementType element = this.get(i);
			// Removes the earliest matches in logical order. With orbs fire, water, fire, fire and
			// a fire limit of 2, positions 0 and 2 are cleared. Writing None does not shift later
			// positions, so the loop indices stay valid. countByType needs an entry for every enum
			// value.
			if(removedByType[(int)element] < countByType[(int)element])
			{
				// 消去してカウント.
				this.set(i, ElementType.None);
				removedByType[(int)element]++;
				result = true;
			}
		}

		// 属性玉の位置を再配置.
		if(result)
		{
			this.reposition();
		}

		return result;
	}

	/**
	 * 消去.
	 */
	public void clear()
	{
		// Resets the slots, the tally and both indices, leaving an empty buffer.
		this._orbs.fill(ElementType.None);
		this._countByType.fill<uint>(0);
		this._firstIndex = 0;
		this._count = 0;
	}


	/**
	 * コピー.
	 */
	public void copyFrom(OrbContainer other)
	{
		// リストを空にする.
		this.clear();

		// 全属性玉をコピー.
		foreach(ElementType orb in other)
		{
			// Copies in logical order, so the copy starts at slot 0. If other is this container,
			// clear has already emptied it and nothing is copied.
			this.add(orb);
		}
	}


	/**
	 * 検索.
	 * @retval 0 以上 見つかったインデックス.
	 * @retval -1 それ以外 失敗.
	 */
	public int finds(ElementType[] orbs)
	{
		// 空の場合は見つからない.
		uint length = (uint)orbs.Length;
		if(length == 0) { return -1; }

		// 1つづつずらしながら探す.
		for(uint i=0; i+length-1<this._count; ++i)
		{
			// 端から順番に検査.
			bool isSame = true;
			// Starts are tried only while the pattern still fits. With 5 orbs and a 2-orb pattern,
			// starts 0 to 3 are tried; a pattern longer than the container tries none. The first
			// start that matches is returned.
			for(uint j=0; j<length; ++j)
			{
				if(this.get(i+j) != orbs[j])
				{
					isSame = false;
					break;
				}
			}

			// すべて一致したら、そのインデックスを返す.
			if(isSame) { return (int)i; }
		}

		// 見つけられず.
		return -1;
	}


	/**
	 * 指定の数の属性玉がすべて含まれているかどうか.
	 */
	public bool contains(uint[] countByType)
	{
		// 逐次判定.
		foreach( ElementType element in System.Enum.GetValues(typeof(ElementType)) )
		{
			// None is skipped, so a count asked for None never causes a false result.
			if( element == ElementType.None ) { continue; }

			// 指定数に満たないなら含まれていない.
			if(countByType[(int)element] > this._countByType[(int)element]) { return false; }
		}

		return true;
	}


	/**
	* IEnumerable<ElementType>を実装.
	*/
	IEnumerator IEnumerable.GetEnumerator()
	{
		return this.GetEnumerator();
	}

	/**
	* 属性玉の配置を整える.
	* ※循環リストの先頭を配列の先頭にして、Countもなるべく小さくしておく.
	*/
	public void reposition()
	{
		// 一時リストに対して配置をやりなおす.
		uint newIndex = 0;
		// The tally is rebuilt from scratch out of the orbs that remain.
		this._countByType.fill<uint>(0);
		ElementType[] newOrbs = new ElementType[MAX_NUM].fill<ElementType>(ElementType.None);
		for(uint i=0; i<MAX_NUM; ++i)
		{
			// Only the live positions are read; the MAX_NUM bound is never reached before this
			// break.
			if(i >= this._count) { break; }
			ElementType current = this.get(i);
			if(current == ElementType.None) { continue; }

			// 代入して、カウンタを進めておく.
			newOrbs[newIndex] = current;
			this._countByType[(int)current]++;
			newIndex++;
		}

		// インデックスと属性玉リストを更新.
		this._orbs = newOrbs;
		this._firstIndex = 0;
		// _count shrinks to the number of orbs that were not None. For example, fire, None, water
		// becomes fire, water with _count 2.
		this._count = newIndex;
	}


	/**
	* IEnumerable<ElementType>を実装.
	*/
	public IEnumerator<ElementType> GetEnumerator()
	{
		// _count is read on every step, so a container changed during enumeration changes how far
		// the loop runs.
		for(uint i=0; i<this._count; ++i)
		{
			yield return this.get(i);
		}
	}


	/**
	* シリアライズ前処理.
	*/
	public void OnBeforeSerialize()
	{
	}

	/**
	* デシリアライズ後の処理.
	*/
	public void OnAfterDeserialize()
	{
		// 並び替える.
		this.reposition();
	}


	/**
	 * デバッグ出力用コード. 
	 */
	public override string ToString()
	{
		List<string> entries = new List<string>();
		foreach (ElementType orb in this)
		{
			entries.Add(orb.getName());
		}

		// エントリーを出力.
		return string.Join(", ", entries.ToArray());
	}


	/**
	 * 実際の属性玉リストのインデックスに変換.
	 */
	private uint toRawIndex(uint index)
	{
		// The modulo wraps the logical position around the array: with 5 slots, _firstIndex 3 and
		// index 4, the slot is 7 % 5 = 2.
		return (uint)((this._firstIndex + index) % this._orbs.Length);
	}
}
