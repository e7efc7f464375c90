// Stand-in for the maker's AdsManager, the layer over the ad network: a rewarded ad shows at once and ends after its delay with one reward.
using UnityEngine;

public static class AdsManager
{
	private static bool _showing;
	private static float _endTime;
	private static int _receivedCount;

	public static void Initialize()
	{
	}

	public static bool ShowRewardedAd(float delay)
	{
		_showing = true;
		_endTime = Time.time + delay;
		return true;
	}

	public static bool IsEndRewardedAd()
	{
		if(_showing && Time.time >= _endTime) {
			_showing = false;
			++_receivedCount;
		}
		return !_showing;
	}

	public static int GetRewardedAdReceivedCount()
	{
		return _receivedCount;
	}

	public static void ResetRewardedAdReceivedCount()
	{
		_receivedCount = 0;
	}
}
