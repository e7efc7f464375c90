/*
 * Exercises the money, capacity and unlock rules behind the Town screens. Each test starts a saved
 * game in Town through TownTests.startTown, then taps views or calls PlayData directly. The
 * playData and information properties read the current DataManager on every use. Refusals are
 * recognized by comparing dialog texts with the locale's information and error entries.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the Town jobs rest on: what a purchase checks, sale and identification prices, the
/// bag's capacity and cost, the pay statement, and product groups unlocking by quest.
/// </summary>
public class TownRuleTests
{
	private static PlayData playData { get { return DataManager.instance.playData; } }

	private static LocaleData.LocaleGetter information { get { return DataManager.instance.locale.information; } }

	[Fact]
	public void aPurchaseNeedsAPickEnoughMoneyAndRoomAndOneBagAtATime()
	{
		// Leaves 120 of the starting 1000 and unlocks the after-field group, so fire orbs and bags
		// are on sale.
		var town = TownTests.startTown(p => { p.subtractMoney(1000 - 120); p.completedQuests.Add("q_field1"); p.productGroups.Add("g_after_field"); });
		var view = TownTests.openFront<PurchaseView>(town, "onClickShop", "onClickBuy");

		// Buying with nothing picked is refused before any purchase dialog opens.
		GameHarness.tap(view, "onClickBuy");
		Assert.Equal(information.getTextOrEmpty("purchase_failure_unselect"), TownTests.text(TownTests.dialog<CommonSimpleDialog>(), "_messageText"));
		TownTests.ok();

		TownTests.tab(view, ItemCategory.Attack);
		var orb = TownTests.cell<PurchaseCell>(c => c.data.product.item.key == "fire_orb");
		for (int i = 0; i < 4; i++) GameHarness.tap(orb, "onClickCountUp");
		// Four orbs into the bag fail with the item-management error, and switched to the box they
		// cost more than the 120 left.
		GameHarness.tap(view, "onClickBuy");
		GameHarness.tap(TownTests.dialog<PurchaseDialog>(), "onClickYes");
		Assert.Equal(information.getTextOrEmpty("purchase_failure_message"), TownTests.text(TownTests.dialog<ItemManagementErrorDialog>(), "_messageText"));
		TownTests.ok<ItemManagementErrorDialog>();

		var purchase = TownTests.dialog<PurchaseDialog>();
		GameHarness.tap(purchase, "onClickSwitchBox");
		GameHarness.tap(purchase, "onClickYes");
		Assert.Equal(information.getTextOrEmpty("purchase_failure_lack_of_money"), TownTests.text(TownTests.dialog<CommonSimpleDialog>(), "_messageText"));
		TownTests.ok();
		// The purchase dialog stays open behind the money notice, so No closes it, and the money
		// is unchanged.
		GameHarness.tap(purchase, "onClickNo");
		Assert.Equal(120ul, playData.money);

		// Three orbs use up exactly the 120, so each costs 40, and the box, which held 2, ends at
		// 5.
		GameHarness.tap(orb, "onClickCountDown");
		GameHarness.tap(view, "onClickBuy");
		purchase = TownTests.dialog<PurchaseDialog>();
		GameHarness.tap(purchase, "onClickSwitchBox");
		GameHarness.tap(purchase, "onClickYes");
		Assert.Equal(0ul, playData.money);
		Assert.Equal(5u, playData.itemsInBox.getIdentifiedItemCount("fire_orb"));

		TownTests.tab(view, ItemCategory.Special);
		var bag2 = TownTests.cell<PurchaseCell>(c => c.data.product.item.key == "bag_2");
		var bag3 = TownTests.cell<PurchaseCell>(c => c.data.product.item.key == "bag_3");
		// A second tap leaves bag_2 at 1, and picking bag_3 while bag_2 is picked is refused with
		// a notice and leaves bag_3 at 0.
		GameHarness.tap(bag2, "onClickCountUp");
		GameHarness.tap(bag2, "onClickCountUp");
		Assert.Equal(1u, bag2.count);
		GameHarness.tap(bag3, "onClickCountUp");
		Assert.Equal(information.getTextOrEmpty("add_bag_failure_title"), TownTests.dialog<CommonSimpleDialog>().frame.title.text);
		Assert.Equal(0u, bag3.count);
	}

	[Fact]
	public void aBagItemRaisesTheBagsCapacityAndTheBagTakesItsCostAndAtMost99OfAKind()
	{
		var items = DataManager.instance.items;
		// The box starts with 2 potions, so adding 97 makes 99.
		var town = TownTests.startTown(p => p.itemsInBox.addIdentifiedItem(items["potion"], 97));
		// Adding bag_3 and then bag_2 keeps level 3, so a later, smaller bag doesn't lower it;
		// level 3 gives a capacity of 20.
		playData.addSpecialItem(items["bag_3"]);
		playData.addSpecialItem(items["bag_2"]);
		Assert.Equal(3u, playData.bagCapacityLevel);
		Assert.Equal(20u, playData.bagCapacity);
		// Set back to 1, so the view shows a capacity of 10 and a cost limit of 20.
		playData.bagCapacityLevel = 1;

		var view = TownTests.openFront<MyItemView>(town, "onClickOffice", "onClickMyItem");
		Assert.Equal("10", TownTests.text(view, "_posessionCapacityInBagText"));
		Assert.Equal("20", TownTests.text(view, "_maxCostText"));
		GameHarness.tap(view, "onClickSwitchBox");
		TownTests.tab(view, ItemCategory.Support);
		var potion = TownTests.cell<MyItemCell>(c => c.data.item.key == "potion");
		// onClickCountUp is called directly 100 times, and the count stops at 99.
		for (int i = 0; i < 100; i++) potion.onClickCountUp();
		Assert.Equal(99u, potion.count);
		GameHarness.tap(view, "onClickMove");
		GameHarness.tap(TownTests.dialog<ItemManagementDialog>(), "onClickYes");

		var error = DataManager.instance.locale.error;
		// Moving 99 potions onto the bag's 3 breaks all three limits at once. The error text lists
		// cost, capacity and same-kind count, one per line in that order, and the bag keeps its 3.
		Assert.Equal(new[] { "item_management_cost_over", "item_management_capacity_over", "item_management_same_item_count_over" }.Select(k => error.getTextOrEmpty(k)),
			TownTests.text(TownTests.dialog<ItemManagementErrorDialog>(), "_errorText").Split('\n'));
		Assert.Equal(3u, playData.itemsInBag.getIdentifiedItemCount("potion"));
	}

	[Fact]
	public void thePayStatementSumsSalaryAndQuestBonusesLessDeductionsOnceADay()
	{
		// A timestamp from yesterday makes the statement due on entry; the quest counts in slots 0
		// and 4 are 3 and 1.
		var town = TownTests.startTown(p => { p.payStatementTimestamp = TimeUtil.getNow().AddDays(-1).Ticks; p.completedQuestCounts[0] = 3; p.completedQuestCounts[4] = 1; });
		// Closes the notice shown before the statement.
		TownTests.ok();
		var statement = TownTests.dialog<PayStatementDialog>().payStatement;

		// Payment 100 + 30 + 50 = 180 and deduction 5 + 3 + 2 = 10 give an income of 170, and
		// issuing the statement resets all five counts to zero.
		Assert.Equal(100u + 3 * 10 + 50, statement.totalPayment);
		Assert.Equal(5u + 3 + 2, statement.totalDeduction);
		Assert.Equal(statement.totalPayment - statement.totalDeduction, statement.totalIncome);
		Assert.Equal(new uint[5], playData.completedQuestCounts);

		GameHarness.tap(TownTests.dialog<PayStatementDialog>(), "onClickClose");
		GameHarness.run(100);
		Assert.False(town.uiRoot.hasDialogs);
		// The income is paid when the statement closes: 1000 + 170 = 1170.
		Assert.Equal(1000ul + statement.totalIncome, playData.money);
	}

	[Fact]
	public void aProductGroupIsSoldOnceItsQuestIsDone()
	{
		var town = TownTests.startTown();
		Assert.False(playData.isAvailableProducts("g_after_field"));
		// The empty group key is available with no quest done.
		Assert.True(playData.isAvailableProducts(""));

		playData.completedQuests.Add("q_field1");
		// A newly unlocked group is reported once; the second call finds nothing new.
		Assert.True(playData.checkNewProducts());
		Assert.False(playData.checkNewProducts());

		Assert.True(playData.isAvailableProducts("g_after_field"));
		Assert.Contains("g_after_field", playData.newProductGroups.set);
	}
}
