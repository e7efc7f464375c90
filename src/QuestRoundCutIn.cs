/*
 * Shows round and max round as rows of digit images: each number is split into decimal digits, and
 * one Image child per digit is created under the matching root with that digit's sprite.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class QuestRoundCutIn : AbstractCutIn
{
	[SerializeField]
	Transform _roundRoot;
	[SerializeField]
	Transform _maxRoundRoot;
	[SerializeField]
	Sprite[] _numberSprites = new Sprite[0];

	public void setup(uint round, uint maxRound)
	{
		setupNumbers(_roundRoot, round);
		setupNumbers(_maxRoundRoot, maxRound);
	}

	protected override void Awake()
	{
		base.Awake();

		DebugUtil.assert(_roundRoot, "_roundRoot is null.");
		DebugUtil.assert(_maxRoundRoot, "_maxRoundRoot is null.");
	}

	void setupNumbers(Transform root, uint number)
	{
		var digits = new List<uint>();
		// Collects digits least significant first and then reverses them: 305 gives 5, 0, 3 and
		// then 3, 0, 5. A value of 0 yields no digits, so no image is created.
		for (; number > 0; number /= 10)
		{
			digits.Add(number % 10);
		}
		digits.Reverse();
		foreach (var digit in digits)
		{
			var imageObject = new GameObject(digit.ToString());
			var image = imageObject.AddComponent<Image>();
			image.sprite = getNumberSprite(digit);
			imageObject.transform.SetParent(root, false);
		}
	}

	Sprite getNumberSprite(uint digit)
	{
		// A digit with no entry in the sprite array gets a null sprite.
		if (digit >= _numberSprites.Length)
		{
			return null;
		}
		return _numberSprites[digit];
	}
}
