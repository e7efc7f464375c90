using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;


// HP ゲージ.
public class HpGauge : Gauge
{
	// 状態切り替え用のデータ.
	[Serializable]
	class ChangedSpriteData : IComparable, IComparable<ChangedSpriteData>
	{
		public Sprite sprite;
		public float ratio = 1.0f;

		public int CompareTo(object obj)
		{
			var other = obj as ChangedSpriteData;
			if (other != null)
			{
				return CompareTo(other);
			}
			// Non-entry objects are compared by their ratio through float's CompareTo.
			return ratio.CompareTo(obj);
		}

		public int CompareTo(ChangedSpriteData other)
		{
			return ratio.CompareTo(other.ratio);
		}
	}

	[SerializeField] private List<ChangedSpriteData> _data = new List<ChangedSpriteData>();

	// 開始.
	protected override void Start()
	{
		base.Start();

		// スプライトが登録されていないデータを削除.
		_data.RemoveAll( data => ((data == null) || (data.sprite == null)) );

		// 割合に応じて小さい順にソートしておく.
		_data.Sort();
	}

	// 値を変えた時の動作.
	// 主に継承先で使用する.
	protected override void onChangedValue()
	{
		base.onChangedValue();

		// Picks the first entry whose ratio is at or above the new value. Example: ratios 0.25,
		// 0.5, 1.0 and value 0.4 give the 0.5 entry, since 0.4 is above 0.25 and below 0.5.
		ChangedSpriteData used = null;
		foreach (var data in _data)
		{
			if (value > data.ratio)
			{
				continue;
			}

			used = data;
			break;
		}

		// If the value is above every ratio, the sprite is left as it was.
		if (used != null)
		{
			image.sprite = used.sprite;
		}
	}
}
