/*
 * Scene-level flows for rewarded ads and dungeon purchases. Both lock input through the global
 * scene manager while an outside operation runs, then unlock it when that operation reports back.
 * The ad flow also mutes sound and polls in a coroutine until the ad ends. The purchase flow
 * delays the store call briefly and finishes in success or failure callbacks that record the
 * product, show messages and run the caller's actions.
 */
using System;
using System.Collections;
using UnityEngine;

public static class SceneExtension
{
	private const float actionDelay = 0.5f;
	private const float muteFadeDuration = 0.5f;

	/// <summary>
	/// Starts to show the rewarded Ad.
	/// And changes scene interactable-state to non-interactable if successfully showing the rewarded Ad.
	/// </summary>
	/// <returns>True if successfully showing the rewarded Ad.</returns>
	public static bool showRewardedAd(this AbstractScene scene, Action<int> callback)
	{
		// While an earlier ad is still running, this returns false without touching input or
		// sound.
		if(!AdsManager.IsEndRewardedAd()) {
			return false;
		}
		// Input is locked only if the ad actually starts; otherwise nothing changes.
		if(AdsManager.ShowRewardedAd(SceneExtension.actionDelay)) {
			SingletonGameObject<GameSceneManager>.instance.interactable = false;
			SingletonGameObject<SoundManager>.instance.setMute(true, SceneExtension.muteFadeDuration);
			scene.StartCoroutine(scene.checkRewardedAd(callback));
			return true;
		}
		return false;
	}

	public static AbstractDialog purchaseDungeon(this AbstractScene scene, DungeonData dungeon, Action onSuccess, Action onFailure)
	{
		string productKey = DungeonTypeUtil.getProductKey(dungeon.type);
		// Returns null with no dialog when the dungeon type has no product key.
		if(productKey == null) { return null; }

		var productKeys = SingletonGameObject<DataManager>.instance.playData.productKeys;
		SingletonGameObject<DataManager>.instance.applyIAPReceipt();
		var infoLocale = SingletonGameObject<DataManager>.instance.locale.information;
		if(!productKeys.Contains(productKey)) {
			scene.setInteractable(false);
			scene.delayedAction(() => {
				// When the returned error maps to a message, it is shown and input is unlocked
				// here; otherwise input stays locked until one of the callbacks runs.
				var error = IAPManager.PurchaseProduct(productKey, (key) => scene.onPurchasedSuccess(key, onSuccess), (purchaseError) => scene.onPurchasedFailed(purchaseError, onFailure));
				string message = IAPErrorTypeUtil.toMessage(error);
				if(message != null) {
					string title = infoLocale.getTextOrEmpty("iap_error_title");
					scene.uiRoot.showInformation(title, message);
					scene.setInteractable(true);
				}
			}, SceneExtension.actionDelay);
			return null;
		} else {
			string title = infoLocale.getTextOrEmpty("iap_already_purchased_title");
			string message = infoLocale.getTextOrEmpty("iap_already_purchased_message");
			var dialog = scene.uiRoot.showInformation(title, message);
			if(onSuccess != null) {
				// Already owned: the caller's success action runs when the dialog closes instead
				// of at once.
				dialog.actionOnClosed += onSuccess;
			}
			return dialog;
		}
	}

	//--------------------------------------------------------------------------------
	// Privates.
	//--------------------------------------------------------------------------------
	private static void setInteractable(this AbstractScene scene, bool interactable)
	{
		SingletonGameObject<GameSceneManager>.instance.interactable = interactable;
	}

	private static IEnumerator checkRewardedAd(this AbstractScene scene, Action<int> callback)
	{
		yield return new WaitUntil(()=> AdsManager.IsEndRewardedAd());
		// The count is passed to the callback before it is reset to zero for the next ad.
		int receivedCount = AdsManager.GetRewardedAdReceivedCount();
		if(callback != null) {
			callback(receivedCount);
		}
		AdsManager.ResetRewardedAdReceivedCount();
		SingletonGameObject<SoundManager>.instance.setMute(false, SceneExtension.muteFadeDuration);
		SingletonGameObject<GameSceneManager>.instance.interactable = true;
	}

	private static bool onPurchasedSuccess(this AbstractScene scene, string productKey, Action onSuccess)
	{
		// Stock.
		var playData = SingletonGameObject<DataManager>.instance.playData;
		// Add returns false when the key is already stored, so save and analytics run once per
		// product.
		if(playData.productKeys.Add(productKey)) {
			SingletonGameObject<DataManager>.instance.save();
			AnalyticsUtil.IAP_Purchased(productKey);
		}
		scene.setInteractable(true);

		if(onSuccess != null) {
			onSuccess();
		}
		return true;
	}

	private static void onPurchasedFailed(this AbstractScene scene, IAPManager.ePurchaseError error, Action onFailure)
	{
		var infoLocale = SingletonGameObject<DataManager>.instance.locale.information;
		string title = infoLocale.getTextOrEmpty("iap_error_title");
		string message = IAPErrorTypeUtil.toMessage(error);
		scene.uiRoot.showInformation(title, message);
		scene.setInteractable(true);

		if(onFailure != null) {
			onFailure();
		}
	}
}
