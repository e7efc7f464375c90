using Xunit;

public class StoreTests
{
	private static DataManager startWithStore()
	{
		GameHarness.reset();
		GameHarness.start();
		var dataManager = SingletonGameObject<DataManager>.instance;
		GameHarness.runUntil(() => dataManager.initializedIAP, "the store");
		return dataManager;
	}

	[Fact]
	public void receiptSyncAddsAndRemovesProductKeys()
	{
		var dataManager = startWithStore();
		try
		{
			IAPManager.recordReceiptForTest(IAPProducts.QuestEx_1);
			Assert.True(dataManager.applyIAPReceipt());
			Assert.Contains(IAPProducts.QuestEx_1, dataManager.playData.productKeys);
		}
		finally
		{
			IAPManager.clearReceiptsForTest();
		}
		Assert.True(dataManager.applyIAPReceipt());
		Assert.DoesNotContain(IAPProducts.QuestEx_1, dataManager.playData.productKeys);
		Assert.False(dataManager.applyIAPReceipt());
	}

	[Fact]
	public void dungeonPurchaseFailsUnpaidAndLeavesTheKeyUnowned()
	{
		var dataManager = startWithStore();
		var scene = GameHarness.find<AbstractScene>();
		bool failed = false;
		Assert.Null(scene.purchaseDungeon(dataManager.extraDungeons[DungeonType.Extra_1], null, () => failed = true));
		GameHarness.runUntil(() => failed, "the purchase failure");
		Assert.DoesNotContain(IAPProducts.QuestEx_1, dataManager.playData.productKeys);
		Assert.True(scene.uiRoot.hasDialogs);
		Assert.True(SingletonGameObject<GameSceneManager>.instance.interactable);
	}

	[Fact]
	public void rewardedAdHandsOneRewardToItsCallback()
	{
		startWithStore();
		var scene = GameHarness.find<AbstractScene>();
		int received = -1;
		Assert.True(scene.showRewardedAd(count => received = count));
		Assert.False(SingletonGameObject<GameSceneManager>.instance.interactable);
		GameHarness.runUntil(() => received >= 0, "the ad's end");
		Assert.Equal(1, received);
		Assert.True(SingletonGameObject<GameSceneManager>.instance.interactable);
		Assert.Equal(0, AdsManager.GetRewardedAdReceivedCount());
	}
}
