/*
 * Checks how resource keys become load paths and how a grouped path string splits into a group and
 * a path.
 */
using Xunit;

public class ResourcePathTests
{
	[Fact]
	public void getPathAppliesTheGroupRootAndItsBundlePrefix()
	{
		Assert.Equal("Data/MasterData/ItemPreset", ResourcePath.getPath(ResourcePath.MasterData.ItemPreset));
		// Dialogs and prefabs get a bundle group before the colon, while master data comes back as
		// a plain path.
		Assert.Equal("commons:Assets/AssetBundles/Commons/Prefabs/UIs/Dialogs/HelpDialog.prefab", ResourcePath.getPath(ResourcePath.Dialog.HelpDialog));
		Assert.Equal("commons:Assets/AssetBundles/Commons/Prefabs/Characters/EventCharacter.prefab", ResourcePath.getPath(ResourcePath.Prefab.EventCharacter));
	}

	[Fact]
	public void unitedPathSplitsOnTheFirstSeparatorOnly()
	{
		// For "scenes:Title:extra" the group is "scenes" and the path "Title"; a string with no
		// colon, such as "Init", has a null group.
		var path = UnitedPath.from("scenes:Title:extra");
		Assert.Equal("scenes", path.group);
		Assert.Equal("Title", path.path);
		Assert.Null(UnitedPath.from("Init").group);
	}
}
